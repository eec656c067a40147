using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// A discrete property in the grid's filtering menu: its toggle turns filtering by the property
    /// on or off, its settings toggle shows or hides the property's classes.
    /// </summary>
    public class GridFilterPropertyItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_nameText;

        [SerializeField] private ToggleButtonHelper m_filterToggle;

        [SerializeField] private ToggleButtonHelper m_settingsToggle;

        private Grid3DFilteringMenu m_filteringMenu;

        public IProperty ConnectedProperty { get; private set; }

        public bool FilterActive { get; private set; }

        /// <summary>
        /// Whether the menu shows this property's classes.
        /// </summary>
        public bool MenuActive { get; private set; }

        public void SetProperty(Grid3DFilteringMenu filteringMenu, IProperty property)
        {
            m_filteringMenu = filteringMenu;
            ConnectedProperty = property;
            name = property.Name;
            m_nameText.text = property.Name;
            m_filterToggle.OnClick += () => SetPropertyToggle(!FilterActive);
            m_settingsToggle.OnClick += () => m_filteringMenu.SetClasses(!MenuActive, ConnectedProperty);
        }

        public void SetPropertyToggle(bool filterActive)
        {
            FilterActive = filterActive;
            m_filterToggle.SetToggle(filterActive);
        }

        public void SetPropertySettingsToggle(bool menuActive)
        {
            MenuActive = menuActive;
            m_settingsToggle.SetToggle(menuActive);
        }
    }
}
