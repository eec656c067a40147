/*
 * Carries the panel that changed and the state it changed to, as MenuPanelsService raises them.
 */
using System;

namespace Talneto.BaselineZ.Platform.Systems.MenuPanels
{
    public class PanelEventArgs : EventArgs
    {
        public PanelEventArgs(MenuPanelType type, MenuPanelState state)
        {
            Type = type;
            State = state;
        }

        public MenuPanelType Type { get; }

        public MenuPanelState State { get; }
    }
}
