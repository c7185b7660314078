// Stand-in for UnityEngine.Mesh and UnityEngine.MeshFilter (Unity engine): a mesh holds its vertex arrays as data and
// computes bounds and normals for real; MeshFilter.mesh hands out an instance copy the first time, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        int[][] m_Sub = new int[0][];
        Vector3[] m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Vector2[] m_UV = new Vector2[0];
        Color[] m_Colors = new Color[0];
        Bounds m_Bounds;

        public Mesh() { name = ""; }

        internal Mesh Duplicate()
        {
            return new Mesh
            {
                name = name,
                m_Vertices = (Vector3[])m_Vertices.Clone(),
                m_Triangles = (int[])m_Triangles.Clone(),
                m_Sub = (int[][])m_Sub.Clone(),
                m_Normals = (Vector3[])m_Normals.Clone(),
                m_Tangents = (Vector4[])m_Tangents.Clone(),
                m_UV = (Vector2[])m_UV.Clone(),
                m_Colors = (Color[])m_Colors.Clone(),
                m_Bounds = m_Bounds,
                indexFormat = indexFormat
            };
        }

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        internal Vector3[] vertexData => m_Vertices;
        internal int[] triangleData => m_Triangles;

        public IndexFormat indexFormat { get; set; } = IndexFormat.UInt16;
        public int vertexCount => m_Vertices.Length;

        public Vector3[] vertices { get => Copy(m_Vertices); set => m_Vertices = Copy(value); }
        public int[] triangles
        {
            get => Copy(m_Triangles);
            set { var t = Copy(value); if (Valid(t)) { m_Sub = new[] { t }; subMeshCount = 1; RecalculateBounds(); } }
        }
        // Unity's triangles are all submeshes merged; setting them leaves one submesh.
        public int subMeshCount
        {
            get => m_Sub.Length;
            set { Array.Resize(ref m_Sub, value); for (int i = 0; i < value; i++) m_Sub[i] ??= new int[0]; m_Triangles = m_Sub.SelectMany(s => s).ToArray(); }
        }
        public int[] GetTriangles(int submesh) => Copy(m_Sub[submesh]);
        public void SetTriangles(List<int> triangles, int submesh)
        {
            if (!Valid(triangles)) return;
            m_Sub[submesh] = triangles.ToArray();
            subMeshCount = m_Sub.Length;
            RecalculateBounds();
        }
        bool Valid(IEnumerable<int> t)
        {
            foreach (int i in t)
                if (i < 0 || i >= m_Vertices.Length)
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                    return false;
                }
            return true;
        }
        public Vector3[] normals { get => Copy(m_Normals); set => m_Normals = Copy(value); }
        public Vector4[] tangents { get => Copy(m_Tangents); set => m_Tangents = Copy(value); }
        public Vector2[] uv { get => Copy(m_UV); set => m_UV = Copy(value); }
        public Color[] colors { get => Copy(m_Colors); set => m_Colors = Copy(value); }
        public Color32[] colors32
        {
            get { var r = new Color32[m_Colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_Colors[i]; return r; }
            set { var v = Copy(value); m_Colors = new Color[v.Length]; for (int i = 0; i < v.Length; i++) m_Colors[i] = v[i]; }
        }
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

        public void Clear() => Clear(true);
        /// <summary>
        /// keepVertexLayout is ignored in this stub, while Unity uses it to decide whether the
        /// vertex attribute layout survives the clear.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Triangles = new int[0]; m_Sub = new int[0][]; m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0]; m_UV = new Vector2[0]; m_Colors = new Color[0];
            m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 mn = m_Vertices[0], mx = m_Vertices[0];
            foreach (var v in m_Vertices)
            {
                mn = new Vector3(Math.Min(mn.x, v.x), Math.Min(mn.y, v.y), Math.Min(mn.z, v.z));
                mx = new Vector3(Math.Max(mx.x, v.x), Math.Max(mx.y, v.y), Math.Max(mx.z, v.z));
            }
            m_Bounds = new Bounds((mn + mx) * 0.5f, mx - mn);
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>
        /// Empty in this stub, so tangents keep whatever was last assigned; Unity computes them
        /// from the normals and UVs.
        /// </summary>
        public void RecalculateTangents() { }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        [NonSerialized] Mesh m_Owned;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) { m_Mesh = new Mesh(); m_Owned = m_Mesh; }
                else if (!ReferenceEquals(m_Mesh, m_Owned))
                {
                    var copy = m_Mesh.Duplicate();
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = m_Owned = copy;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Owned = value; }
        }
    }
}
