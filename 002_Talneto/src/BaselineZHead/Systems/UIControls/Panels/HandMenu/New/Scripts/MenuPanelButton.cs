/*
 * Toggle that opens or closes the menu panel of the configured MenuPanelType through the menu
 * panels service. It subscribes in OnEnable and unsubscribes in OnDisable, re-reading the panel
 * state each time it is enabled, so a change made while it was disabled is still shown. Events for
 * other panel types are ignored. A click requests open or closed according to the current toggle,
 * and the visual follows the resulting PanelStateChanged event.
 */
using Talneto.BaselineZ.Platform.Systems.MenuPanels;
using Talneto.BaselineZPlatform.Platform.Unity.MainMenu;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class MenuPanelButton : ShowOnProjectModelButton
    {
        #region Editor variables
        /// <summary>
        /// Panel this button controls; it is compared with PanelEventArgs.Type to filter events.
        /// </summary>
        [SerializeField] private MenuPanelType m_menuPanelType;
        #endregion

        #region Properties

        private IMenuPanelsService m_menuPanelsService;
        #endregion

        #region Construct
        [Inject]
        public void Construct(IMenuPanelsService menuPanelsService)
        {
            m_menuPanelsService = menuPanelsService;
        }

        #endregion Construct
        private void OnEnable()
        {
             m_menuPanelsService.PanelStateChanged += OnPanelStateChanged;
             var panelState = m_menuPanelsService.GetPanelState(m_menuPanelType);
             SetToggle(panelState == MenuPanelState.open);
             // On every enable the main menu button is also switched according to IsButtonSuitable
             // from the base class.
             m_mainMenuButton.ToggleButton(IsButtonSuitable());
        }
        
        private void OnDisable()
        {
            m_menuPanelsService.PanelStateChanged -= OnPanelStateChanged;
        }

        private void OnPanelStateChanged(object sender, PanelEventArgs e)
        {
            // Each PanelStateChanged event carries a panel type, and only this button's type is
            // handled.
            if (e.Type != m_menuPanelType)
            {
                return;
            }

            SetToggle(e.State == MenuPanelState.open);
        }
        protected override void OnToggleClick()
        {
            // Toggle off requests open, and toggle on requests closed. The toggle itself changes
            // only when the service reports the new state.
            if (!m_toggleButtonHelper.IsToggledOn)
            {
                m_menuPanelsService.RequestPanelStateChange(m_menuPanelType, MenuPanelState.open);
            }
            else
            {
                m_menuPanelsService.RequestPanelStateChange(m_menuPanelType, MenuPanelState.closed);
            }
        }
        private void SetToggle(bool value)
        {
            m_toggleButtonHelper.SetToggle(value);
        }
    }
}
