/*
 * Hand-menu toggle that shows or hides the menu panel chosen by m_menuPanelType through the menu
 * panels service. A click only requests a state change; the toggle follows the state the service
 * reports through PanelStateChanged. OnEnable re-reads the current state because no events arrive
 * while the object is disabled. The main menu button also depends on the license allowing the
 * modeling panel.
 */
using Talneto.BaselineZ.Platform.Systems.MenuPanels;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class ModelingToolsButton : ShowOnProjectModelButton
    {
        [UnityEngine.SerializeField]
        private MenuPanelType m_menuPanelType;
        
        private IMenuPanelsService          m_menuPanelsService;
        private ILicenseRightsService       m_licenseRightsService;
        private IPresentationSetupService   m_presentationSetupService;
        
        [Inject]
        public void Construct(IMenuPanelsService menuPanelsService, 
            ILicenseRightsService licenseRightsService,
            IPresentationSetupService presentationSetupService
            )
        {
            m_menuPanelsService = menuPanelsService;
            m_licenseRightsService = licenseRightsService;
            m_presentationSetupService = presentationSetupService;
        }

        private void OnEnable()
        {
            m_menuPanelsService.PanelStateChanged += OnPanelStateChanged;
            var state = m_menuPanelsService.GetPanelState(m_menuPanelType);
            SetToggle(state == MenuPanelState.Shown);
            var isAllowed = m_licenseRightsService.LicenseConfiguration.ModelingPanel;
            var isPresentationPublishedRoom = m_presentationSetupService.IsPresentationRoom && m_presentationSetupService.IsPresentationPublished;
            // Besides the license and the base rules, this call also hides the button in a
            // published presentation room.
            m_mainMenuButton.ToggleButton(isAllowed && !isPresentationPublishedRoom && IsButtonSuitable());
        }

        /// <summary>
        /// Adds the license check to the base rules, so the base class's own refreshes respect it
        /// too.
        /// </summary>
        protected override bool IsButtonSuitable() => m_licenseRightsService.LicenseConfiguration.ModelingPanel && base.IsButtonSuitable();

        private void OnDisable()
        {
            m_menuPanelsService.PanelStateChanged -= OnPanelStateChanged;
        }
        
        private void OnPanelStateChanged(object sender, PanelEventArgs e)
        {
            // Events for other panel types are ignored.
            if (e.Type != m_menuPanelType) return;
            SetToggle(e.State == MenuPanelState.Shown);
        }
        
        protected override void OnToggleClick()
        {
            // The toggle is not flipped here; it changes only when the service reports the new
            // state.
            if (!m_toggleButtonHelper.IsToggledOn)
            {
                m_menuPanelsService.RequestPanelStateChange(m_menuPanelType, MenuPanelState.Shown);
                return;
            }

            m_menuPanelsService.RequestPanelStateChange(m_menuPanelType, MenuPanelState.Hidden);
        }
        
        private void SetToggle(bool value)
        {
            m_toggleButtonHelper.SetToggle(value);
        }
    }
}
