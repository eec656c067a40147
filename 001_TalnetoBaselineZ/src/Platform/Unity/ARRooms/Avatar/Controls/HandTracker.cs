using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Controls
{
    /// <summary>
    /// Poses the avatar's hands each frame from their providers. It sits at the XR origin, so the
    /// providers' poses are the hands' local poses; a hand without a pose stays where it was.
    /// </summary>
    public class HandTracker : MonoBehaviour
    {
        [SerializeField] private Transform m_leftHand;
        [SerializeField] private Transform m_rightHand;

        public IHandProvider LeftHandTracker { get; set; }

        public IHandProvider RightHandTracker { get; set; }

        private void Update()
        {
            Follow(LeftHandTracker, m_leftHand);
            Follow(RightHandTracker, m_rightHand);
        }

        private static void Follow(IHandProvider provider, Transform hand)
        {
            if (provider != null && provider.TryGetPose(out var pose))
            {
                hand.localPosition = pose.position;
                hand.localRotation = pose.rotation;
            }
        }
    }
}
