/*
 * Grows a transform by a factor while the pointer hovers and shrinks it back on exit, animating
 * with an OutQuint ease. The target is this object's own transform unless another one is assigned.
 * The scale captured in Awake is the base for every step.
 */
using Talneto.BaselineZ.Platform.Unity.Extensions;

using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Talneto.BaselineZ.HEAD.Systems.UIControls
{
    public class ScaleOnHover : global::Talneto.BaselineZPlatform.Platform.Unity.UIControl.HoverHandler
    {
        [SerializeField]
        private float m_animationTime = 0.3f;

        [Space]
        [SerializeField]
        private float m_sizeIncrease = 1.1f;

        [SerializeField]
        private Transform m_targetTransform;

        public Transform TargetTransform => m_targetTransform != null ? m_targetTransform : transform;

        private Vector3 m_defaultSize;

        private void Awake()
        {
            m_defaultSize = TargetTransform.localScale;
        }

        /// <summary>
        /// Restores the captured scale on each enable, so an element disabled while enlarged does
        /// not reappear enlarged.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            TargetTransform.localScale = m_defaultSize;
        }

        /// <summary>
        /// The target comes from m_defaultSize, not the current scale, so repeated enters never
        /// compound: a base scale of 1 gives 1.1 every time.
        /// </summary>
        public override void OnHoverEnter(PointerEventData eventData)
        {
            TargetTransform.MoveLocalTransform
            (
                TargetTransform.localPosition, TargetTransform.localRotation, m_defaultSize * m_sizeIncrease, null, false,
                m_animationTime, Ease.OutQuint
            );
        }

        public override void OnHoverExit(PointerEventData eventData)
        {
            TargetTransform.MoveLocalTransform
            (
                TargetTransform.localPosition, TargetTransform.localRotation, m_defaultSize, null, false,
                m_animationTime, Ease.OutQuint
            );
        }
    }
}
