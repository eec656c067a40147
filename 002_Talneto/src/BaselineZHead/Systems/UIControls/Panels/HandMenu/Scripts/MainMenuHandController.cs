/*
 * Shows a left or right hand menu each frame. The menu follows either a tracked hand performing a
 * configured gesture or a controller whose secondary or menu button is held. ShowMenu evaluates
 * one hand: it moves this transform to that hand's wrist or controller pose, converted from
 * camera-parent space to world space, then offsets and rotates the panel parent. Gesture state
 * arrives through the input service's HandGestureChanged event and is latched in
 * m_activeHandGesture. TryGetHandPositionAndRotation lets other code read a palm or controller
 * pose in world space.
 */
using Talneto.BaselineZ.HEAD.Systems.ControllerInput;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Systems.HandTracking;
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.XR.Hands;
using Zenject;
using InputDevice = UnityEngine.XR.InputDevice;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.Scripts {
    public class MainMenuHandController : MonoBehaviour {
        [Header("UI References")]
        [SerializeField] private Transform m_handPanelParent;
        [SerializeField] private GameObject m_handMenuLeft;
        [SerializeField] private GameObject m_handMenuRight;

        [Header("Settings")]
        [SerializeField] private float m_distanceFromController = 0.12f;

        [SerializeField] private Vector3 m_rotationOffsetControllerQuest;
        [SerializeField] private Vector3 m_rotationOffsetControllerPCVR;
        [SerializeField] private Vector3 m_rotationOffsetControllerHand;
        /// <summary>
        /// Only its asset name is used, compared against incoming gesture names.
        /// </summary>
        [SerializeField] private ScriptableObject m_handGesture;
        
        private ApplicationType m_applicationType;
        private IControllerInputService m_controllerInputService;
       
        public BaselineZHandedness CurrentHandedness { get; private set; }
        
        /// <summary>
        /// Tracking-space origin: XR poses are relative to the main camera's parent, so they go
        /// through this transform to become world coordinates.
        /// </summary>
        private Transform m_mainCameraParentTransform;
        
        /// <summary>
        /// Null while no matching gesture is active; written only by OnHandGestureChanged.
        /// </summary>
        private HandGesture m_activeHandGesture;
        
        [Inject]
        private void Construct(ApplicationType applicationType, IControllerInputService controllerInputService) {
            this.m_applicationType = applicationType;
            this.m_controllerInputService = controllerInputService;
        }

        private void Awake() {
            // Requires a main camera with a parent at Awake; without one this line throws.
            m_mainCameraParentTransform = Camera.main!.transform.parent;
            m_controllerInputService.HandGestureChanged += OnHandGestureChanged;
        }

        private void Update() {
            // The right hand is evaluated first on purpose so that, when both hands qualify, the
            // left call runs last and its pose and panel offset are what remain on the transform.
            bool showRightMenu = ShowMenu(InputDevices.GetDeviceAtXRNode(XRNode.RightHand), BaselineZHandedness.Right);
            if (ShowMenu(InputDevices.GetDeviceAtXRNode(XRNode.LeftHand), BaselineZHandedness.Left)) {
                m_handMenuLeft.SetActive(true);
                m_handMenuRight.SetActive(false);
                CurrentHandedness = BaselineZHandedness.Left;
            } else if (showRightMenu) {
                m_handMenuLeft.SetActive(false);
                m_handMenuRight.SetActive(true);
                CurrentHandedness = BaselineZHandedness.Right;
            } else {
                m_handMenuLeft.SetActive(false);
                m_handMenuRight.SetActive(false);
            }
        }

        private void OnDestroy() {
            m_controllerInputService.HandGestureChanged -= OnHandGestureChanged;
        }

        private bool ShowMenu(InputDevice inputDevice, BaselineZHandedness handedness) {
            bool showMenu = false;
            // True for any application type except PC, Quest included, whenever the device reports
            // the Controller characteristic.
            bool isPcVr = m_applicationType != ApplicationType.PC && inputDevice.characteristics.HasFlag(InputDeviceCharacteristics.Controller);
            
            float panelX = 0f;
            Vector3 eulerAngles = Vector3.zero;
            
            // While a gesture is latched, the controller branch is skipped entirely, so buttons
            // are not read for either hand.
            if (m_activeHandGesture != null && HandTrackingSubsystemProvider.HandSubsystem != null) {
                XRHand hand = handedness == BaselineZHandedness.Right ? HandTrackingSubsystemProvider.HandSubsystem.rightHand : HandTrackingSubsystemProvider.HandSubsystem.leftHand;
                // Only the hand whose handedness matches the latched gesture can show the menu.
                if (hand.handedness == m_activeHandGesture.Handedness && hand.isTracked) {
                    if (hand.GetJoint(XRHandJointID.Wrist).TryGetPose(out Pose wristPose)) {
                        showMenu = true;
                        
                        Vector3 handPosition = m_mainCameraParentTransform.TransformPoint(wristPose.position);
                        Quaternion handRotation = m_mainCameraParentTransform.rotation * wristPose.rotation;
                        transform.SetPositionAndRotation(handPosition, handRotation);
                        
                        // Offsets are mirrored against the controller branch: with a distance of
                        // 0.12 a left gesture gives x = -0.12, a left controller +0.12, and the
                        // rotation offset is negated with Y forced to 180.
                        panelX = handedness == BaselineZHandedness.Left ? -m_distanceFromController : m_distanceFromController;
                        eulerAngles = m_applicationType == ApplicationType.Quest ? -m_rotationOffsetControllerQuest : -m_rotationOffsetControllerPCVR;
                        eulerAngles.y = 180;
                    }
                }
            } else if (isPcVr) {
                // The || short-circuits on feature availability, not on value: if secondaryButton
                // exists its reading is final, even when false, and menuButton is only consulted
                // on devices lacking it.
                if (inputDevice.TryGetFeatureValue(CommonUsages.secondaryButton, out showMenu) ||
                    inputDevice.TryGetFeatureValue(CommonUsages.menuButton, out showMenu)) {
                    if (showMenu) {
                        // If position or rotation is unavailable the menu still shows, but the
                        // transform keeps its previous pose.
                        if (inputDevice.TryGetFeatureValue(CommonUsages.devicePosition, out Vector3 position)) {
                            if (inputDevice.TryGetFeatureValue(CommonUsages.deviceRotation, out Quaternion rotation)) {
                                Vector3 controllerPos = m_mainCameraParentTransform.TransformPoint(position);
                                Quaternion controllerRot = m_mainCameraParentTransform.rotation * rotation;
                                transform.SetPositionAndRotation(controllerPos, controllerRot);
                            }
                        }

                        panelX = handedness == BaselineZHandedness.Left ? m_distanceFromController : -m_distanceFromController;
                        eulerAngles = m_applicationType == ApplicationType.Quest ? m_rotationOffsetControllerQuest : m_rotationOffsetControllerPCVR;
                    }
                }
            }

            // The panel parent is only moved when the menu is shown, so a hidden hand leaves the
            // other hand's placement intact.
            if (showMenu) {
                m_handPanelParent.transform.localPosition = new Vector3(panelX, 0, 0);
                m_handPanelParent.transform.localEulerAngles = eulerAngles;
            }
            
            return showMenu;
        }
        
        /// <summary>
        /// Prefers the tracked palm pose and falls back to the controller pose; on failure the
        /// outputs are zero and identity and the result is false.
        /// </summary>
        public bool TryGetHandPositionAndRotation(BaselineZHandedness handedness, out Vector3 position, out Quaternion rotation) {
            XRNode xrNode = handedness == BaselineZHandedness.Right ? XRNode.RightHand : XRNode.LeftHand;
            InputDevice inputDevice = InputDevices.GetDeviceAtXRNode(xrNode);
            // Stays default when no hand subsystem exists, so the tracked check falls through to
            // the controller path.
            XRHand hand = default;
            if (HandTrackingSubsystemProvider.HandSubsystem != null) {
                hand = handedness == BaselineZHandedness.Right ? HandTrackingSubsystemProvider.HandSubsystem.rightHand : HandTrackingSubsystemProvider.HandSubsystem.leftHand;
            }
            position = Vector3.zero;
            rotation = Quaternion.identity;

            if (hand.isTracked) {
                if (hand.GetJoint(XRHandJointID.Palm).TryGetPose(out Pose palmPose)) {
                    position = m_mainCameraParentTransform.TransformPoint(palmPose.position);
                    rotation = m_mainCameraParentTransform.rotation * palmPose.rotation;

                    // Mirrors the hand offset: with (10, 20, 30), the right hand gets Euler (10,
                    // -20, -30) and the left hand (10, 20, 30).
                    float sign = handedness == BaselineZHandedness.Right ? -1 : 1;
                    rotation *= Quaternion.Euler(m_rotationOffsetControllerHand.x, 
                        sign * m_rotationOffsetControllerHand.y, 
                        sign * m_rotationOffsetControllerHand.z);
                    return true;
                }
            }
            
            if (inputDevice.TryGetFeatureValue(CommonUsages.devicePosition, out position) && inputDevice.TryGetFeatureValue(CommonUsages.deviceRotation, out rotation)) {
                position = m_mainCameraParentTransform.TransformPoint(position);
                rotation = m_mainCameraParentTransform.rotation * rotation;
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Latches the first active event whose name matches m_handGesture. Once latched, only a
        /// deactivation with the same name and handedness clears it, and all other events are
        /// ignored.
        /// </summary>
        private void OnHandGestureChanged(object sender, HandGesture handGesture) {
            if (m_activeHandGesture == null) {
                bool isActiveHandGesture = handGesture.Name == m_handGesture.name && handGesture.IsActive;
                m_activeHandGesture = isActiveHandGesture ? handGesture : null;
                return;
            }

            if (handGesture.Name == m_activeHandGesture.Name && handGesture.Handedness == m_activeHandGesture.Handedness && !handGesture.IsActive) {
                m_activeHandGesture = null;
            }
        }
    }
}
