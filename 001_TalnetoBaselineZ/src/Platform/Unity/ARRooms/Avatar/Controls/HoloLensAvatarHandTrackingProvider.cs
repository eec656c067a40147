using Talneto.BaselineZPlatform.Platform.Unity.Settings;
using UnityEngine;
using UnityEngine.XR;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Controls
{
    /// <summary>
    /// A hand on a HoloLens, which tracks hands and has no controllers.
    /// </summary>
    public class HoloLensAvatarHandTrackingProvider : OpenXRHandTrackingProvider
    {
        public HoloLensAvatarHandTrackingProvider(InputDeviceCharacteristics characteristic, AvatarHandTrackingOffsetSettings offsets)
            : base(characteristic, offsets)
        {
        }

        protected override bool TryGetControllerPose(out Pose pose)
        {
            pose = Pose.identity;
            return false;
        }
    }
}
