// Stand-in for Unity's physics queries (Unity engine): colliders with world bounds and ray casts
// against them (boxes as oriented bounds, spheres, other colliders by their bounds); nothing moves by
// itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_enabled = true;

        public bool enabled { get => m_enabled; set => m_enabled = value; }
        public bool isTrigger { get; set; }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        /// <summary>A ray that starts inside the collider does not hit it, as in Unity.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!RaycastLocal(ray, out float distance) || distance <= 0f || distance > maxDistance) return false;
            // The hit normal is just the reversed ray direction, while Unity reports the normal of
            // the surface that was hit.
            hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, m_collider = this, normal = -ray.direction };
            return true;
        }

        internal virtual bool RaycastLocal(Ray ray, out float distance) => bounds.IntersectRay(ray, out distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    b.Encapsulate(transform.TransformPoint(corner));
                }
                return b;
            }
        }

        /// <summary>Casts in the box's own space, so rotation and scale are honoured.</summary>
        internal override bool RaycastLocal(Ray ray, out float distance)
        {
            var origin = transform.InverseTransformPoint(ray.origin);
            var through = transform.InverseTransformPoint(ray.origin + ray.direction);
            var local = new Ray(origin, through - origin);
            if (!new Bounds(center, size).IntersectRay(local, out float localDistance)) { distance = 0f; return false; }
            distance = Vector3.Distance(ray.origin, transform.TransformPoint(local.GetPoint(localDistance)));
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>
        /// Ray casts against a mesh collider test only these world bounds, not the mesh's triangles
        /// as Unity does, so a ray can hit empty space inside the box.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                var mesh = sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh;
                if (mesh == null || mesh.vertices.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(transform.TransformPoint(mesh.vertices[0]), Vector3.zero);
                foreach (var v in mesh.vertices) b.Encapsulate(transform.TransformPoint(v));
                return b;
            }
        }
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        internal Collider m_collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_collider;
        public Transform transform => m_collider != null ? m_collider.transform : null;
    }

    public struct LayerMask
    {
        private int m_mask;

        public int value { get => m_mask; set => m_mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_mask = intVal };

        private static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName) => Array.IndexOf(s_names, layerName);

        public static string LayerToName(int layer) => layer >= 0 && layer < s_names.Length ? s_names[layer] : string.Empty;

        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            // The trigger argument is ignored and isTrigger is never checked, so trigger colliders
            // are always hit, even with QueryTriggerInteraction.Ignore, which skips them in Unity.
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        /// <summary>Every enabled collider on an active object that the ray enters, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (collider.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
