// Stand-in for the text-to-speech speaker of Meta's Voice SDK (Meta.WitAi.TTS): there is no voice
// service or audio here, so each queued text "plays" for a time that follows its length, and the
// log says what is spoken.
using System.Collections.Generic;
using UnityEngine;

namespace Meta.WitAi.TTS.Utilities
{
    public class TTSSpeaker : MonoBehaviour
    {
        public const float SecondsPerCharacter = 0.06f;

        private readonly Queue<string> m_queue = new Queue<string>();
        private float m_secondsLeft;

        public bool IsSpeaking => m_secondsLeft > 0f || m_queue.Count > 0;

        /// <summary>Speaks the texts one after the other; empty ones are skipped.</summary>
        public void SpeakQueuedTask(string[] textsToSpeak)
        {
            foreach (var text in textsToSpeak)
            {
                if (!string.IsNullOrWhiteSpace(text)) m_queue.Enqueue(text.Trim());
            }
        }

        public void Stop()
        {
            m_queue.Clear();
            m_secondsLeft = 0f;
        }

        private void Update()
        {
            m_secondsLeft -= Time.deltaTime;
            if (m_secondsLeft > 0f || m_queue.Count == 0) return;
            var text = m_queue.Dequeue();
            m_secondsLeft = text.Length * SecondsPerCharacter;
            Debug.Log($"Speaker says \"{text}\" ({m_secondsLeft:0.0} s)");
        }
    }
}
