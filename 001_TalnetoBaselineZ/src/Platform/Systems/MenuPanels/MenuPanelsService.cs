namespace Talneto.BaselineZ.Platform.Systems.MenuPanels
{
    /// <summary>
    /// Opens and closes the menu panels.
    /// </summary>
    public class MenuPanelsService
    {
    }
}
