using UnityEngine;
using UnityEngine.Serialization;

namespace Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable
{
    public class AttachPointModifier : MonoBehaviour
    {
        // hand distance can be 30cm because of arm length. to make it respond more to your hand, make this value bigger
        public float m_exaggerationFactor = 2.5f;
        private Vector3 m_lastControllerPos;
        
        void Awake()
        {
            // Seeds the last position so the first frame sees no motion.
            m_lastControllerPos = transform.parent.position;
        }
        
        /// <summary>
        /// Pushes the attach point along its forward axis by the controller's motion times the
        /// factor. A 0.1 motion along forward with factor 2.5 adds 0.25 to local z, which never
        /// goes below 0.
        /// </summary>
        void Update()
        {
            Vector3 controllerMotion = transform.parent.position - m_lastControllerPos;
            // the localmotion is the global motion of the parentcontroller. Then we dot it with the forward vector of the local transform
            float controllerMotionAlongForwardVector = Vector3.Dot(transform.parent.InverseTransformVector(controllerMotion), transform.localRotation * Vector3.forward);
            // we changed the depth of the item by adding the localpos z with the movement. exaggeration factor is more satisfying if it was > 1
            float newDepthPosition = transform.localPosition.z + controllerMotionAlongForwardVector* m_exaggerationFactor;
           // and we set the new attachpoint position
           transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y ,Mathf.Max(0, newDepthPosition));
           // and we store the last transform
           m_lastControllerPos = transform.parent.position;
        }
    }
}
