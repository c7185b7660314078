// Stand-in for UnityEngine.Physics (Unity engine): no simulation; queries test the live colliders' shapes (rays) and
// world bounds (overlaps); EngineFixedStep moves the rigidbodies by their velocities and drives the wheel colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static SimulationMode simulationMode = SimulationMode.FixedUpdate;
        public static bool queriesHitTriggers = true;
        public static bool autoSyncTransforms;

        private static readonly HashSet<(Collider, Collider)> s_Ignored = new HashSet<(Collider, Collider)>();

        // ---- frame loop hook ----
        public static void EngineFixedStep(float dt)
        {
            if (simulationMode != SimulationMode.FixedUpdate || dt <= 0f) return;
            foreach (WheelCollider w in Object.FindObjectsOfType<WheelCollider>())
                if (w != null && w.IsLive) w.Drive(dt);
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb != null) rb.Step(dt);
            Joint.FollowAll();
        }

        // ---- collision pairs ----
        private static (Collider, Collider) Pair(Collider a, Collider b) => a.GetInstanceID() <= b.GetInstanceID() ? (a, b) : (b, a);
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) s_Ignored.Add(Pair(collider1, collider2)); else s_Ignored.Remove(Pair(collider1, collider2));
        }
        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
            => collider1 != null && collider2 != null && s_Ignored.Contains(Pair(collider1, collider2));

        // ---- shared query machinery ----
        internal static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction qti)
        {
            if (c == null || !c.IsLive) return false;
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger)
            {
                bool hitTriggers = qti == QueryTriggerInteraction.Collide || (qti == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
                if (!hitTriggers) return false;
            }
            return true;
        }

        internal static List<RaycastHit> RayHits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction qti, Func<Collider, bool> filter = null)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-20f || maxDistance < 0f || float.IsNaN(maxDistance)) return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Accepts(c, layerMask, qti)) continue;
                if (c.RayTest(new ShapePose(c.transform), origin, dir, maxDistance, out float d, out Vector3 n) && (filter == null || filter(c)))
                    hits.Add(new RaycastHit(c, origin + dir * d, n, d));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        internal static bool Nearest(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction qti, Func<Collider, bool> filter = null)
        {
            List<RaycastHit> hits = RayHits(origin, direction, maxDistance, layerMask, qti, filter);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        private static Collider[] Overlap(Func<Collider, Bounds, bool> test, int layerMask, QueryTriggerInteraction qti)
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (Accepts(c, layerMask, qti) && test(c, c.bounds)) list.Add(c);
            return list.ToArray();
        }

        // ---- Raycast ----
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Nearest(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Nearest(origin, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Nearest(ray.origin, ray.direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Nearest(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            if (results == null) return 0;
            List<RaycastHit> hits = RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);

        // ---- Overlaps (world bounds) ----
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap((c, b) =>
            {
                if (c is SphereCollider s)
                {
                    var p = new ShapePose(s.transform);
                    float r = radius + s.WorldRadius(p);
                    return (s.WorldCenter(p) - position).sqrMagnitude <= r * r;
                }
                return PhysicsMath.SqrDistance(b, position) <= radius * radius;
            }, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var pose = new ShapePose { pos = Vector3.zero, rot = orientation, inv = Quaternion.Inverse(orientation), scale = Vector3.one };
            Bounds q = PhysicsMath.BoxBounds(pose, Quaternion.Inverse(orientation) * center, halfExtents * 2f);
            return Overlap((c, b) => PhysicsMath.Intersects(q, b), layerMask, queryTriggerInteraction);
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
            => OverlapBox(center, halfExtents, Quaternion.identity);

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap((c, b) => PhysicsMath.SegmentBoxDistance(point0, point1, b) <= radius, layerMask, queryTriggerInteraction);
    }
}
