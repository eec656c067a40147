namespace Talneto.BaselineZ.Platform.Core.Utils
{
    /// <summary>
    /// Gives the fixed id that an object is stored and sent under.
    /// </summary>
    public interface IIDProvider
    {
        string ProvideID();
    }
}
