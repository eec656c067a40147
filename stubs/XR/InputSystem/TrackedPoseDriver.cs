// Stand-in for the Input System's TrackedPoseDriver (Unity, UnityEngine.InputSystem.XR): sets this
// object's local pose from its position and rotation actions, i.e. from what the host feeds them.
namespace UnityEngine.InputSystem.XR
{
    public class TrackedPoseDriver : MonoBehaviour
    {
        public enum TrackingType { RotationAndPosition, RotationOnly, PositionOnly }

        public enum UpdateType { UpdateAndBeforeRender, Update, BeforeRender }

        [SerializeField] private TrackingType m_TrackingType = TrackingType.RotationAndPosition;
        [SerializeField] private UpdateType m_UpdateType = UpdateType.UpdateAndBeforeRender;
        [SerializeField] private InputActionProperty m_PositionInput;
        [SerializeField] private InputActionProperty m_RotationInput;

        public InputActionProperty rotationInput { get => m_RotationInput; set { m_RotationInput = value; EnableDirect(); } }

        /// <summary>Actions given directly (not through a reference) belong to the driver, which enables them.</summary>
        protected virtual void OnEnable() => EnableDirect();

        protected virtual void OnDisable()
        {
            if (m_PositionInput.reference == null) m_PositionInput.action?.Disable();
            if (m_RotationInput.reference == null) m_RotationInput.action?.Disable();
        }

        protected virtual void Update()
        {
            if (m_UpdateType != UpdateType.BeforeRender) PerformUpdate();
        }

        /// <summary>The stand-in's player has no before-render step, so that update runs after LateUpdate's work.</summary>
        protected virtual void LateUpdate()
        {
            if (m_UpdateType != UpdateType.Update) PerformUpdate();
        }

        /// <summary>Applies the actions' values; an action that is missing, disabled or never fed leaves its part as it is.</summary>
        protected virtual void PerformUpdate()
        {
            var position = m_PositionInput.action;
            var rotation = m_RotationInput.action;
            bool setPosition = m_TrackingType != TrackingType.RotationOnly && position != null && position.enabled && position.hasValue;
            bool setRotation = m_TrackingType != TrackingType.PositionOnly && rotation != null && rotation.enabled && rotation.hasValue;
            if (setPosition) transform.localPosition = position.ReadValue<Vector3>();
            if (setRotation) transform.localRotation = rotation.ReadValue<Quaternion>();
        }

        private void EnableDirect()
        {
            if (!isActiveAndEnabled) return;
            if (m_PositionInput.reference == null) m_PositionInput.action?.Enable();
            if (m_RotationInput.reference == null) m_RotationInput.action?.Enable();
        }
    }
}
