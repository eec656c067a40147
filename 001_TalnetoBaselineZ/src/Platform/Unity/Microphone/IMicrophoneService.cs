using System;
using Photon.Voice.PUN;
using Photon.Voice.Unity;

namespace Talneto.BaselineZ.Platform.Unity.Microphone
{
    /// <summary>
    /// The microphone: its permissions and the voice components that record it.
    /// </summary>
    public interface IMicrophoneService
    {
        void AskPermissions(Action<bool> callback);

        void SetComponents(MicrophoneComponents microphoneComponents, Recorder recorder, PhotonVoiceNetwork photonVoiceNetwork);

        Recorder GetRecorder { get; }
    }
}
