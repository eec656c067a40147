namespace Talneto.BaselineZ.Platform.Core.Objects
{
    /// <summary>
    /// A named value that an info panel shows, with an optional text after it.
    /// </summary>
    public interface IInformationItem
    {
        string Name { get; }

        string PostFix { get; }

        string GetValue();
    }
}
