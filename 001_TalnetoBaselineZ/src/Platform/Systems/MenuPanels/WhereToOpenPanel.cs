namespace Talneto.BaselineZ.Platform.Systems.MenuPanels
{
    /// <summary>
    /// Where a menu panel opens.
    /// </summary>
    public enum WhereToOpenPanel
    {
        OpenAtController
    }
}
