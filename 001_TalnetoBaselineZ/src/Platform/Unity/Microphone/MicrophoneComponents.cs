/*
 * Fetches the microphone service from the global service container in Awake, asks it for
 * microphone permission, and then hands this component, its Photon Voice recorder and its voice
 * network to the service. Nothing happens if no service is registered.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Microphone
{
    public class MicrophoneComponents : MonoBehaviour
    {
        [SerializeField] private Recorder recorder;
        [SerializeField] private PhotonVoiceNetwork photonVoiceNetwork;

        private IMicrophoneService m_microphoneService;
        
        public void Awake()
        {
            m_microphoneService = ServiceContainer.Instance.GetService<IMicrophoneService>();
            m_microphoneService?.AskPermissions(isAccepted =>
            {
                m_microphoneService.SetComponents(this, recorder, photonVoiceNetwork);
            });
        }
    }
}
