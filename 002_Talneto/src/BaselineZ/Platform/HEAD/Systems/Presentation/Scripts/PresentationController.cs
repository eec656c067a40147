/*
 * Sets up the presentation UI root. Awake gives the audio service its AudioSource, resets the
 * selected role to None and subscribes to service events. Role changes switch which panels and
 * role toggles are visible. When room states finish initializing, completed-step flags are
 * optionally cleared through the service.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    public class PresentationController : MonoBehaviour
    {
        [Header("Settings")]
        public bool ResetCompletedSteps;

        [Header("UI References")]
        public GameObject PresentationCollection;
        public GameObject PresentationCreatorPanel;
        public GameObject SpectatorPanel;
        public GameObject PresenterRoleToggle;
        public GameObject SpectatorRoleToggle;

        private IPresentationSetupService m_presentationService;
        private IPresentationAudioService m_presentationAudioService;

        [SerializeField] private AudioSource audioSource;
        private void Awake()
        {
            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
            m_presentationAudioService = ServiceContainer.Instance.GetService<IPresentationAudioService>();
            m_presentationAudioService.SetAudioSource(audioSource);

            // Starting with role None means OnRoleChanged, when it fires for None, hides the
            // collection, the creator panel and the presenter toggle.
            m_presentationService.SelectedPresentationRole = PresentationRole.None;
            m_presentationService.RoomStatesInitialized += OnRoomStatesInitialized;
            m_presentationService.PresentationRoleChanged += OnRoleChanged;
        }
        private void OnDestroy()
        {
            m_presentationService.RoomStatesInitialized -= OnRoomStatesInitialized;
            m_presentationService.PresentationRoleChanged -= OnRoleChanged;
        }

        private void OnRoomStatesInitialized()
        {
            if (ResetCompletedSteps)
                m_presentationService.ResetCompletedSteps();
        }

        /// <summary>
        /// The creator panel and presenter toggle depend on the role passed in. The spectator panel
        /// and spectator toggle depend on the service's IsSpectator and IsSimulatedSpectator flags
        /// instead.
        /// </summary>
        private void OnRoleChanged(PresentationRole role)
        {
            PresentationCreatorPanel.SetActive(role == PresentationRole.Presenter);
            SpectatorPanel.SetActive(m_presentationService.IsSpectator);
            PresentationCollection.SetActive(role != PresentationRole.None);
            PresenterRoleToggle.SetActive(role == PresentationRole.Presenter);
            SpectatorRoleToggle.SetActive(m_presentationService.IsSimulatedSpectator);
        }
    }
}
