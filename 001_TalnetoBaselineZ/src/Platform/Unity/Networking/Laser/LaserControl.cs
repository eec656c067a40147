/*
 * Draws a pointer laser as a two-point line with a mesh marking its end, with its visibility
 * driven by the collaboration service's laser event. InitializeLaser hides the line, records
 * whether it belongs to the local user, and colours both the line and the end mesh. Every frame
 * the end mesh is moved to the line's second point. For a visible local laser, the points are
 * first recomputed from a ray whose source depends on the application type.
 */
using Talneto.BaselineZ.Platform.Services;
using Talneto.BaselineZ.Platform.Unity.Avatar;
using Talneto.BaselineZ.Platform.Unity.InputUtility;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Networking.Laser
{
    public class LaserControl : MonoBehaviour
    {
        [SerializeField] private LineRenderer m_lineRenderer;
        [SerializeField] private MeshRenderer m_laserEnd;

        /// <summary>
        /// Only a local laser recomputes its points each frame. For any other laser, the line
        /// points are left as they are.
        /// </summary>
        private bool m_localLaser;

        private ICollaborationService m_collaborationService;
        private ApplicationType m_applicationType;
        private IPointerService m_pointerService;

        [Inject]
        void Construct(ICollaborationService collaborationService, ApplicationType applicationType, IPointerService pointerService)
        {
            m_collaborationService = collaborationService;
            m_applicationType = applicationType;
            m_pointerService = pointerService;
        }
        /// <summary>
        /// Subscribes in Awake, so Construct must already have supplied the service by then.
        /// </summary>
        private void Awake()
        {
            m_collaborationService.OnLaserEnabled += Service_OnLaserEnabled;
        }

        private void OnDestroy()
        {
            m_collaborationService.OnLaserEnabled -= Service_OnLaserEnabled;
        }

        /// <summary>
        /// Starts hidden whatever the service state is. The line shows only after a later ShowLaser
        /// call or laser event.
        /// </summary>
        public void InitializeLaser(bool localLaser, Color color)
        {
            ShowLaser(false);
            m_localLaser = localLaser;
            m_lineRenderer.startColor = color;
            m_lineRenderer.endColor = color;

            m_lineRenderer.material.color = color;
            m_laserEnd.material.color = color;
        }

        private void Service_OnLaserEnabled(object sender, bool enabled)
        {
            ShowLaser(enabled);
        }

        public void ShowLaser(bool show)
        {
            if (m_lineRenderer == null)
            {
                Utils.DebugTools.LogWarning("No linerenderer set", StackTraceUtility.ExtractPlaceOfCall());
                return;
            }
            m_lineRenderer.enabled = show;
        }

        private void Update()
        {
            UpdateLaser();
        }

        private void UpdateLaser()
        {
            // The end mesh follows the line for any laser, local or not. It is shown only when the
            // line is enabled, and it is placed at point 1 in local space.
            if(m_lineRenderer.positionCount >= 2)
            {
                m_laserEnd.enabled = m_lineRenderer.enabled;
                m_laserEnd.transform.localPosition = m_lineRenderer.GetPosition(1); // Position end of line
            }

            if (!m_localLaser || !m_lineRenderer.enabled)
            {
                return;
            }

            var hitData = GetHitData();

            if (hitData == null)
            {
                return;
            }


            // When the ray hits nothing, the line is cut to one unit along the aim. For example,
            // start (0,0,0) and end (0,0,5) give an end of (0,0,1).
            if (hitData.GameObject == null)
            {
                var dir = hitData.End - hitData.Start;
                dir = hitData.Start + dir.normalized;

                hitData = new HitData(null, hitData.Start, dir);
            }

            // Both points are converted into this transform's local space, matching the
            // localPosition used for the end mesh above.
            m_lineRenderer.SetPositions(new[] { transform.InverseTransformPoint(hitData.Start), transform.InverseTransformPoint(hitData.End) });
        }

        /// <summary>
        /// For AR Foundation, the hit comes from the camera ray, with its start moved to the avatar
        /// pointer when one exists. Otherwise the primary pointer's raycast is used. The end is one
        /// direction step from the start unless the raycast hits, in which case the hit point is
        /// used. PCVR and PCIGLOO take their start from the avatar pointer instead.
        /// </summary>
        private HitData GetHitData()
        {
            switch (m_applicationType)
            {
                case ApplicationType.ARFOUNDATION:
                    var startTransform = InputHitProvider.GetAvatarPointerStart();
                    var hitData = InputHitProvider.GetCameraRayPointerHitPosition();

                    if(startTransform != null)
                    {
                        hitData.Start = startTransform.position;
                    }
                    return hitData;
                default:

                    GameObject hitObject = null;

                    var start = m_pointerService.PrimaryPointer.GetRaycastOrigin();

                    if(m_applicationType == ApplicationType.PCVR || m_applicationType == ApplicationType.PCIGLOO)
                    {
                        start = InputHitProvider.GetAvatarPointerStart().position;
                    }

                    var end = start + m_pointerService.PrimaryPointer.GetDirection();

                    if (m_pointerService.PrimaryPointer.TryGetRaycastHit(out var raycastHit))
                    {
                        hitObject = raycastHit.transform.gameObject;
                        end = raycastHit.point;
                    }

                    return new HitData(hitObject, start, end);  
            }
        }
    }
}
