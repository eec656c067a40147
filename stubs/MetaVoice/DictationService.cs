// Stand-in for the dictation of Meta's Voice SDK (Meta.WitAi): there is no speech service here, so
// what the user says is fed by the host (Hear). An active dictation reports it a word a frame as
// growing partial transcriptions, then whole as the full transcription.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Meta.WitAi.Dictation
{
    public class DictationEvents
    {
        public UnityEvent<string> OnPartialTranscription { get; } = new UnityEvent<string>();
        public UnityEvent<string> OnFullTranscription { get; } = new UnityEvent<string>();
    }

    public class DictationService : MonoBehaviour
    {
        private static readonly List<DictationService> s_active = new List<DictationService>();

        /// <summary>The words heard and not yet reported; null ends an utterance.</summary>
        private readonly Queue<string> m_words = new Queue<string>();
        private string m_partial;

        public DictationEvents DictationEvents { get; } = new DictationEvents();

        public void Activate()
        {
            if (!s_active.Contains(this)) s_active.Add(this);
        }

        public void Deactivate()
        {
            s_active.Remove(this);
            m_words.Clear();
            m_partial = null;
        }

        /// <summary>Host side: the user says the text; every active dictation hears it.</summary>
        public static void Hear(string speech)
        {
            foreach (var dictation in s_active.Where(d => d != null))
            {
                foreach (var word in speech.Split(' ', StringSplitOptions.RemoveEmptyEntries)) dictation.m_words.Enqueue(word);
                dictation.m_words.Enqueue(null);
            }
        }

        private void Update()
        {
            if (m_words.Count == 0) return;
            var word = m_words.Dequeue();
            if (word == null)
            {
                DictationEvents.OnFullTranscription.Invoke(m_partial);
                m_partial = null;
                return;
            }
            m_partial = m_partial == null ? word : m_partial + " " + word;
            DictationEvents.OnPartialTranscription.Invoke(m_partial);
        }

        private void OnDestroy() => Deactivate();
    }
}
