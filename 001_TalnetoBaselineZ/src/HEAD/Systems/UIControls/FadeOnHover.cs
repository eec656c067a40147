/*
 * Fades a CanvasGroup, an Image, or both, between a normal and a hover alpha as the pointer enters
 * and leaves. Either reference may be left empty, and each is checked before use.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Talneto.BaselineZ.HEAD.Systems.UIControls
{
    public class FadeOnHover : global::Talneto.BaselineZPlatform.Platform.Unity.UIControl.HoverHandler
    {
        [SerializeField]
        private float m_animationTime = 0.3f;

        [Space]
        [SerializeField]
        private float m_normalAlpha = 0.5f;
        [SerializeField]
        private float m_hoverAlpha = 1f;

        [SerializeField]
        private CanvasGroup m_canvasGroup;

        [SerializeField]
        private Image m_image;

        /// <summary>
        /// Sets the alpha at once on each enable, so an element disabled mid-fade or while hovered
        /// comes back at the normal alpha.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if(m_canvasGroup)
                m_canvasGroup.alpha = m_normalAlpha;

            if(m_image)
                m_image.SetAlpha(m_normalAlpha);
        }

        public override void OnHoverEnter(PointerEventData eventData)
        {
            FadeVisuals(m_hoverAlpha);
        }

        public override void OnHoverExit(PointerEventData eventData)
        {
            FadeVisuals(m_normalAlpha);
        }

        /// <summary>
        /// Both targets tween to the same alpha over the same time, for example from 0.5 to 1 in
        /// 0.3 seconds on enter.
        /// </summary>
        private void FadeVisuals(float newAlpha)
        {
            if(m_canvasGroup != null)
                m_canvasGroup.DOFade(newAlpha, m_animationTime);

            if(m_image != null)
                m_image.DOFade(newAlpha, m_animationTime);
        }
    }
}
