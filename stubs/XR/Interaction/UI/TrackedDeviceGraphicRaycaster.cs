// Stand-in for the XR Interaction Toolkit 2.x UI raycaster (Unity, UnityEngine.XR.Interaction.Toolkit.UI):
// casts a tracked device's ray, segment by segment, against the graphics of this canvas, optionally
// stopped by 3D colliders in front.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.XR.Interaction.Toolkit.UI
{
    /// <summary>Pointer data of a tracked device: its ray as a polyline of points, and the layers it hits.</summary>
    public class TrackedDeviceEventData : PointerEventData
    {
        public TrackedDeviceEventData(EventSystem eventSystem) : base(eventSystem) { }

        public List<Vector3> rayPoints { get; set; } = new List<Vector3>();

        /// <summary>The index of the ray point that ends the segment that hit, or 0.</summary>
        public int rayHitIndex { get; set; }

        public LayerMask layerMask { get; set; } = -1;

        public IUIInteractor interactor { get; set; }
    }

    /// <summary>
    /// Answers tracked-device pointer data only (other pointer data hits nothing here). A graphic is hit
    /// where a ray segment crosses its rectangle, if it is a raycast target, enabled, belongs to this
    /// canvas (not a nested one), is not under a CanvasGroup that blocks no raycasts and, with
    /// ignoreReversedGraphics, faces the ray. With checkFor3DOcclusion a collider on the blocking mask
    /// nearer than the graphic hides it (triggers as raycastTriggerInteraction says). The stand-in has
    /// no 2D physics, so checkFor2DOcclusion finds nothing to occlude with. Hits come topmost first.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class TrackedDeviceGraphicRaycaster : BaseRaycaster
    {
        [SerializeField] private bool m_IgnoreReversedGraphics;
        [SerializeField] private bool m_CheckFor2DOcclusion;
        [SerializeField] private bool m_CheckFor3DOcclusion;
        [SerializeField] private LayerMask m_BlockingMask = -1;
        [SerializeField] private QueryTriggerInteraction m_RaycastTriggerInteraction = QueryTriggerInteraction.Ignore;

        private readonly List<(Graphic graphic, float distance, Vector3 point, Vector3 normal, int depth)> m_Hits = new List<(Graphic, float, Vector3, Vector3, int)>();

        public bool ignoreReversedGraphics { get => m_IgnoreReversedGraphics; set => m_IgnoreReversedGraphics = value; }
        public bool checkFor2DOcclusion { get => m_CheckFor2DOcclusion; set => m_CheckFor2DOcclusion = value; }
        public bool checkFor3DOcclusion { get => m_CheckFor3DOcclusion; set => m_CheckFor3DOcclusion = value; }
        public QueryTriggerInteraction raycastTriggerInteraction { get => m_RaycastTriggerInteraction; set => m_RaycastTriggerInteraction = value; }

        private Canvas canvas => GetComponent<Canvas>();

        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                return c != null && c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }

        protected virtual void Start() { }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if (!(eventData is TrackedDeviceEventData trackedData) || canvas == null) return;
            if ((trackedData.layerMask & (1 << gameObject.layer)) == 0) return;
            var points = trackedData.rayPoints;
            if (points == null || points.Count < 2) return;

            float travelled = 0f;
            for (int i = 1; i < points.Count; i++)
            {
                float length = Vector3.Distance(points[i - 1], points[i]);
                if (CastSegment(points[i - 1], points[i], travelled, resultAppendList))
                {
                    trackedData.rayHitIndex = i;
                    return;
                }
                travelled += length;
            }
        }

        private bool CastSegment(Vector3 from, Vector3 to, float travelled, List<RaycastResult> results)
        {
            float length = Vector3.Distance(from, to);
            if (length <= 0f) return false;
            var ray = new Ray(from, to - from);

            float reach = length;
            if (m_CheckFor3DOcclusion && Physics.Raycast(ray, out var blocker, length, m_BlockingMask, m_RaycastTriggerInteraction))
                reach = blocker.distance;

            m_Hits.Clear();
            var own = canvas;
            var graphics = own.GetComponentsInChildren<Graphic>();
            for (int depth = 0; depth < graphics.Length; depth++)
            {
                var graphic = graphics[depth];
                var rect = graphic.rectTransform;
                if (rect == null || !graphic.raycastTarget || !graphic.isActiveAndEnabled || graphic.canvas != own || !BlocksRaycasts(graphic)) continue;

                var normal = rect.forward;
                float facing = Vector3.Dot(normal, ray.direction);
                if (Mathf.Abs(facing) < 1e-6f || (m_IgnoreReversedGraphics && facing <= 0f)) continue;
                float distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
                if (distance < 0f || distance > reach) continue;

                var point = ray.GetPoint(distance);
                var local = rect.InverseTransformPoint(point);
                if (!rect.rect.Contains(new Vector2(local.x, local.y))) continue;
                m_Hits.Add((graphic, distance, point, -normal, depth));
            }
            if (m_Hits.Count == 0) return false;

            foreach (var hit in m_Hits.OrderByDescending(h => h.depth))
            {
                results.Add(new RaycastResult
                {
                    gameObject = hit.graphic.gameObject,
                    module = this,
                    distance = travelled + hit.distance,
                    worldPosition = hit.point,
                    worldNormal = hit.normal,
                });
            }
            return true;
        }

        /// <summary>False under a CanvasGroup (up to one that ignores its parents) that blocks no raycasts.</summary>
        private static bool BlocksRaycasts(Graphic graphic)
        {
            foreach (var group in graphic.GetComponentsInParent<CanvasGroup>())
            {
                if (group.enabled && !group.blocksRaycasts) return false;
                if (group.ignoreParentGroups) break;
            }
            return true;
        }
    }
}
