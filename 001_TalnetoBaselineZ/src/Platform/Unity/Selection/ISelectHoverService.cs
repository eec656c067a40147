namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What the user selected and clicked last.
    /// </summary>
    public interface ISelectHoverService
    {
        HitEventData LastObjectClick { get; }

        Selectable CurrentSelection { get; }
    }
}
