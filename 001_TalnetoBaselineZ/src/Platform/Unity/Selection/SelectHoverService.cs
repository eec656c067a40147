namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What the user selected and clicked last; nothing until the first click.
    /// </summary>
    public class SelectHoverService : ISelectHoverService
    {
        public HitEventData LastObjectClick { get; private set; } = new HitEventData();

        public Selectable CurrentSelection { get; private set; }
    }
}
