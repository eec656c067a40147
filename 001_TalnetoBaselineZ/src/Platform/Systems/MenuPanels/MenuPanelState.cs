namespace Talneto.BaselineZ.Platform.Systems.MenuPanels
{
    /// <summary>
    /// A panel is closed or open; the Started states are told while its animation runs.
    /// </summary>
    public enum MenuPanelState
    {
        closed,
        open,
        OpenStarted,
        CloseStarted
    }
}
