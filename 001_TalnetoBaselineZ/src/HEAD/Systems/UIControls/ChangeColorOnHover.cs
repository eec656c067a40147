/*
 * Tints a set of UI images with DOTween as the pointer enters, leaves, presses and releases, on
 * top of the hover callbacks of its base class. Each callback starts a colour tween of
 * m_animationTime seconds on every listed image. m_isHovered is set by enter and exit, is the only
 * state kept, and decides which colour a release returns to.
 */
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Talneto.BaselineZ.HEAD.Systems.UIControls
{
    public class ChangeColorOnHover : global::Talneto.BaselineZPlatform.Platform.Unity.UIControl.HoverHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private float m_animationTime = 0.3f;

        [SerializeField]
        private List<Image> m_images;

        [Space]
        [SerializeField]
        private Color m_normalColor;

        [SerializeField]
        private Color m_hoverColor;

        [SerializeField]
        private Color m_pressedColor;

        private bool m_isHovered;

        /// <summary>
        /// Sets the normal colour straight away without a tween, so the images start in that state
        /// whatever colour they were authored with.
        /// </summary>
        private void Awake()
        {
            foreach (var image in m_images)
            {
                image.color = m_normalColor;
            }
        }

        public override void OnHoverEnter(PointerEventData eventData)
        {
            m_isHovered = true;
            foreach (var image in m_images)
            {
                image.DOColor(m_hoverColor, m_animationTime);
            }
        }

        public override void OnHoverExit(PointerEventData eventData)
        {
            m_isHovered = false;
            foreach (var image in m_images)
            {
                image.DOColor(m_normalColor, m_animationTime);
            }
        }

        /// <summary>
        /// Pressing leaves m_isHovered alone, so a later release still knows whether the pointer is
        /// over the element.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            foreach (var image in m_images)
            {
                image.DOColor(m_pressedColor, m_animationTime);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            foreach (var image in m_images)
            {
                // Releasing returns to the hover colour while the pointer is still over the
                // element, else to the normal one.
                image.DOColor(m_isHovered ? m_hoverColor : m_normalColor, m_animationTime);
            }
        }
    }
}
