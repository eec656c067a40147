using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.Colocation;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Colocation
{
    /// <summary>
    /// Places a marker on the floor plane at y = 0, either where the primary pointer hits it or at
    /// a pose sent by the colocation service. The object deactivates itself in Awake and reappears
    /// when colocation turns on or an alignment update arrives. While FollowPointer is set, each
    /// frame moves the marker to the pointer's floor hit and turns it 180 degrees from facing the
    /// main camera.
    /// </summary>
    public class ColocationPlacementVisual : MonoBehaviour
    {
        private IPointerService m_pointerService;
        private IColocationService m_colocationService;
        private Camera m_mainCamera;
        private Plane m_groundPlane = new Plane(Vector3.up, Vector3.zero);
        public bool FollowPointer;


        [Inject]
        void Construct(IPointerService pointerService, IColocationService colocationService)
        {
            this.m_pointerService = pointerService;
            this.m_colocationService = colocationService;
        }

        void Awake()
        {
            // Awake runs once, so the subscriptions below stay active while the object is
            // inactive; Update does not run until it is shown.
            gameObject.SetActive(false);
            m_colocationService.ColocationActiveChanged += OnColocationActiveChanged;
            m_colocationService.ColocationAlignmentUpdated += OnColocationAlignmentUpdated;
            m_mainCamera = Camera.main;
        }

        void Update()
        {
            if (!FollowPointer)
                return;

            var pointerRay = new Ray(m_pointerService.PrimaryPointer.GetRaycastOrigin(), m_pointerService.PrimaryPointer.GetDirection());

            // Raycast returns false when the ray is parallel to the floor or points away from it,
            // leaving the marker where it was.
            if (m_groundPlane.Raycast(pointerRay, out float distance))
            {
                var hit = pointerRay.GetPoint(distance);

                transform.position = new Vector3(hit.x, 0, hit.z);
                // The camera position is flattened to y = 0 so the marker turns only about the
                // vertical axis.
                transform.LookAt(new Vector3(m_mainCamera.transform.position.x, 0, m_mainCamera.transform.position.z));
                transform.rotation *= Quaternion.Euler(0, 180, 0);
            }
        }

        void OnDestroy()
        {
            m_colocationService.ColocationActiveChanged -= OnColocationActiveChanged;
            m_colocationService.ColocationAlignmentUpdated -= OnColocationAlignmentUpdated;
        }

        private void OnColocationActiveChanged(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        private void OnColocationAlignmentUpdated(AlignmentInfo info)
        {
            transform.SetPositionAndRotation(info.NewPosition, info.NewRotation);
            // Shows the marker even if an earlier active-changed call hid it.
            gameObject.SetActive(true);
        }
    }
}
