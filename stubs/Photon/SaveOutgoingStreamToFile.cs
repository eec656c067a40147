// Stand-in for Photon Voice 2's SaveOutgoingStreamToFile utility (Exit Games), with the members this program's
// recording service calls: it writes the voice of the Recorder on its GameObject to WAV files in a folder.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Photon.Voice.Unity.UtilityScripts
{
    /// <summary>
    /// Writes the outgoing voice of the Recorder on this GameObject to a 16-bit PCM WAV file. The file is
    /// made when recording starts and written when it stops. There is no microphone, so the recorder
    /// gives no samples and the WAV holds a header and no audio.
    /// </summary>
    public class SaveOutgoingStreamToFile : MonoBehaviour
    {
        private const float VoiceWaitSeconds = 5f;

        [NonSerialized] private string m_folder;
        [NonSerialized] private VoiceFormat m_format;
        [NonSerialized] private FileStream m_file;

        public readonly struct StartResult
        {
            public StartResult(bool started, string filepath)
            {
                Started = started;
                Filepath = filepath;
            }

            public bool Started { get; }

            public string Filepath { get; }
        }

        /// <summary>True once the recorder has started a voice, whose format the file is written in.</summary>
        public bool HasVoiceParams => m_format != null;

        /// <summary>Sets the folder that recordings go to, making it if needed.</summary>
        public void Init(string folder)
        {
            Directory.CreateDirectory(folder);
            m_folder = folder;
        }

        /// <summary>
        /// Starts a new file in the folder, named by the time. When no voice has started yet, waits up to
        /// five seconds (real time) for the recorder to start one; not started without a folder or voice.
        /// </summary>
        public async Task<StartResult> StartRecording()
        {
            if (m_folder == null)
            {
                Debug.LogError("SaveOutgoingStreamToFile: Init must give a folder before recording.");
                return new StartResult(false, null);
            }
            StopWriting();
            var deadline = Time.realtimeSinceStartup + VoiceWaitSeconds;
            while (m_format == null)
            {
                if (Time.realtimeSinceStartup > deadline)
                {
                    Debug.LogError("SaveOutgoingStreamToFile: the recorder started no voice to record.");
                    return new StartResult(false, null);
                }
                await Task.Delay(50);
            }
            var path = Path.Combine(m_folder, $"{DateTime.Now:yyyyMMdd_HHmmss_fff}.wav");
            m_file = new FileStream(path, FileMode.Create, FileAccess.Write);
            return new StartResult(true, path);
        }

        /// <summary>Writes and closes the file being recorded, if any.</summary>
        public void StopWriting()
        {
            if (m_file == null) return;
            using (var writer = new BinaryWriter(m_file, Encoding.ASCII))
            {
                WriteWavHeader(writer, m_format ?? new VoiceFormat(48000, 1), 0);
            }
            m_file = null;
        }

        private static void WriteWavHeader(BinaryWriter writer, VoiceFormat format, int dataBytes)
        {
            const short bitsPerSample = 16;
            int blockAlign = format.Channels * bitsPerSample / 8;
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(36 + dataBytes);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)format.Channels);
            writer.Write(format.SamplingRate);
            writer.Write(format.SamplingRate * blockAlign);
            writer.Write((short)blockAlign);
            writer.Write(bitsPerSample);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(dataBytes);
        }

        private void PhotonVoiceCreated(VoiceFormat format) => m_format = format;

        /// <summary>The voice ended: the file so far is written, and a new one waits for the next voice.</summary>
        private void PhotonVoiceRemoved()
        {
            StopWriting();
            m_format = null;
        }

        private void OnDestroy() => StopWriting();
    }
}
