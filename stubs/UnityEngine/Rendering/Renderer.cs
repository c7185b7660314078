// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer (Unity engine): hold their materials and
// settings and report world bounds from the mesh; draw nothing. Renderer.material(s) hand out instance copies as Unity does.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] List<Material> m_Instances;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always true in this stub, unlike Unity, where it is true only while some camera renders
        /// the object.
        /// </summary>
        public bool isVisible => true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

        bool Owned(Material m) => m_Instances != null && m_Instances.Contains(m);

        Material Instance(int i)
        {
            Material m = m_Materials[i];
            if (m == null || Owned(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            (m_Instances ??= new List<Material>()).Add(copy);
            m_Materials[i] = copy;
            return copy;
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material material
        {
            get => m_Materials.Length > 0 ? Instance(0) : null;
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }

        internal virtual Mesh BoundsMesh => null;

        public Bounds bounds
        {
            get
            {
                Transform tr = transform;
                Mesh mesh = BoundsMesh;
                if (mesh == null) return new Bounds(tr.position, Vector3.zero);
                Bounds b = mesh.bounds;
                Vector3 c = b.center, e = b.size * 0.5f;
                Vector3 mn = default, mx = default;
                for (int i = 0; i < 8; i++)
                {
                    var p = tr.TransformPoint(new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z)));
                    if (i == 0) { mn = mx = p; continue; }
                    mn = new Vector3(Math.Min(mn.x, p.x), Math.Min(mn.y, p.y), Math.Min(mn.z, p.z));
                    mx = new Vector3(Math.Max(mx.x, p.x), Math.Max(mx.y, p.y), Math.Max(mx.z, p.z));
                }
                return new Bounds((mn + mx) * 0.5f, mx - mn);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Mesh BoundsMesh
        {
            get { var f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        internal override Mesh BoundsMesh => sharedMesh;
    }
}
