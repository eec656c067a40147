/*
 * Makes this camera follow a parent camera every frame, copying its field of view, clip planes and
 * local pose, while it renders its own layer set. MonoConstructor must supply the parent object
 * before Start, which looks up the parent's Camera that Update reads. Start logs an error when the
 * parent has none.
 */
using UnityEngine;

namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    [RequireComponent( typeof( Camera ) )]
    public class TransitionCamera : MonoBehaviour
    {
        [SerializeField] private LayerMask defaultLayers;
        
        private GameObject m_parent;
        private Camera m_myCamera;  
        private Camera m_parentCamera; 
        
        public void MonoConstructor(GameObject parent) {
            m_parent = parent;
        }

        public void SetLayers(string[] layerNames)
        {
            // The camera is fetched lazily because SetLayers can run before Start has cached it.
            if (!m_myCamera)
            {
                m_myCamera = GetComponent<Camera>();
            }
            
            m_myCamera.cullingMask = defaultLayers;
            
            // Each name flips its layer's bit, so a layer already in defaultLayers is removed and
            // any other is added. Example: defaultLayers 0b0011 plus a layer at index 2 gives
            // 0b0111.
            foreach (string layerName in layerNames)
            {
                ToggleCullingMask(m_myCamera, layerName);
            }
        }

        private void ToggleCullingMask(Camera camera, string layer) {
            camera.cullingMask ^= 1 << LayerMask.NameToLayer(layer);
        }
         

        public void Start() {
            
            m_myCamera =  GetComponent<Camera>();
            
            if (m_parent.TryGetComponent<Camera>(out var parentCamera))
            {
                m_parentCamera = parentCamera;
            } 
            else 
            {
                Debug.LogError( "Transition Camera not correctly setup.");
            }
           
        }
        
        private void Update() {
            m_myCamera.fieldOfView = m_parentCamera.fieldOfView;
            m_myCamera.nearClipPlane = m_parentCamera.nearClipPlane;
            m_myCamera.farClipPlane = m_parentCamera.farClipPlane;
            
            // Local rather than world pose is copied, so the two line up when both sit under the
            // same parent space.
            transform.localPosition = m_parent.transform.localPosition;
            transform.localRotation = m_parent.transform.localRotation;
        }

  
        
        
        
    }
}
