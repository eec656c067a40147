namespace Talneto.BaselineZ.Platform.Systems.MenuPanels
{
    /// <summary>
    /// A panel is closed or open; the Started states are told while its animation runs. Hidden
    /// and Shown are other names of closed and open.
    /// </summary>
    public enum MenuPanelState
    {
        closed,
        open,
        OpenStarted,
        CloseStarted,
        Hidden = closed,
        Shown = open
    }
}
