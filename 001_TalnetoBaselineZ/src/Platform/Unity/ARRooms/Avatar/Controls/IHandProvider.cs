using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Controls
{
    /// <summary>
    /// Where one of the avatar's hands is.
    /// </summary>
    public interface IHandProvider
    {
        /// <summary>
        /// The hand's pose in the XR origin's space; false while there is none.
        /// </summary>
        bool TryGetPose(out Pose pose);
    }
}
