/*
 * Adapts the shared microphone service for HoloLens. The constructor passes all dependencies to
 * the base. Setting components reads the forceHololensVolume setting and then hands the
 * components, recorder and voice network to the base implementation.
 */
using Talneto.BaselineZ.Platform.Unity.Microphone;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Photon.Voice.PUN;
using Photon.Voice.Unity;

namespace Talneto.BaselineZ.Platform.HEAD.Microphone
{
	public class MicrophoneServiceHoloLens : MicrophoneService
	{
		public MicrophoneServiceHoloLens(IProjectService projectService, ICollaborationService collaborationService, MicrophoneSettings microphoneServiceSettings) : base(projectService, collaborationService, microphoneServiceSettings)
		{
		}

		public override async void SetComponents(MicrophoneComponents microphoneComponents, Recorder recorder, PhotonVoiceNetwork photonVoiceNetwork)
		{
			bool forceHololensVolume = m_microphoneSettings.forceHololensVolume;
			base.SetComponents(microphoneComponents, recorder, photonVoiceNetwork);
		}
	}
}
