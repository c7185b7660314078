// Stand-in for UnityEngine.Physics (Unity engine): plain. Queries test the live colliders' shapes (rays; overlaps by the
// colliders' bounds, a sphere's sphere, a MeshCollider's triangles). EngineFixedStep drives the wheel colliders, moves the
// rigidbodies (gravity, resting on what is below them) and then sends the contact messages: OnCollisionEnter / Exit when
// a body's collider starts or stops touching another non-trigger collider, OnTriggerEnter / Stay / Exit while a collider
// overlaps a trigger (one of the two on a rigidbody), to both colliders' objects and their bodies' objects.
using System;
using System.Collections.Generic;
using System.Linq;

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
        private static Collider[] s_Step; // the live colliders, gathered once per step
        internal static Collider[] Colliders => s_Step ?? Object.FindObjectsOfType<Collider>();

        private static int s_StepNo;

        public static void EngineFixedStep(float dt)
        {
            if (simulationMode != SimulationMode.FixedUpdate || dt <= 0f) return;
            s_Step = Object.FindObjectsOfType<Collider>();
            s_StepNo++;
            var sends = new List<Action>();
            try
            {
                var wheels = new List<WheelCollider>();
                foreach (Collider c in s_Step)
                    if (c is WheelCollider w && w.IsLive) { w.Drive(dt); wheels.Add(w); }
                foreach (WheelCollider w in wheels) w.Grip(dt);
                foreach (WheelCollider w in wheels) w.ApplyGrip();
                foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                    if (rb != null) rb.Step(dt);
                Joint.FollowAll();
                var now = new Snapshot(s_Step);
                Contacts(now, sends);
                Triggers(now, sends);
            }
            finally { s_Step = null; }
            foreach (Action a in sends) a();
        }

        // The colliders where the step left them: live, solid or trigger, their bounds and bodies.
        private sealed class Snapshot
        {
            public readonly Collider[] c;
            public readonly Bounds[] b;
            public readonly Rigidbody[] rb;
            public readonly bool[] live;
            public Snapshot(Collider[] cols)
            {
                c = cols; b = new Bounds[cols.Length]; rb = new Rigidbody[cols.Length]; live = new bool[cols.Length];
                for (int i = 0; i < cols.Length; i++)
                {
                    live[i] = cols[i] != null && cols[i].IsLive && !(cols[i] is WheelCollider);
                    if (!live[i]) continue;
                    b[i] = cols[i].bounds;
                    rb[i] = cols[i].attachedRigidbody;
                    // a collider not live the step before (switched on, or new) wakes its body, which then rises out of what it is in
                    if (cols[i].m_LiveStep != s_StepNo - 1) rb[i]?.WakeUp();
                    cols[i].m_LiveStep = s_StepNo;
                }
                // the pairs whose boxes meet along x, each once (sweep and prune): only these can touch
                int[] order = Enumerable.Range(0, cols.Length).Where(i => live[i]).OrderBy(i => b[i].min.x).ToArray();
                for (int a = 0; a < order.Length; a++)
                    for (int k = a + 1; k < order.Length && b[order[k]].min.x <= b[order[a]].max.x + 0.05f; k++)
                        near.Add((order[a], order[k]));
            }
            public readonly List<(int, int)> near = new List<(int, int)>();
        }

        // ---- contacts ----
        private static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> s_InTrigger = new HashSet<(Collider, Collider)>();

        // Colliders that never touch the body: its own, those under it, and those of a body it is under.
        internal static bool Related(Collider c, Rigidbody body)
        {
            Rigidbody other = c.attachedRigidbody;
            return other == body || c.transform.IsChildOf(body.transform) || (other != null && body.transform.IsChildOf(other.transform));
        }

        private static void Contacts(Snapshot s, List<Action> sends)
        {
            var now = new HashSet<(Collider, Collider)>();
            foreach (var (x, y) in s.near) { Contact(s, x, y, now); Contact(s, y, x, now); }
            // Only enter and exit messages are queued. Unity also sends OnCollisionStay on every
            // step that a pair keeps touching, but this stub sends no stay message.
            foreach (var p in now)
                if (!s_Touching.Contains(p)) { var (a, b) = p; sends.Add(() => Touch("OnCollisionEnter", a, b, true)); }
            foreach (var p in s_Touching)
                if (!now.Contains(p) && p.Item1 != null && p.Item2 != null) { var (a, b) = p; sends.Add(() => Touch("OnCollisionExit", a, b, false)); }
            s_Touching = now;
        }

        private static void Contact(Snapshot s, int i, int j, HashSet<(Collider, Collider)> now)
        {
            Rigidbody rb = s.rb[i];
            if (s.c[i].isTrigger || rb == null || rb.isKinematic || !rb.detectCollisions || s.b[i].size == Vector3.zero) return;
            Collider own = s.c[i];
            Bounds b = s.b[i];
            b.Expand(2f * own.contactOffset);
            if (s.c[j].isTrigger || s.rb[j] == rb || !PhysicsMath.Intersects(b, s.b[j])) return;
            Collider c = s.c[j];
            // The body's own collider is tested only as its world bounds grown by twice
            // contactOffset, never as its real shape. A sphere therefore counts as touching at its
            // box corners, whereas Unity tests the actual shapes against each other.
            if (!Related(c, rb) && !GetIgnoreCollision(own, c) && c.OverlapsBox(b.center, b.extents, Quaternion.identity, b)) now.Add(Pair(own, c));
        }

        private static Vector3 Velocity(Collider c) { Rigidbody rb = c.attachedRigidbody; return rb != null ? rb.StepVelocity : Vector3.zero; }

        private static void Touch(string message, Collider a, Collider b, bool enter)
        {
            if (a == null || b == null) return;
            if (!enter) { a.attachedRigidbody?.WakeUp(); b.attachedRigidbody?.WakeUp(); } // what rested there may fall now
            Vector3 rel = enter ? Velocity(a) - Velocity(b) : Vector3.zero;
            Vector3 pa = a.bounds.center, pb = b.bounds.center;
            Vector3 onB = b.ClosestPoint(pa), onA = a.ClosestPoint(pb);
            Vector3 nA = (pa - onB).sqrMagnitude > 1e-12f ? (pa - onB).normalized : Vector3.up;
            // Each side gets a single contact point: the other collider's closest point to this
            // collider's bounds center. The impulse is zero. Unity gives the points of the contact
            // manifold and the impulse its solver applied.
            Send(a, message, new Collision(b, rel, Vector3.zero, new ContactPoint(onB, nA, a, b)));
            Send(b, message, new Collision(a, rel, Vector3.zero, new ContactPoint(onA, -nA, b, a)));
        }

        // A message to a collider's object and to its body's object.
        private static void Send(Collider c, string message, object arg)
        {
            if (c == null) return;
            GameObject g = c.gameObject;
            g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != g && c != null) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        private static void Triggers(Snapshot s, List<Action> sends)
        {
            var now = new HashSet<(Collider, Collider)>();
            foreach (var (x, y) in s.near) { Trigger(s, x, y, now); Trigger(s, y, x, now); }
            foreach (var p in now)
            {
                var (a, b) = p;
                string m = s_InTrigger.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
                sends.Add(() => { if (a != null && b != null) { Send(a, m, b); Send(b, m, a); } });
            }
            foreach (var p in s_InTrigger)
            {
                var (a, b) = p;
                if (!now.Contains(p) && a != null && b != null && a.IsLive && b.IsLive)
                    sends.Add(() => { if (a != null && b != null) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); } });
            }
            s_InTrigger = now;
        }

        private static void Trigger(Snapshot s, int i, int j, HashSet<(Collider, Collider)> now)
        {
            if (!s.c[i].isTrigger || (s.rb[i] == null && s.rb[j] == null) || s.rb[i] == s.rb[j] || !PhysicsMath.Intersects(s.b[i], s.b[j])) return;
            Collider t = s.c[i], c = s.c[j];
            Bounds tb = s.b[i];
            if (!GetIgnoreCollision(t, c) && c.OverlapsBox(tb.center, tb.extents, Quaternion.identity, tb)) now.Add(Pair(t, c));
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
            foreach (Collider c in Colliders)
            {
                if (!Accepts(c, layerMask, qti) || c.FarFrom(origin, dir, maxDistance)) continue;
                if (c.RayTest(new ShapePose(c.transform), origin, dir, maxDistance, out float d, out Vector3 n) && (filter == null || filter(c)))
                    hits.Add(new RaycastHit(c, origin + dir * d, n, d));
            }
            // Hits are sorted nearest first, and a short RaycastNonAlloc array keeps the nearest
            // ones. Unity's RaycastAll and RaycastNonAlloc return hits in no set order, so code
            // that relies on this order may work here and fail in Unity.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        internal static bool Nearest(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction qti, Func<Collider, bool> filter = null)
        {
            List<RaycastHit> hits = RayHits(origin, direction, maxDistance, layerMask, qti, filter);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        private static Collider[] Overlap(Func<Collider, bool> test, int layerMask, QueryTriggerInteraction qti)
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (Accepts(c, layerMask, qti) && test(c)) list.Add(c);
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

        // ---- Overlaps ----
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(c => c.OverlapsSphere(position, radius), layerMask, queryTriggerInteraction);

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var pose = new ShapePose { pos = Vector3.zero, rot = orientation, inv = Quaternion.Inverse(orientation), scale = Vector3.one };
            Bounds q = PhysicsMath.BoxBounds(pose, Quaternion.Inverse(orientation) * center, halfExtents * 2f);
            // The turned query box is passed along with its world bounds q. A shape using
            // Collider's default test only checks q against its own bounds, so it can report
            // colliders near the box's corners that Unity's exact box test would not.
            return Overlap(c => c.OverlapsBox(center, halfExtents, orientation, q), layerMask, queryTriggerInteraction);
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
            => OverlapBox(center, halfExtents, Quaternion.identity);

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(c => c.OverlapsCapsule(point0, point1, radius), layerMask, queryTriggerInteraction);
    }
}
