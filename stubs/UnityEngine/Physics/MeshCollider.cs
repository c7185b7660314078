// Stand-in for UnityEngine.MeshCollider (Unity engine): rays hit the front faces of its mesh's triangles (its box when
// convex); other queries use the mesh's bounds.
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
            => LocalBox(sharedMesh, out Vector3 c, out Vector3 s) ? ClosestOnLocalBox(p, c, s, position) : p.pos;

        internal override bool RayTest(ShapePose p, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            if (p.Degenerate || !LocalBox(sharedMesh, out Vector3 c, out Vector3 s)) return false;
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
