// Stand-in for the Unity engine: colliders (Box, Sphere, Mesh by its mesh bounds), Physics ray casts and sphere
// overlaps against them, and LayerMask. Only enabled colliders on active objects are found, and layer masks apply.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// This stub always gives the collider's own transform. In Unity, a hit on a collider
        /// attached to a Rigidbody gives that Rigidbody's transform.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds => Shape(out var local) ? local.Transformed(transform.localToWorldMatrix) : new Bounds(transform.position, Vector3.zero);
        /// <summary>The ray's hit on this collider alone; a ray that starts inside it finds nothing, as in Unity.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!Cast(ray, out var point, out var normal)) return false;
            float d = Vector3.Distance(ray.origin, point);
            if (d > maxDistance) return false;
            hitInfo = new RaycastHit { point = point, normal = normal, distance = d, collider = this };
            return true;
        }
        /// <summary>The local box of a box-shaped collider (Box, Mesh).</summary>
        internal virtual bool Shape(out Bounds local) { local = default; return false; }
        internal virtual bool Cast(Ray ray, out Vector3 point, out Vector3 normal)
        {
            point = normal = default;
            if (!Shape(out var b)) return false;
            var toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-12f) { if (o[i] < b.min[i] || o[i] > b.max[i]) return false; continue; }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i], s = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0) return false;
            point = transform.localToWorldMatrix.MultiplyPoint3x4(o + d * tmin);
            normal = (new Vector3(toLocal[axis, 0], toLocal[axis, 1], toLocal[axis, 2]) * sign).normalized;
            return true;
        }
        /// <summary>The point of the collider nearest p, in world space (p itself when inside).</summary>
        internal virtual Vector3 ClosestPoint(Vector3 p)
        {
            if (!Shape(out var b)) return transform.position;
            return transform.TransformPoint(b.ClosestPoint(transform.InverseTransformPoint(p)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool Shape(out Bounds local) { local = new Bounds(center, size); return true; }
    }

    public class MeshCollider : Collider
    {
        Mesh m_Mesh; bool m_MeshSet;
        /// <summary>Unless set, the mesh of the object's MeshFilter, as Unity assigns when the collider is added.</summary>
        public Mesh sharedMesh { get => m_MeshSet ? m_Mesh : GetComponent<MeshFilter>()?.sharedMesh; set { m_Mesh = value; m_MeshSet = true; } }
        /// <summary>
        /// This value is only stored, and nothing in this stub reads it. In Unity, a convex mesh
        /// collider uses the mesh's convex hull instead of its triangles.
        /// </summary>
        public bool convex { get; set; }
        internal override bool Shape(out Bounds local) { var m = sharedMesh; local = m != null ? m.bounds : default; return m != null; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        Vector3 WorldCenter => transform.TransformPoint(center);
        float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        internal override bool Shape(out Bounds local) { local = new Bounds(center, Vector3.one * radius * 2f); return true; }
        internal override bool Cast(Ray ray, out Vector3 point, out Vector3 normal)
        {
            point = normal = default;
            Vector3 c = WorldCenter, oc = ray.origin - c; float r = WorldRadius;
            float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
            if (cc < 0 || disc < 0) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0) return false;
            point = ray.GetPoint(t); normal = (point - c).normalized;
            return true;
        }
        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c = WorldCenter, d = p - c; float r = WorldRadius;
            return d.magnitude <= r ? p : c + d.normalized * r;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static IEnumerable<Collider> Live(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }
        /// <summary>Every hit along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live(layerMask)) if (c.Raycast(ray, out var h, maxDistance)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Live(layerMask).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
    }

    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];
        static LayerMask() { s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI"; }
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
        /// <summary>The built-in layers, then the project's own layers (such as "Helix"), which take the free user
        /// layers from 8 up on first use: the stand-in for the project's layer settings.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = Array.IndexOf(s_Names, layerName);
            if (i >= 0) return i;
            for (i = 8; i < 32; i++) if (s_Names[i] == null) { s_Names[i] = layerName; return i; }
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }
}
