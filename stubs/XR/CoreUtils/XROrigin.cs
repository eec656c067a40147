// Stand-in for XR Core Utilities' XROrigin (Unity, Unity.XR.CoreUtils): the rig whose origin object is
// moved and turned so that its tracked camera ends up where locomotion wants it.
using UnityEngine;

namespace Unity.XR.CoreUtils
{
    public class XROrigin : MonoBehaviour
    {
        [SerializeField] private Camera m_Camera;
        [SerializeField] private GameObject m_OriginBaseGameObject;
        [SerializeField] private GameObject m_CameraFloorOffsetObject;
        [SerializeField] private float m_CameraYOffset = 1.1176f;

        /// <summary>The tracked camera; when none is set, the main camera (found on first use).</summary>
        public Camera Camera
        {
            get
            {
                if (m_Camera == null) m_Camera = Camera.main;
                return m_Camera;
            }
            set => m_Camera = value;
        }

        /// <summary>The object moved to move the rig; this object unless set.</summary>
        public GameObject Origin
        {
            get => m_OriginBaseGameObject != null ? m_OriginBaseGameObject : gameObject;
            set => m_OriginBaseGameObject = value;
        }

        /// <summary>The camera's position in the origin's space.</summary>
        public Vector3 CameraInOriginSpacePos => Origin.transform.InverseTransformPoint(Camera.transform.position);

        /// <summary>The camera's height above the origin.</summary>
        public float CameraInOriginSpaceHeight => CameraInOriginSpacePos.y;

        /// <summary>Moves the origin so that the camera is at the given world position.</summary>
        public bool MoveCameraToWorldLocation(Vector3 desiredWorldLocation)
        {
            if (Camera == null) return false;
            Origin.transform.position += desiredWorldLocation - Camera.transform.position;
            return true;
        }

        /// <summary>Turns the origin about the camera so that the origin's up is the given direction.</summary>
        public bool MatchOriginUp(Vector3 destinationUp)
        {
            if (Camera == null) return false;
            var origin = Origin.transform;
            if (origin.up == destinationUp) return true;
            var turn = Quaternion.FromToRotation(origin.up, destinationUp);
            RotateAboutCamera(turn);
            return true;
        }

        /// <summary>Matches the origin's up, then turns about it so the camera looks along the given forward.</summary>
        public bool MatchOriginUpCameraForward(Vector3 destinationUp, Vector3 destinationForward)
        {
            if (!MatchOriginUp(destinationUp)) return false;
            var up = Origin.transform.up;
            var cameraForward = Vector3.ProjectOnPlane(Camera.transform.forward, up);
            var wanted = Vector3.ProjectOnPlane(destinationForward, up);
            if (cameraForward.sqrMagnitude < 1e-8f || wanted.sqrMagnitude < 1e-8f) return true;
            RotateAboutCamera(Quaternion.AngleAxis(Vector3.SignedAngle(cameraForward, wanted, up), up));
            return true;
        }

        private void RotateAboutCamera(Quaternion turn)
        {
            var origin = Origin.transform;
            var pivot = Camera.transform.position;
            origin.SetPositionAndRotation(pivot + turn * (origin.position - pivot), turn * origin.rotation);
        }
    }
}
