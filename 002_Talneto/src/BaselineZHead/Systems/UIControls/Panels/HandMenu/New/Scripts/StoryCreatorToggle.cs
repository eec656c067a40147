/*
 * Switches between the editor and presentation roles from a hand-menu toggle. The button is shown
 * when the user may create presentations, checked at Awake and on each project load, and hidden on
 * project close. Those load and close callbacks arrive through registration with the project
 * load-and-close service. The toggle reads on for any role other than Editor and is refreshed
 * whenever PresentationRoleChanged fires.
 */
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZPlatform.Platform.Unity.MainMenu;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class StoryCreatorToggle : MonoBehaviour, IProjectLoadHandler, IProjectHandler, IProjectCloseHandler
    {
        [SerializeField]
        protected MainMenuButton m_mainMenuButton;
        [SerializeField]
        protected ToggleButtonHelper m_toggleButtonHelper;
        
        private IPresentationSetupService m_presentationService;
        private IProjectLoadAndCloseEventsService m_projectLoadAndCloseService;
        private IUserProjectPermissionsService m_userProjectPermissions;

        /// <summary>
        /// Neither index is ever assigned, so both read 0.
        /// </summary>
        public int ProjectCloseCallbackIndex { get; }
        public int ProjectLoadCallbackIndex { get; }

        [Inject]
        private void Construct(
            IPresentationSetupService presentationSetupService,
            IProjectLoadAndCloseEventsService projectLoadAndCloseEventsService,
            IUserProjectPermissionsService userProjectPermissionsService
            )
        {
            m_presentationService = presentationSetupService;
            m_projectLoadAndCloseService = projectLoadAndCloseEventsService;
            m_userProjectPermissions = userProjectPermissionsService;
        }

        private void Awake()
        {
            m_projectLoadAndCloseService.Register(this);
            m_presentationService.PresentationRoleChanged += SetPresentationModeToggle;
            SetButtonState();
            m_toggleButtonHelper.OnClick += ToggleStoryMode;
        }
        
        private void OnDestroy()
        {
            m_projectLoadAndCloseService.UnRegister(this);
            m_presentationService.PresentationRoleChanged -= SetPresentationModeToggle;
            m_toggleButtonHelper.OnClick -= ToggleStoryMode;
        }

        public void OnProjectLoad()
        {
            SetButtonState();
        }
        
        public void OnProjectClose()
        {
            m_mainMenuButton.ToggleButton(false);
        }
        
        private void SetButtonState()
        {
            m_mainMenuButton.ToggleButton(m_userProjectPermissions.HasPresentationCreationPermission());
            // The Presentation role turns the toggle on and Editor turns it off.
            m_toggleButtonHelper.SetToggle(m_presentationService.SelectedPresentationRole != PresentationRole.Editor);
        }
        
        /// <summary>
        /// The role argument is not used; the current SelectedPresentationRole is read instead, as
        /// in SetButtonState.
        /// </summary>
        private void SetPresentationModeToggle(PresentationRole role)
        {
            m_toggleButtonHelper.SetToggle(m_presentationService.SelectedPresentationRole != PresentationRole.Editor);
        }
        
        private void ToggleStoryMode()
        {
            // Toggle on means a non-Editor role, so a click switches to Editor; from Editor a
            // click switches to Presentation. The toggle visual is not set here and is left to
            // SetPresentationModeToggle.
            if (m_toggleButtonHelper.IsToggledOn)
            {
                m_presentationService.SelectedPresentationRole = PresentationRole.Editor;
                return;
            }
            
            m_presentationService.SelectedPresentationRole = PresentationRole.Presentation;
        }
    }
}
