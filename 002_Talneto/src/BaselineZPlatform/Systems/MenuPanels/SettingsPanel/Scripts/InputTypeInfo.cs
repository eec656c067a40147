using System;

namespace Talneto.BaselineZPlatform.Systems.MenuPanels.SettingsPanel.Scripts
{
    /// <summary>
    /// A controller type the settings panel offers, by the number the device settings keep.
    /// </summary>
    [Serializable]
    public class InputTypeInfo
    {
        public int Id;
        public string Name;
        public InputType Type;
    }
}
