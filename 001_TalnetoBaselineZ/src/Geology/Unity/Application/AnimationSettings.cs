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
        /// Shows the panel, then grows and fades it in; it takes input once open when interactable
        /// is set (null leaves it as it is). With a height, the panel unfolds from flat to that
        /// height instead.
        /// </summary>
        public Sequence OpenPanelAnimation(Transform panel, CanvasGroup canvasGroup, bool? interactable = null, float? height = null)
        {
            canvasGroup.gameObject.SetActive(true);
            if (height.HasValue)
            {
                panel.localScale = new Vector3(1f, 0f, 1f);
            }

            return AnimatePanel(panel, canvasGroup, 1f, 1f, interactable, height);
        }

        /// <summary>
        /// Shrinks and fades the panel out, then hides it.
        /// </summary>
        public Sequence ClosePanelAnimation(Transform panel, CanvasGroup canvasGroup, bool? interactable = null)
        {
            var sequence = AnimatePanel(panel, canvasGroup, PanelHiddenScale, 0f, interactable, null);
            sequence.OnComplete(() => canvasGroup.gameObject.SetActive(false));
            return sequence;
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

        private Sequence AnimatePanel(Transform panel, CanvasGroup canvasGroup, float scale, float alpha, bool? interactable, float? height)
        {
            canvasGroup.interactable = interactable ?? canvasGroup.interactable;
            var sequence = DOTween.Sequence();
            sequence.Append((height.HasValue ? panel.DOScaleY(height.Value, PanelAnimDuration) : panel.DOScale(scale, PanelAnimDuration)).SetEase(PanelAnimEase));
            sequence.Join(canvasGroup.DOFade(alpha, PanelAnimDuration).SetEase(PanelAnimEase));
            return sequence;
        }
    }
}
