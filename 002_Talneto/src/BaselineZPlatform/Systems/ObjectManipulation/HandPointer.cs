using Talneto.BaselineZ.HEAD.Systems.ControllerInput;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// The pointer of a hand: the object its ray rests on, as the ray cast reports it, and the
    /// hand's controller trigger as its click. Coming to rest on an object is a hover; a click held
    /// ClickAndHoldSeconds is a click-and-hold.
    /// </summary>
    public class HandPointer : MonoBehaviour, IBaselineZInteractor
    {
        [SerializeField] private BaselineZHandedness m_handedness;
        [SerializeField] private float m_clickAndHoldSeconds = 1f;

        private SelectHoverService m_selectHoverService;
        private ControllerInputService m_controllerInputService;
        private GameObject m_target;
        private Vector3 m_hitPoint;
        private float m_heldSeconds = -1f;

        public BaselineZHandedness BaselineZHandedness => m_handedness;

        [Inject]
        private void Construct(SelectHoverService selectHoverService, ControllerInputService controllerInputService)
        {
            m_selectHoverService = selectHoverService;
            m_controllerInputService = controllerInputService;
        }

        /// <summary>
        /// Called by the ray cast with the object the ray rests on and the point it hits, or none.
        /// </summary>
        public void SetHit(GameObject target, Vector3 point)
        {
            m_hitPoint = point;
            if (target == m_target)
            {
                return;
            }

            m_target = target;
            if (target != null)
            {
                m_selectHoverService.HoverEnter(new HitEventData { TargetObject = target, Position = point, BaselineZInteractor = this });
            }
        }

        public bool TryGetTargetGameObject(out GameObject target)
        {
            target = m_target;
            return target != null;
        }

        public bool TryGetPointerPositionOnObject(out Vector3 position)
        {
            position = m_hitPoint;
            return m_target != null;
        }

        /// <summary>
        /// The surface faces the pointer.
        /// </summary>
        public bool TryGetPointerPositionAndNormalOnObject(out Vector3 position, out Vector3 normal)
        {
            normal = -GetDirection();
            return TryGetPointerPositionOnObject(out position);
        }

        public Vector3 GetRaycastOrigin()
        {
            return transform.position;
        }

        public Vector3 GetDirection()
        {
            return transform.forward;
        }

        private void Update()
        {
            var node = m_handedness == BaselineZHandedness.Left ? XRNode.LeftHand : XRNode.RightHand;
            InputDevices.GetDeviceAtXRNode(node).TryGetFeatureValue(CommonUsages.triggerButton, out bool pressed);
            if (!pressed)
            {
                m_heldSeconds = -1f;
            }
            else if (m_heldSeconds < 0f)
            {
                m_heldSeconds = 0f;
                m_controllerInputService.SetClickAndHold(ClickAndHoldType.started, this);
            }
            else if (m_heldSeconds < m_clickAndHoldSeconds)
            {
                m_heldSeconds += Time.deltaTime;
                if (m_heldSeconds >= m_clickAndHoldSeconds)
                {
                    m_controllerInputService.SetClickAndHold(ClickAndHoldType.achieved, this);
                }
            }
        }
    }
}
