using UnityEngine;
using UnityEngine.XR;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Controls
{
    /// <summary>
    /// A hand on the desktop, where nothing tracks it: it rests below and beside the head, turned
    /// with it.
    /// </summary>
    public class SimulationAvatarHandTrackingProvider : IHandProvider
    {
        private readonly float m_side;

        public SimulationAvatarHandTrackingProvider(InputDeviceCharacteristics characteristic)
        {
            m_side = characteristic == InputDeviceCharacteristics.Left ? -1f : 1f;
        }

        public bool TryGetPose(out Pose pose)
        {
            var head = Camera.main.transform;
            var turn = Quaternion.Euler(0f, head.localEulerAngles.y, 0f);
            pose = new Pose(head.localPosition + turn * new Vector3(0.2f * m_side, -0.4f, 0.3f), turn);
            return true;
        }
    }
}
