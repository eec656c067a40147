/*
 * Keeps a registry of BlackFader screens and fades them all together, raising start and complete
 * events around each direction. Faders add and remove themselves, and a repeated add is ignored.
 * With nothing registered, FadeOut and FadeIn log an error and return without raising any event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.BlackFade
{
    public class BlackFadeService : IBlackFadeService
    {
        List<BlackFader> m_blackFaders = new();

        public event Action OnFadeOutStart;
        public event Action OnFadeOutComplete;
        public event Action OnFadeInStart;
        public event Action OnFadeInComplete;

        public void AddBlackFader(BlackFader blackFader)
        {
            if (!m_blackFaders.Contains(blackFader))
            {
                m_blackFaders.Add(blackFader);
            }
        }

        public void RemoveBlackFader(BlackFader blackFader)
        {
            if (m_blackFaders.Contains(blackFader))
            {
                m_blackFaders.Remove(blackFader);
            }
        }

        public async Task FadeOut()
        {
            if (m_blackFaders == null || m_blackFaders.Count == 0)
            {
                Debug.LogError("No BlackFader has been set, so cannot FadeOut");
                return;
            }

            OnFadeOutStart?.Invoke();

            // One task per fader runs at once, and the complete event waits for the slowest:
            // faders of 0.5 s and 1 s finish together at 1 s.
            await Task.WhenAll(m_blackFaders.Select(fader => fader.FadeOut()));

            OnFadeOutComplete?.Invoke();
        }

        public async Task FadeIn()
        {
            if (m_blackFaders == null || m_blackFaders.Count == 0)
            {
                Debug.LogError("No BlackFader has been set, so cannot FadeIn");
                return;
            }

            OnFadeInStart?.Invoke();

            await Task.WhenAll(m_blackFaders.Select(fader => fader.FadeIn()));

            OnFadeInComplete?.Invoke();
        }
    }
}
