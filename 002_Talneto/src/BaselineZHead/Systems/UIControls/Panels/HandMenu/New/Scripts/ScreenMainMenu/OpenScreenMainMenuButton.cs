/*
 * Shows or hides a screen main menu from a toggle button. The menu starts hidden, and each click
 * flips the toggle and sets the menu's active state to match it.
 */
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts.ScreenMainMenu
{
    public class OpenScreenMainMenuButton : MonoBehaviour
    {
        [SerializeField]
        private ToggleButtonHelper m_toggleButtonHelper;

        [SerializeField]
        private RectTransform m_mainMenu;

        private void Awake()
        {
            // The menu is hidden at Awake whatever the toggle's initial state is.
            m_mainMenu.gameObject.SetActive(false);
            m_toggleButtonHelper.OnClick += OnToggleButtonClicked;
        }

        private void OnDestroy()
        {
            m_toggleButtonHelper.OnClick -= OnToggleButtonClicked;
        }

        private void OnToggleButtonClicked()
        {
            m_toggleButtonHelper.SetToggle(!m_toggleButtonHelper.IsToggledOn);
            m_mainMenu.gameObject.SetActive(m_toggleButtonHelper.IsToggledOn);
        }
    }
}
