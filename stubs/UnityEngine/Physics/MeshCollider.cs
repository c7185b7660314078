// Stand-in for UnityEngine.MeshCollider (Unity engine): rays hit the front faces of its mesh's triangles, overlaps and
// the closest point test the triangles (a convex one is its mesh's box).
using System;

namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;

        private static bool LocalBox(Mesh m, out Vector3 center, out Vector3 size)
        {
            center = size = Vector3.zero;
            if (m == null) return false;
            Bounds b = m.bounds;
            if (b.size == Vector3.zero)
            {
                Vector3[] v = m.vertices;
                if (v == null || v.Length == 0) return false;
                Vector3 mn = v[0], mx = v[0];
                for (int i = 1; i < v.Length; i++) { mn = PhysicsMath.Min(mn, v[i]); mx = PhysicsMath.Max(mx, v[i]); }
                b = PhysicsMath.MinMax(mn, mx);
            }
            center = b.center; size = b.size;
            return true;
        }

        internal override Bounds WorldBounds(ShapePose p)
            => LocalBox(sharedMesh, out Vector3 c, out Vector3 s) ? PhysicsMath.BoxBounds(p, c, s) : new Bounds(p.pos, Vector3.zero);

        internal override Vector3 ClosestPointImpl(ShapePose p, Vector3 position)
        {
            if (!LocalBox(sharedMesh, out Vector3 c, out Vector3 s)) return p.pos;
            // A convex collider here is just its mesh's local bounding box, whereas Unity builds a
            // convex hull of the mesh; points inside the box but outside the hull count as on the
            // collider here.
            if (convex || !Triangles(p, out Vector3[] w, out int[] tri)) return ClosestOnLocalBox(p, c, s, position);
            Vector3 best = position;
            float bestD = float.PositiveInfinity;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 q = PhysicsMath.ClosestOnTriangle(position, w[tri[i]], w[tri[i + 1]], w[tri[i + 2]]);
                float d = (q - position).sqrMagnitude;
                if (d < bestD) { bestD = d; best = q; }
            }
            return best;
        }

        // The mesh's vertices in world space, kept while the mesh and the pose stay the same.
        [NonSerialized] private Vector3[] m_World, m_WorldOf;
        [NonSerialized] private ShapePose m_WorldPose;
        private bool Triangles(ShapePose p, out Vector3[] world, out int[] tri)
        {
            world = null;
            tri = sharedMesh != null ? sharedMesh.triangleData : null;
            Vector3[] v = sharedMesh != null ? sharedMesh.vertexData : null;
            if (v == null || tri == null || tri.Length < 3) return false;
            if (m_WorldOf != v || m_WorldPose.pos != p.pos || m_WorldPose.rot != p.rot || m_WorldPose.scale != p.scale)
            {
                m_World = new Vector3[v.Length];
                for (int i = 0; i < v.Length; i++) m_World[i] = p.ToWorld(v[i]);
                m_WorldOf = v; m_WorldPose = p;
            }
            world = m_World;
            return true;
        }

        internal override bool OverlapsSphere(Vector3 center, float radius)
        {
            if (!base.OverlapsSphere(center, radius)) return false;
            // When convex, passing the bounds test alone counts as an overlap, so a convex mesh
            // overlaps by its world bounding box rather than by the hull Unity would test.
            if (convex || !Triangles(new ShapePose(transform), out Vector3[] w, out int[] tri)) return true;
            for (int i = 0; i + 2 < tri.Length; i += 3)
                if ((PhysicsMath.ClosestOnTriangle(center, w[tri[i]], w[tri[i + 1]], w[tri[i + 2]]) - center).sqrMagnitude <= radius * radius) return true;
            return false;
        }

        internal override bool OverlapsBox(Vector3 center, Vector3 half, Quaternion rot, Bounds aabb)
        {
            if (!base.OverlapsBox(center, half, rot, aabb)) return false;
            if (convex || !Triangles(new ShapePose(transform), out Vector3[] w, out int[] tri)) return true;
            Quaternion inv = Quaternion.Inverse(rot);
            Vector3 mn = aabb.min, mx = aabb.max;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = w[tri[i]], b = w[tri[i + 1]], c = w[tri[i + 2]];
                if (Math.Min(a.x, Math.Min(b.x, c.x)) > mx.x || Math.Max(a.x, Math.Max(b.x, c.x)) < mn.x ||
                    Math.Min(a.y, Math.Min(b.y, c.y)) > mx.y || Math.Max(a.y, Math.Max(b.y, c.y)) < mn.y ||
                    Math.Min(a.z, Math.Min(b.z, c.z)) > mx.z || Math.Max(a.z, Math.Max(b.z, c.z)) < mn.z) continue;
                if (PhysicsMath.TriangleBox(inv * (a - center), inv * (b - center), inv * (c - center), half)) return true;
            }
            return false;
        }

        internal override bool OverlapsCapsule(Vector3 p0, Vector3 p1, float radius)
        {
            if (!base.OverlapsCapsule(p0, p1, radius)) return false;
            if (convex || !Triangles(new ShapePose(transform), out Vector3[] w, out int[] tri)) return true;
            Vector3 mn = PhysicsMath.Min(p0, p1) - Vector3.one * radius, mx = PhysicsMath.Max(p0, p1) + Vector3.one * radius;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = w[tri[i]], b = w[tri[i + 1]], c = w[tri[i + 2]];
                if (!PhysicsMath.Intersects(PhysicsMath.MinMax(mn, mx), PhysicsMath.MinMax(PhysicsMath.Min(a, PhysicsMath.Min(b, c)), PhysicsMath.Max(a, PhysicsMath.Max(b, c))))) continue;
                if (PhysicsMath.SegmentTriangleDistance(p0, p1, a, b, c) <= radius) return true;
            }
            return false;
        }

        internal override bool RayTest(ShapePose p, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            if (p.Degenerate || !LocalBox(sharedMesh, out Vector3 c, out Vector3 s)) return false;
            // A convex mesh's ray hits that same local box, not a hull.
            if (convex) return PhysicsMath.RayBox(p, c, s, origin, dir, maxDistance, out distance, out normal);
            Vector3 lo = p.ToLocal(origin), ld = p.DirToLocal(dir), half = PhysicsMath.Abs(s) * 0.5f + Vector3.one * 1e-4f;
            if (!PhysicsMath.RaySlab(lo, ld, c - half, c + half, out float t0, out float t1, out _, out _)) return false;
            if (t1 < 0f || t0 > maxDistance) return false;
            Vector3[] v = sharedMesh.vertices;
            int[] tri = sharedMesh.triangles;
            if (v == null || tri == null) return false;
            float best = maxDistance;
            bool hit = false;
            Vector3 bestN = Vector3.zero;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                int ia = tri[i], ib = tri[i + 1], ic = tri[i + 2];
                if ((uint)ia >= (uint)v.Length || (uint)ib >= (uint)v.Length || (uint)ic >= (uint)v.Length) continue;
                Vector3 a = v[ia], e1 = v[ib] - a, e2 = v[ic] - a;
                Vector3 n = Vector3.Cross(e1, e2);
                if (Vector3.Dot(ld, n) >= 0f) continue;
                Vector3 pv = Vector3.Cross(ld, e2);
                float det = Vector3.Dot(e1, pv);
                if (Math.Abs(det) < 1e-20f) continue;
                float inv = 1f / det;
                Vector3 tv = lo - a;
                float u = Vector3.Dot(tv, pv) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 qv = Vector3.Cross(tv, e1);
                float w = Vector3.Dot(ld, qv) * inv;
                if (w < 0f || u + w > 1f) continue;
                float t = Vector3.Dot(e2, qv) * inv;
                if (t < 0f || t > best) continue;
                best = t; bestN = n; hit = true;
            }
            if (!hit) return false;
            distance = best;
            normal = p.NormalToWorld(bestN);
            return true;
        }
    }
}
