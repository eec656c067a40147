using UnityEngine;

namespace Talneto.BaselineZ.Platform.Systems.MenuPanels
{
    /// <summary>
    /// How a menu panel opens: where, and whether at the user's menu scale.
    /// </summary>
    public class MenuPanel : MonoBehaviour
    {
        public WhereToOpenPanel OpenPanelOption { get; set; }

        public bool UseUserMenuScaling { get; set; }
    }
}
