using System;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.Settings
{
    /// <summary>
    /// The offset of the avatar's hand from the tracked hand on one platform, in the hand's own
    /// space.
    /// </summary>
    [Serializable]
    public class AvatarHandTrackingOffsetSettings
    {
        public ApplicationType ApplicationType;
        public Vector3 PositionOffset;
        public Vector3 RotationOffset;

        /// <summary>
        /// The avatar hand's pose for a tracked hand's pose.
        /// </summary>
        public Pose Apply(Pose trackedPose)
        {
            return new Pose(trackedPose.position + trackedPose.rotation * PositionOffset, trackedPose.rotation * Quaternion.Euler(RotationOffset));
        }
    }
}
