// Stand-in for Photon Voice 2 (Exit Games): the Recorder and PhotonVoiceNetwork components. There is no
// microphone and no voice server here, so recording yields no samples and nothing is sent; the states are real.
using System;
using UnityEngine;

namespace Photon.Voice.Unity
{
    /// <summary>The format of a voice that a Recorder starts, as its GameObject's scripts get it in PhotonVoiceCreated.</summary>
    internal sealed class VoiceFormat
    {
        internal VoiceFormat(int samplingRate, int channels)
        {
            SamplingRate = samplingRate;
            Channels = channels;
        }

        internal int SamplingRate { get; }

        internal int Channels { get; }
    }

    /// <summary>
    /// Records the local voice. Starting sends PhotonVoiceCreated (with the voice's format) and stopping
    /// sends PhotonVoiceRemoved to the scripts of its GameObject, as Photon Voice does.
    /// </summary>
    public class Recorder : MonoBehaviour
    {
        private const int SamplingRate = 48000;
        private const int Channels = 1;

        [NonSerialized] private bool m_isRecording;

        /// <summary>Whether the recorded voice is sent to the others in the room.</summary>
        public bool TransmitEnabled { get; set; } = true;

        /// <summary>The interest group the voice is sent to (0: everyone).</summary>
        public byte InterestGroup { get; set; }

        public bool IsRecording => m_isRecording;

        public void StartRecording()
        {
            if (m_isRecording) return;
            m_isRecording = true;
            gameObject.SendMessage("PhotonVoiceCreated", new VoiceFormat(SamplingRate, Channels));
        }

        public void StopRecording()
        {
            if (!m_isRecording) return;
            m_isRecording = false;
            gameObject.SendMessage("PhotonVoiceRemoved");
        }

        private void OnDestroy() => StopRecording();
    }
}

namespace Photon.Voice.PUN
{
    /// <summary>The scene's voice client, which follows PUN into its room. No voice leaves this process, so it holds no state.</summary>
    public class PhotonVoiceNetwork : MonoBehaviour
    {
    }
}
