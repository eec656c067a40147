namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What the user selected and clicked last.
    /// </summary>
    public interface ISelectHoverService
    {
        HitEventData LastObjectClick { get; }

        Selectable CurrentSelection { get; }

        /// <summary>
        /// The user clicked an object: it becomes the selection.
        /// </summary>
        void ObjectClicked(HitEventData hitEventData);
    }
}
