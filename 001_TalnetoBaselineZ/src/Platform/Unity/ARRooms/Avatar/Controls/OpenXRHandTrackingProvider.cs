/*
 * Gives an avatar hand's pose in the XR origin's space. It first tries the wrist joint of the
 * tracked hand from the shared hand subsystem, and if that fails it tries the device at the
 * matching XR node. Whichever pose succeeds then goes through the platform offsets. Subclasses can
 * override the controller lookup, for example to report no controller.
 */
using Talneto.BaselineZHead.Systems.HandTracking;
using Talneto.BaselineZPlatform.Platform.Unity.Settings;
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.XR.Hands;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Controls
{
    /// <summary>
    /// A hand from the headset: the wrist of the tracked hand, else the hand's controller, moved by
    /// the platform's offsets.
    /// </summary>
    public class OpenXRHandTrackingProvider : IHandProvider
    {
        /// <summary>
        /// Only a value equal to Left selects the left hand. Any other value, including Left
        /// combined with other flags, selects the right hand.
        /// </summary>
        private readonly InputDeviceCharacteristics m_characteristic;
        private readonly AvatarHandTrackingOffsetSettings m_offsets;

        public OpenXRHandTrackingProvider(InputDeviceCharacteristics characteristic, AvatarHandTrackingOffsetSettings offsets)
        {
            m_characteristic = characteristic;
            m_offsets = offsets;
        }

        public bool TryGetPose(out Pose pose)
        {
            // The controller is read only when the wrist fails, and the offsets are applied to a
            // pose from either source. If both fail, pose keeps the identity from the failed
            // lookup and no offset is applied.
            if (!TryGetHandPose(out pose) && !TryGetControllerPose(out pose))
            {
                return false;
            }

            pose = m_offsets.Apply(pose);
            return true;
        }

        private bool TryGetHandPose(out Pose pose)
        {
            // Assigning identity first keeps the out pose defined on every early return.
            pose = Pose.identity;
            var hands = HandTrackingSubsystemProvider.HandSubsystem;
            if (hands == null)
            {
                return false;
            }

            var hand = m_characteristic == InputDeviceCharacteristics.Left ? hands.leftHand : hands.rightHand;
            // An untracked hand, or a wrist joint with no pose, returns false so that the
            // controller is tried next.
            return hand.isTracked && hand.GetJoint(XRHandJointID.Wrist).TryGetPose(out pose);
        }

        /// <summary>
        /// The pose of the controller in this hand.
        /// </summary>
        protected virtual bool TryGetControllerPose(out Pose pose)
        {
            pose = Pose.identity;
            var device = InputDevices.GetDeviceAtXRNode(m_characteristic == InputDeviceCharacteristics.Left ? XRNode.LeftHand : XRNode.RightHand);
            // Position and rotation must both be readable. If either is missing, the whole lookup
            // fails and pose stays identity.
            if (!device.TryGetFeatureValue(CommonUsages.devicePosition, out Vector3 position) ||
                !device.TryGetFeatureValue(CommonUsages.deviceRotation, out Quaternion rotation))
            {
                return false;
            }

            pose = new Pose(position, rotation);
            return true;
        }
    }
}
