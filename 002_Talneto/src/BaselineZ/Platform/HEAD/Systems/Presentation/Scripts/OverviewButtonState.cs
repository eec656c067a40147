namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    /// <summary>
    /// The look of a step in the overview.
    /// </summary>
    public enum OverviewButtonState
    {
        Normal,
        Selected,
        Disabled
    }
}
