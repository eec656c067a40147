namespace Talneto.BaselineZ.Platform.Systems.MenuPanels
{
    /// <summary>
    /// The menu panels the user opens from the hand menu.
    /// </summary>
    public enum MenuPanelType
    {
        CameraPanel,
        ModelingPanel
    }
}
