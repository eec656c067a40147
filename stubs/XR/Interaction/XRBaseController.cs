// Stand-in for the XR Interaction Toolkit 2.x controllers (Unity): a controller reads its device's pose
// and button state each frame into its state and moves its object to the pose; XRController reads the
// XR input device at its node, i.e. what the host feeds that device.
using System;
using UnityEngine.XR;

namespace UnityEngine.XR.Interaction.Toolkit
{
    /// <summary>An interaction (select, activate, UI press) with the frame it started or stopped on.</summary>
    [Serializable]
    public struct InteractionState
    {
        public float value { get; set; }
        public bool active { get; set; }
        public bool activatedThisFrame { get; set; }
        public bool deactivatedThisFrame { get; set; }

        /// <summary>Sets this frame's value and activity, marking a change from the previous frame.</summary>
        public void SetFrameState(bool isActive, float newValue)
        {
            activatedThisFrame = isActive && !active;
            deactivatedThisFrame = !isActive && active;
            active = isActive;
            value = newValue;
        }
    }

    [Serializable]
    public class XRControllerState
    {
        public double time;
        public InputTrackingState inputTrackingState;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public InteractionState selectInteractionState;
        public InteractionState activateInteractionState;
        public InteractionState uiPressInteractionState;
    }

    [DefaultExecutionOrder(XRInteractionUpdateOrder.k_Controllers)]
    public abstract class XRBaseController : MonoBehaviour
    {
        [SerializeField] private bool m_EnableInputTracking = true;
        [SerializeField] private bool m_EnableInputActions = true;

        [NonSerialized] private XRControllerState m_ControllerState = new XRControllerState();

        public InteractionState selectInteractionState => m_ControllerState.selectInteractionState;
        public InteractionState activateInteractionState => m_ControllerState.activateInteractionState;
        public InteractionState uiPressInteractionState => m_ControllerState.uiPressInteractionState;

        protected virtual void Update() => UpdateController();

        /// <summary>Reads tracking, applies the pose to the local transform, then reads the buttons.</summary>
        protected virtual void UpdateController()
        {
            m_ControllerState.time = Time.time;
            if (m_EnableInputTracking)
            {
                UpdateTrackingInput(m_ControllerState);
                if ((m_ControllerState.inputTrackingState & InputTrackingState.Position) != 0) transform.localPosition = m_ControllerState.position;
                if ((m_ControllerState.inputTrackingState & InputTrackingState.Rotation) != 0) transform.localRotation = m_ControllerState.rotation;
            }
            if (m_EnableInputActions) UpdateInput(m_ControllerState);
        }

        protected virtual void UpdateTrackingInput(XRControllerState controllerState) { }

        protected virtual void UpdateInput(XRControllerState controllerState) { }
    }

    /// <summary>
    /// A controller driven by the XR input device at its node: device position and rotation give the
    /// pose; grip drives select, trigger drives activate and UI press (pressed at the threshold, or from
    /// the grip/trigger buttons when the device reports no axis).
    /// </summary>
    public class XRController : XRBaseController
    {
        [SerializeField] private XRNode m_ControllerNode = XRNode.RightHand;
        [SerializeField] private float m_AxisToPressThreshold = 0.1f;

        public InputDevice inputDevice => InputDevices.GetDeviceAtXRNode(m_ControllerNode);

        protected override void UpdateTrackingInput(XRControllerState controllerState)
        {
            var device = inputDevice;
            controllerState.inputTrackingState = InputTrackingState.None;
            if (device.TryGetFeatureValue(CommonUsages.devicePosition, out Vector3 position))
            {
                controllerState.position = position;
                controllerState.inputTrackingState |= InputTrackingState.Position;
            }
            if (device.TryGetFeatureValue(CommonUsages.deviceRotation, out Quaternion rotation))
            {
                controllerState.rotation = rotation;
                controllerState.inputTrackingState |= InputTrackingState.Rotation;
            }
        }

        protected override void UpdateInput(XRControllerState controllerState)
        {
            var device = inputDevice;
            float grip = Read(device, CommonUsages.grip, CommonUsages.gripButton);
            float trigger = Read(device, CommonUsages.trigger, CommonUsages.triggerButton);
            controllerState.selectInteractionState.SetFrameState(grip >= m_AxisToPressThreshold && grip > 0f, grip);
            controllerState.activateInteractionState.SetFrameState(trigger >= m_AxisToPressThreshold && trigger > 0f, trigger);
            controllerState.uiPressInteractionState.SetFrameState(trigger >= m_AxisToPressThreshold && trigger > 0f, trigger);
        }

        private static float Read(InputDevice device, InputFeatureUsage<float> axis, InputFeatureUsage<bool> button)
        {
            if (device.TryGetFeatureValue(axis, out float value)) return value;
            return device.TryGetFeatureValue(button, out bool pressed) && pressed ? 1f : 0f;
        }
    }
}
