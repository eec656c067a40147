/*
 * Fades one CanvasGroup to opaque and back to transparent, and registers with the fade service in
 * Awake so the service can drive it; injection must have run by then. It starts inactive at alpha
 * 0. Each fade kills the running tween first, so a new call continues from the current alpha.
 */
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.BlackFade
{
    public class BlackFader : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
        public float fadeDuration;
        private IBlackFadeService m_blackFadeService;
        private Tween m_fadeTween;


        [Inject]
        public void Construct(IBlackFadeService blackFadeService)
        {
            m_blackFadeService = blackFadeService;
        }

        private void Awake()
        {
            m_blackFadeService.AddBlackFader(this);
            canvasGroup.alpha = 0;
            canvasGroup.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            m_blackFadeService.RemoveBlackFader(this);
        }

        public async Task FadeOut()
        {
            m_fadeTween?.Kill();
            canvasGroup.gameObject.SetActive(true);
            m_fadeTween = canvasGroup.DOFade(1, fadeDuration);
            await m_fadeTween.AsyncWaitForCompletion();
        }

        public async Task FadeIn()
        {
            m_fadeTween?.Kill();

            m_fadeTween = canvasGroup.DOFade(0, fadeDuration).OnComplete(() =>
            {
                // Deactivation happens only when the fade to 0 completes; a FadeOut that kills
                // this tween skips it.
                canvasGroup.gameObject.SetActive(false);
            });

            await m_fadeTween.AsyncWaitForCompletion();
        }
    }
}
