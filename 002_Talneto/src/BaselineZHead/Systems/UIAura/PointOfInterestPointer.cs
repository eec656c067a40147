/*
 * Draws a pointer toward one point of interest. Initialize binds the pointer to the PoI's target,
 * colour and name, then fades it in. After that, LateUpdate turns it toward the target every
 * frame, narrows it as the horizontal distance grows and prints that distance. A
 * MonoBehaviourMessages component on the target reports when the target is destroyed, and the
 * pointer then fades out and destroys itself. Each fade animates the mesh material and the canvas
 * group together.
 */
using System;
using System.Globalization;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.Compass;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Platform.Unity.Extensions;

namespace Talneto.BaselineZHead.Systems.UIAura
{
    public class PointOfInterestPointer : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField]
        private float m_pointerMaxAlpha = 0.5f;
        [SerializeField]
        private float m_animateDuration = 1f;
        [SerializeField]
        private float m_pointerWidthFactor = 3f;
        
        [Header("UI References")]
        [SerializeField]
        private MeshRenderer m_pointerMeshRenderer;
        [SerializeField]
        private Transform m_pointerVisual;
        [SerializeField]
        private CanvasGroup m_canvasGroup;
        [SerializeField]
        private TMP_Text m_pointerText;
        [SerializeField]
        private TMP_Text m_distanceText;
        
        private MonoBehaviourMessages m_targetMonoBehaviourMessages;
        
        public Transform Target { get; private set; }

        private void Awake()
        {
            m_pointerMeshRenderer.material.color.SetAlpha(0f);
            // The texts stay invisible until TogglePointer fades the group in.
            m_canvasGroup.alpha = 0f;
        }

        public void Initialize(PointOfInterest poiData)
        {
            m_pointerText.text = poiData.Name;
            Target = poiData.Target;
            m_targetMonoBehaviourMessages = Target.gameObject.GetOrAddComponent<MonoBehaviourMessages>();
            m_targetMonoBehaviourMessages._OnDestroy += OnTargetDestroyed;
            m_pointerMeshRenderer.material.color = poiData.PointerColor;
            TogglePointer(true);
        }

        private void OnDestroy()
        {
            // This field is null when Initialize was never called.
            if (m_targetMonoBehaviourMessages != null)
                m_targetMonoBehaviourMessages._OnDestroy -= OnTargetDestroyed;
        }

        private void OnTargetDestroyed()
        {
            // Unsubscribing here, before the fade starts, makes the later removal in OnDestroy a
            // no-op.
            m_targetMonoBehaviourMessages._OnDestroy -= OnTargetDestroyed;
            TogglePointer(false, () => DestroyImmediate(gameObject));
        }

        public void TogglePointer(bool setActive, Action onCompleteAction = null)
        {
            var visibleAlpha = setActive ? m_pointerMaxAlpha : 0f;
            
            m_pointerMeshRenderer.material.DOFade(visibleAlpha, m_animateDuration);
            
            // Only this tween carries the completion callback. The material tween has the same
            // duration, so both end together.
            m_canvasGroup.DOFade(visibleAlpha, m_animateDuration)
                .OnComplete(() => onCompleteAction?.Invoke());
        }

        public void LateUpdate()
        {
            if (Target != null)
            {
                // The look point sits at the root's own height, so the root only turns about the
                // vertical axis. The visual on the next line also tilts up or down toward the
                // target.
                transform.LookAt(new Vector3(Target.position.x, transform.position.y, Target.position.z));
                m_pointerVisual.transform.LookAt(new Vector3(Target.position.x, Target.position.y, Target.position.z));
                var horizontalDistance = Vector2.Distance(transform.HorizontalPosition(), Target.HorizontalPosition());
                // Width shrinks with distance and is clamped to 0.5 to 2. With factor 3, a
                // distance of 1 gives 3, clamped to 2; 4 gives 0.75; 10 gives 0.3, clamped to 0.5.
                // At zero distance the float division gives infinity, which also clamps to 2.
                var localScaleX = m_pointerWidthFactor / horizontalDistance;
                m_pointerVisual.localScale = new Vector3(Mathf.Clamp(localScaleX, 0.5f, 2f), 1, 1);
                // Invariant culture keeps a period as the decimal separator, so 12.34 shows as
                // "(12.3 m)".
                m_distanceText.text = "(" + horizontalDistance.ToString("F1", CultureInfo.InvariantCulture) + " m)";
            }
        }
    }
}
