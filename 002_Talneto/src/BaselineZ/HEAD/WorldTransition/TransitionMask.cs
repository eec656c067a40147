/*
 * Drives a full-screen transition overlay. Each frame it places this renderer a fixed distance in
 * front of its parent camera and scales it to fill the view. Its setters pass the transition
 * style, fade colour, progress and transparency to the material's shader properties.
 * SetNextTransitionType steps through TransitionType in declaration order and wraps to the first
 * value after the last.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    [RequireComponent( typeof( Material ) )]
    public class TransitionMask : MonoBehaviour
    {
        public enum TransitionType
        {
            /// <summary>
            /// The order matters: each value's integer goes to the shader as _TransitionType, and
            /// GetNext cycles in this order.
            /// </summary>
            Circle,
            TopDown,
            LeftRight,
            TopDownAndDownTop,
            RightLeftAndLeftRight,
        }
    
        [SerializeField] private Material material;
        
        [SerializeField] private float distance = 10f;
        
        private TransitionType m_currentTransitionType; 
        private Camera m_parentCamera;
        private bool m_transitionWithBlack;

        public void SetNextTransitionType(bool transitionWithBlack = false)
        {
            SetTransitionType( GetNext( m_currentTransitionType ), transitionWithBlack );
        }

        private void SetTransitionType( TransitionType transitionType, bool transitionWithBlack = false )
        {
            m_currentTransitionType = transitionType;
            // Without black, the fade colour is fully transparent.
            material.SetColor( "_FadeColor", transitionWithBlack ? Color.black : new Color( 0f, 0f, 0f, 0f ) );
            material.SetInt( "_TransitionType", (int)transitionType);
        }
        
        public void SetTransition(float transition)
        {
            material.SetFloat( "_Transition", transition);
        }

        public void SetTransparency(float value)
        {
            material.SetFloat("_Transparency", value);
        }
        
        public void Awake() {
            // Renderer.material gives this renderer its own material instance and replaces the
            // inspector reference, so the setters change only this mask.
            material = GetComponent<Renderer>().material;
        }
    
        public void Start() {
            
            if (transform.parent.TryGetComponent<Camera>(out var camera))
            {
                m_parentCamera = camera;
            } else
            {
                Debug.LogError( "Transition Camera not correctly setup.");
            }
        }
        
        public void Update() {
            // The mask sits distance units beyond the near clip plane, so it stays in front of the
            // camera's clipping.
            var distanceFromCamera = m_parentCamera.nearClipPlane + distance; 
            transform.position = m_parentCamera.transform.position + m_parentCamera.transform.forward * distanceFromCamera;
            // Frustum height at that depth. Example: fov 60, near 0.3 and distance 10 give 10.3 ×
            // tan(30°) × 2 ≈ 11.9. The same value is used for width.
            var scale = Mathf.Tan((m_parentCamera.fieldOfView * Mathf.Deg2Rad) * 0.5f) * distanceFromCamera * 2; 
            transform.localScale = new Vector3(scale, scale, 0);
        }

        public TransitionType GetNext(TransitionType value)
        {
            // It takes the smallest value greater than the current one. Example: TopDown gives
            // LeftRight. After RightLeftAndLeftRight none is left, and DefaultIfEmpty yields
            // default, which is Circle (0).
            return
                Enum.GetValues(typeof(TransitionType))
                    .Cast<TransitionType>()
                    .Where( val => val > value)
                    .OrderBy(e => e).DefaultIfEmpty()
                    .FirstOrDefault();
        }
    }
}
