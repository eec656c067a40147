using DG.Tweening;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Application
{
    /// <summary>
    /// Timings of the user interface animations, in seconds.
    /// </summary>
    public class AnimationSettings : ScriptableObject
    {
        [Header("Loading")]
        public float GeneralLoadingVisualsDelay = 0.5f;

        public float GeneralLoadingShowDuration = 0.25f;

        [Header("Panels")]
        public float ShowPanelDelay = 0.5f;

        public float PanelAnimDuration = 0.2f;

        public Ease PanelAnimEase = Ease.OutQuad;

        /// <summary>
        /// The scale a panel opens from and closes to.
        /// </summary>
        public float PanelHiddenScale = 0.8f;

        /// <summary>
        /// Grows and fades the panel in; it takes input once open when interactable is set.
        /// </summary>
        public Tween OpenPanelAnimation(Transform panel, CanvasGroup canvasGroup, bool interactable)
        {
            return AnimatePanel(panel, canvasGroup, 1f, 1f, interactable);
        }

        /// <summary>
        /// Shrinks and fades the panel out.
        /// </summary>
        public Tween ClosePanelAnimation(Transform panel, CanvasGroup canvasGroup, bool interactable)
        {
            return AnimatePanel(panel, canvasGroup, PanelHiddenScale, 0f, interactable);
        }

        /// <summary>
        /// Shows the panel and fades it in, keeping its scale.
        /// </summary>
        public Sequence OpenPanelAnimationWithoutScaling(CanvasGroup canvasGroup, bool interactable)
        {
            canvasGroup.gameObject.SetActive(true);
            return FadePanel(canvasGroup, 1f, interactable);
        }

        /// <summary>
        /// Fades the panel out, keeping its scale, then hides it.
        /// </summary>
        public Sequence ClosePanelAnimationWithoutScaling(CanvasGroup canvasGroup, bool interactable)
        {
            var sequence = FadePanel(canvasGroup, 0f, interactable);
            sequence.OnComplete(() => canvasGroup.gameObject.SetActive(false));
            return sequence;
        }

        private Sequence FadePanel(CanvasGroup canvasGroup, float alpha, bool interactable)
        {
            canvasGroup.interactable = interactable;
            var sequence = DOTween.Sequence();
            sequence.Append(canvasGroup.DOFade(alpha, PanelAnimDuration).SetEase(PanelAnimEase));
            return sequence;
        }

        private Tween AnimatePanel(Transform panel, CanvasGroup canvasGroup, float scale, float alpha, bool interactable)
        {
            canvasGroup.interactable = interactable;
            var sequence = DOTween.Sequence();
            sequence.Append(panel.DOScale(scale, PanelAnimDuration).SetEase(PanelAnimEase));
            sequence.Join(canvasGroup.DOFade(alpha, PanelAnimDuration).SetEase(PanelAnimEase));
            return sequence;
        }
    }
}
