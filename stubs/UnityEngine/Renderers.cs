// Stand-in for the Unity engine: Mesh, MeshFilter and the renderers (Mesh, SkinnedMesh, Sprite, Line). Nothing draws;
// they keep their values. Meshes do the real bounds and normals math; .mesh and .material instantiate a per-owner
// copy on first use, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    /// <summary>Arrays come in and go out as copies, so a shallow copy of a mesh never shares edits. A bad array is
    /// refused with Unity's error message and the mesh keeps its old data.</summary>
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[][] m_SubMeshes = { new int[0] };
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        internal Object m_Owner;   // the MeshFilter whose .mesh made this instance

        public Bounds bounds { get; set; }
        public int vertexCount => m_Vertices.Length;
        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set
            {
                value ??= new Vector3[0];
                if (m_SubMeshes.Any(t => t.Any(i => i >= value.Length))) { Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array."); return; }
                m_Vertices = (Vector3[])value.Clone();
                if (m_Normals.Length > 0) Array.Resize(ref m_Normals, value.Length);   // the other channels follow the vertex count
                if (m_Uv.Length > 0) Array.Resize(ref m_Uv, value.Length);
                if (m_BoneWeights.Length > 0) Array.Resize(ref m_BoneWeights, value.Length);
            }
        }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = PerVertex(value, "normals", m_Normals); }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = PerVertex(value, "uv", m_Uv); }
        public BoneWeight[] boneWeights { get => (BoneWeight[])m_BoneWeights.Clone(); set => m_BoneWeights = PerVertex(value, "boneWeights", m_BoneWeights); }
        public Matrix4x4[] bindposes { get => (Matrix4x4[])m_Bindposes.Clone(); set => m_Bindposes = (Matrix4x4[])(value ?? new Matrix4x4[0]).Clone(); }
        T[] PerVertex<T>(T[] value, string what, T[] old)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length != m_Vertices.Length) { Debug.LogError($"Mesh.{what} is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array."); return old; }
            return (T[])value.Clone();
        }
        /// <summary>All submeshes' triangles; setting makes one submesh and, as in Unity, recalculates the bounds.</summary>
        public int[] triangles
        {
            get => m_SubMeshes.SelectMany(t => t).ToArray();
            set { if (TrianglesOk(value)) { m_SubMeshes = new[] { (int[])value.Clone() }; RecalculateBounds(); } }
        }
        public int subMeshCount
        {
            get => m_SubMeshes.Length;
            set { var s = new int[Math.Max(1, value)][]; for (int i = 0; i < s.Length; i++) s[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new int[0]; m_SubMeshes = s; }
        }
        public int[] GetTriangles(int submesh) => (int[])m_SubMeshes[submesh].Clone();
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Length) { Debug.LogError("Failed setting triangles. Submesh index is out of bounds."); return; }
            if (!TrianglesOk(triangles)) return;
            var s = (int[][])m_SubMeshes.Clone(); s[submesh] = (int[])triangles.Clone(); m_SubMeshes = s;
            RecalculateBounds();
        }
        bool TrianglesOk(int[] t)
        {
            if (t.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return false; }
            if (t.Any(i => i < 0 || i >= m_Vertices.Length)) { Debug.LogError($"Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: {t.Length}, VertexCount: {m_Vertices.Length}"); return false; }
            return true;
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            var b = new Bounds(); b.SetMinMax(min, max); bounds = b;
        }
        /// <summary>Each vertex gets the normalized sum of the (area-weighted) normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var t in m_SubMeshes)
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    var f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
                    n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        internal override Object ShallowCopy() { var m = (Mesh)base.ShallowCopy(); m.m_Owner = null; return m; }
        internal Mesh InstanceFor(Object owner)
        {
            var m = (Mesh)ShallowCopy(); m.ResetIdentity(); m.name = name + " Instance"; m.m_Owner = owner; return m;
        }
        /// <summary>The prefab format: {"name": ..., "vertices": [[x, y, z], ...], "triangles": [...]}.</summary>
        internal static Mesh FromJson(JsonElement e)
        {
            var m = new Mesh();
            if (e.ValueKind == JsonValueKind.String) { m.name = e.GetString(); return m; }
            if (e.TryGetProperty("name", out var n)) m.name = n.GetString();
            if (e.TryGetProperty("vertices", out var v)) m.vertices = v.EnumerateArray().Select(p => new Vector3(p[0].GetSingle(), p[1].GetSingle(), p[2].GetSingle())).ToArray();
            if (e.TryGetProperty("triangles", out var t)) m.triangles = t.EnumerateArray().Select(i => i.GetInt32()).ToArray();
            m.RecalculateBounds();
            return m;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>The first use gives this filter its own copy of the shared mesh (or a new empty mesh).</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh { m_Owner = this };
                else if (!ReferenceEquals(m_Mesh.m_Owner, this)) m_Mesh = m_Mesh.InstanceFor(this);
                return m_Mesh;
            }
            set => m_Mesh = value;
        }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];   // replaced, never edited in place: clones share it safely
        public bool enabled { get; set; } = true;
        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { var m = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1]; m[0] = value; m_Materials = m; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])(value ?? new Material[0]).Clone(); }
        /// <summary>The first material, copied for this renderer on first use.</summary>
        public Material material
        {
            get { if (m_Materials.Length == 0) return null; Own(0); return m_Materials[0]; }
            set => sharedMaterial = value;
        }
        /// <summary>All materials, each copied for this renderer on first use.</summary>
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }
        void Own(int i)
        {
            var m = m_Materials[i];
            if (m == null || ReferenceEquals(m.m_Owner, this)) return;
            var copy = new Material(m) { name = m.name + " (Instance)", m_Owner = this };
            var a = (Material[])m_Materials.Clone(); a[i] = copy; m_Materials = a;
        }
        /// <summary>World-space box around the local bounds.</summary>
        public Bounds bounds => WorldBounds();
        internal virtual Bounds WorldBounds() => (GetComponent<MeshFilter>()?.sharedMesh?.bounds ?? default).Transformed(transform.localToWorldMatrix);
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// The bones are only stored here and nothing deforms the mesh by them. Unity skins the
        /// mesh by these bones when it draws.
        /// </summary>
        public Transform[] bones { get; set; } = new Transform[0];
        internal override Bounds WorldBounds() => (sharedMesh != null ? sharedMesh.bounds : default).Transformed(transform.localToWorldMatrix);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// This stub always uses 100 pixels per unit and a centred pivot, whatever the sprite's own
        /// settings. Unity sizes and places the bounds by the sprite's pixelsPerUnit and pivot.
        /// </summary>
        internal override Bounds WorldBounds() => (sprite != null ? new Bounds(Vector3.zero, new Vector3(sprite.rect.width / 100f, sprite.rect.height / 100f, 0)) : default).Transformed(transform.localToWorldMatrix);
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { Vector3.zero, Vector3.forward };   // replaced on each write, so clones do not share edits
        float m_Start = 1f, m_End = 1f;
        public bool useWorldSpace { get; set; } = true;
        public float widthMultiplier { get; set; } = 1f;
        public float startWidth { get => m_Start * widthMultiplier; set => m_Start = widthMultiplier != 0 ? value / widthMultiplier : value; }
        public float endWidth { get => m_End * widthMultiplier; set => m_End = widthMultiplier != 0 ? value / widthMultiplier : value; }
        public int positionCount
        {
            get => m_Positions.Length;
            set { var p = new Vector3[Math.Max(0, value)]; Array.Copy(m_Positions, p, Math.Min(p.Length, m_Positions.Length)); m_Positions = p; }
        }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError($"LineRenderer.SetPosition index out of bounds!"); return; }
            var p = (Vector3[])m_Positions.Clone(); p[index] = position; m_Positions = p;
        }
        /// <summary>Sets the first positionCount points from the array, as Unity does.</summary>
        public void SetPositions(Vector3[] positions)
        {
            var p = (Vector3[])m_Positions.Clone(); Array.Copy(positions, p, Math.Min(p.Length, positions.Length)); m_Positions = p;
        }
        public Vector3 GetPosition(int index) => m_Positions[index];
        internal override Bounds WorldBounds()
        {
            if (m_Positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
            var pts = useWorldSpace ? m_Positions : m_Positions.Select(transform.TransformPoint).ToArray();
            var b = new Bounds(pts[0], Vector3.zero); foreach (var p in pts) b.Encapsulate(p); return b;
        }
    }
}
