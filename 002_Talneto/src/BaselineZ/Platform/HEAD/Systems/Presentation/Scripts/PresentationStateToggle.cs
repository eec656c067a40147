/*
 * Links a GenericUnityUIToggleButton to the presentation role. The toggle's on state means
 * Spectator and off means Presenter. Role changes from the service set the toggle, and user
 * toggles write the role back to the service. Awake applies the current role once so the toggle
 * starts in sync.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    public class PresentationStateToggle : MonoBehaviour
    {
        private IPresentationSetupService m_presentationService;
        private GenericUnityUIToggleButton m_helper;

        private void Awake()
        {
            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
            m_helper = GetComponent<GenericUnityUIToggleButton>();

            m_presentationService.PresentationRoleChanged += OnPresentationRoleChanged;
            m_helper.OnToggled += ChangePresentationState;

            OnPresentationRoleChanged(m_presentationService.SelectedPresentationRole);
        }
        private void OnDestroy()
        {
            m_presentationService.PresentationRoleChanged -= OnPresentationRoleChanged;
            m_helper.OnToggled -= ChangePresentationState;
        }

        /// <summary>
        /// Any role other than Presenter, including None, shows the toggle as on.
        /// </summary>
        private void OnPresentationRoleChanged(PresentationRole role)
        {
            var state = role == PresentationRole.Presenter ? false : true;
            m_helper.SetState(state);
        }
        /// <summary>
        /// Turning the toggle on selects Spectator and turning it off selects Presenter, so None is
        /// never set from here.
        /// </summary>
        private void ChangePresentationState(bool state)
        {
            var role = state ? PresentationRole.Spectator : PresentationRole.Presenter;

            m_presentationService.SelectedPresentationRole = role;
        }
    }
}
