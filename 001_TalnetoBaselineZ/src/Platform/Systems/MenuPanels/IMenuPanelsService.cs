using System;

namespace Talneto.BaselineZ.Platform.Systems.MenuPanels
{
    /// <summary>
    /// Opens and closes the menu panels and tells what state each is in.
    /// </summary>
    public interface IMenuPanelsService
    {
        event EventHandler<PanelEventArgs> PanelStateChanged;

        MenuPanelState GetPanelState(MenuPanelType type);

        void RequestPanelStateChange(MenuPanelType type, MenuPanelState state);
    }
}
