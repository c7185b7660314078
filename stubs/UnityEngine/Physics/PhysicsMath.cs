// Stand-in helper for the Unity physics module: the geometry the colliders and queries share (boxes, spheres, rays).
using System;

namespace UnityEngine
{
    internal struct ShapePose
    {
        public Vector3 pos, scale;
        public Quaternion rot, inv;
        public ShapePose(Transform t) { pos = t.position; rot = t.rotation; scale = t.lossyScale; inv = Quaternion.Inverse(rot); }
        public Vector3 ToWorld(Vector3 local) => pos + rot * PhysicsMath.Scale(scale, local);
        public Vector3 ToLocal(Vector3 world) => PhysicsMath.Div(inv * (world - pos), scale);
        public Vector3 DirToLocal(Vector3 world) => PhysicsMath.Div(inv * world, scale);
        public Vector3 NormalToWorld(Vector3 localNormal) => (rot * PhysicsMath.Div(localNormal, scale)).normalized;
        public bool Degenerate => Math.Abs(scale.x) < 1e-9f || Math.Abs(scale.y) < 1e-9f || Math.Abs(scale.z) < 1e-9f;
        public float MaxScale => Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
    }

    internal static class PhysicsMath
    {
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        public static Vector3 Abs(Vector3 a) => new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
        public static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        public static Vector3 Axis(int i, float s) => i == 0 ? new Vector3(s, 0f, 0f) : i == 1 ? new Vector3(0f, s, 0f) : new Vector3(0f, 0f, s);
        public static Bounds MinMax(Vector3 min, Vector3 max) => new Bounds((min + max) * 0.5f, max - min);

        // World AABB of a box given in the local space of a pose.
        public static Bounds BoxBounds(ShapePose p, Vector3 center, Vector3 size)
        {
            Vector3 c = p.ToWorld(center);
            Vector3 e = Abs(Scale(p.scale, size)) * 0.5f;
            Vector3 ax = p.rot * Vector3.right, ay = p.rot * Vector3.up, az = p.rot * Vector3.forward;
            Vector3 w = new Vector3(
                Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
                Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
                Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
            return new Bounds(c, w * 2f);
        }

        // Slab test of the ray o + t*d against the box [min,max]; t is returned as the entering distance.
        public static bool RaySlab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter, out float tExit, out int axis, out float sign)
        {
            tEnter = float.NegativeInfinity; tExit = float.PositiveInfinity; axis = 0; sign = -1f;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = Get(min, i), hi = Get(max, i);
                if (Math.Abs(di) < 1e-12f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                float s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tEnter) { tEnter = t1; axis = i; sign = s; }
                if (t2 < tExit) tExit = t2;
                if (tEnter > tExit) return false;
            }
            return true;
        }

        // Ray against a box in the local space of a pose. A ray that starts inside does not hit (as in Unity).
        public static bool RayBox(ShapePose p, Vector3 center, Vector3 size, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            if (p.Degenerate) return false;
            Vector3 half = Abs(size) * 0.5f;
            if (!RaySlab(p.ToLocal(origin), p.DirToLocal(dir), center - half, center + half, out float t0, out float t1, out int axis, out float sign)) return false;
            if (t0 < 0f || t0 > maxDistance) return false;
            distance = t0;
            normal = p.NormalToWorld(Axis(axis, sign));
            return true;
        }

        public static bool RaySphere(Vector3 c, float r, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 m = origin - c;
            float cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0f) return false;
            float b = Vector3.Dot(m, dir);
            if (b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f || t > maxDistance) return false;
            distance = t;
            normal = (origin + dir * t - c).normalized;
            return true;
        }

        public static Vector3 ClosestOnBox(Bounds b, Vector3 p) => Max(b.min, Min(b.max, p));

        public static float SqrDistance(Bounds b, Vector3 p) => (ClosestOnBox(b, p) - p).sqrMagnitude;

        public static bool Intersects(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float l = Vector3.Dot(ab, ab);
            float t = l > 0f ? Math.Max(0f, Math.Min(1f, Vector3.Dot(p - a, ab) / l)) : 0f;
            return a + ab * t;
        }

        // Smallest distance between the segment ab and a box (convex, so a ternary search over the segment works).
        public static float SegmentBoxDistance(Vector3 a, Vector3 b, Bounds box)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (SqrDistance(box, a + (b - a) * m1) <= SqrDistance(box, a + (b - a) * m2)) hi = m2; else lo = m1;
            }
            return (float)Math.Sqrt(SqrDistance(box, a + (b - a) * ((lo + hi) * 0.5f)));
        }

        // Closest point of the triangle abc to p (Ericson, Real-Time Collision Detection 5.1.5).
        public static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 ab = b - a, ac = c - a, ap = p - a;
            float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
            if (d1 <= 0f && d2 <= 0f) return a;
            Vector3 bp = p - b;
            float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
            if (d3 >= 0f && d4 <= d3) return b;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
            Vector3 cp = p - c;
            float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
            if (d6 >= 0f && d5 <= d6) return c;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
            float den = 1f / (va + vb + vc);
            return a + ab * (vb * den) + ac * (vc * den);
        }

        // Whether the triangle abc (in the box's frame) meets the box of half extents h at the origin (separating axes).
        public static bool TriangleBox(Vector3 a, Vector3 b, Vector3 c, Vector3 h)
        {
            bool Apart(Vector3 ax)
            {
                float p0 = Vector3.Dot(a, ax), p1 = Vector3.Dot(b, ax), p2 = Vector3.Dot(c, ax);
                float r = h.x * Math.Abs(ax.x) + h.y * Math.Abs(ax.y) + h.z * Math.Abs(ax.z);
                return Math.Min(p0, Math.Min(p1, p2)) > r || Math.Max(p0, Math.Max(p1, p2)) < -r;
            }
            for (int i = 0; i < 3; i++) if (Apart(Axis(i, 1f))) return false;
            Vector3 e0 = b - a, e1 = c - b, e2 = a - c;
            if (Apart(Vector3.Cross(e0, e1))) return false;
            foreach (Vector3 e in new[] { e0, e1, e2 })
                for (int i = 0; i < 3; i++) if (Apart(Vector3.Cross(Axis(i, 1f), e))) return false;
            return true;
        }

        // Smallest distance between the segment pq and the triangle abc (convex, so a ternary search over the segment works).
        public static float SegmentTriangleDistance(Vector3 p, Vector3 q, Vector3 a, Vector3 b, Vector3 c)
        {
            float D(float t) { Vector3 x = p + (q - p) * t; return (ClosestOnTriangle(x, a, b, c) - x).sqrMagnitude; }
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 30; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (D(m1) <= D(m2)) hi = m2; else lo = m1;
            }
            return (float)Math.Sqrt(D((lo + hi) * 0.5f));
        }
    }
}
