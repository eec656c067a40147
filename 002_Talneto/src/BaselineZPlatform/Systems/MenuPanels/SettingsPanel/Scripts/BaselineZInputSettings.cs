/*
 * A ScriptableObject listing the input types the settings panel offers, each under a numeric id;
 * TryGetInfo looks one up by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.MenuPanels.SettingsPanel.Scripts
{
    /// <summary>
    /// The controller types a user can choose in the settings panel.
    /// </summary>
    public class BaselineZInputSettings : ScriptableObject
    {
        /// <summary>
        /// Defaults for a new asset; values saved in the asset take precedence over these.
        /// </summary>
        public List<InputTypeInfo> InputTypes = new List<InputTypeInfo>
        {
            new InputTypeInfo { Id = 0, Name = "Controllers", Type = InputType.Ray },
            new InputTypeInfo { Id = 1, Name = "Keyboard and mouse", Type = InputType.KeyboardAndMouse },
            new InputTypeInfo { Id = 2, Name = "Keyboard and game controller", Type = InputType.KeyboardAndController },
            new InputTypeInfo { Id = 3, Name = "Keyboard", Type = InputType.Keyboard }
        };

        public bool TryGetInfo(int id, out InputTypeInfo info)
        {
            // With duplicate ids the first entry wins; an unknown id gives false and a null info.
            info = InputTypes.FirstOrDefault(type => type.Id == id);
            return info != null;
        }
    }
}
