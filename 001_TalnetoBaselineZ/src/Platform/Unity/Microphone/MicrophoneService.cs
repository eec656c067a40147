using System;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Microphone
{
    /// <summary>
    /// The microphone of the device: a device-specific subclass asks for the permissions, then the
    /// scene's voice components are handed over. The voice goes to the room while the collaboration
    /// service has it on.
    /// </summary>
    public abstract class MicrophoneService : IMicrophoneService
    {
        protected readonly IProjectService m_projectService;
        protected readonly ICollaborationService m_collaborationService;
        protected readonly MicrophoneSettings m_microphoneSettings;

        protected MicrophoneService(IProjectService projectService, ICollaborationService collaborationService, MicrophoneSettings microphoneServiceSettings)
        {
            m_projectService = projectService;
            m_collaborationService = collaborationService;
            m_microphoneSettings = microphoneServiceSettings;
            m_collaborationService.OnVoiceEnabled += OnVoiceEnabled;
        }

        /// <summary>
        /// The recorder of the scene's voice components, or null before they are set.
        /// </summary>
        public Recorder GetRecorder { get; private set; }

        public PhotonVoiceNetwork VoiceNetwork { get; private set; }

        /// <summary>
        /// A device that asks for no run-time permission has the microphone at once.
        /// </summary>
        public virtual void AskPermissions(Action<bool> callback)
        {
            callback?.Invoke(true);
        }

        public virtual void SetComponents(MicrophoneComponents microphoneComponents, Recorder recorder, PhotonVoiceNetwork photonVoiceNetwork)
        {
            GetRecorder = recorder;
            VoiceNetwork = photonVoiceNetwork;
            recorder.TransmitEnabled = m_collaborationService.VoiceEnabled;
        }

        private void OnVoiceEnabled(object sender, bool enabled)
        {
            if (GetRecorder != null)
            {
                GetRecorder.TransmitEnabled = enabled;
            }
        }
    }
}
