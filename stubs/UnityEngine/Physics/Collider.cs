// Stand-in for UnityEngine.Collider (Unity engine): holds its values; its shape in world space answers the queries
// (overlaps test its bounds unless the shape knows better: a sphere its sphere, a MeshCollider its triangles).
namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;
        private PhysicMaterial m_Material;
        private bool m_MaterialIsInstance;

        public bool isTrigger;
        public float contactOffset = 0.01f;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public PhysicMaterial sharedMaterial { get => m_Material; set { m_Material = value; m_MaterialIsInstance = false; } }
        public PhysicMaterial material
        {
            get
            {
                if (!m_MaterialIsInstance)
                {
                    m_Material = m_Material != null ? m_Material.CloneInstance() : new PhysicMaterial("Default (Instance)");
                    m_MaterialIsInstance = true;
                }
                return m_Material;
            }
            set => sharedMaterial = value;
        }

        [System.NonSerialized] internal int m_LiveStep = -1; // the last physics step it was live in
        internal bool IsLive => m_Enabled && gameObject != null && gameObject.activeInHierarchy;

        public Bounds bounds => WorldBounds(new ShapePose(transform));

        public Vector3 ClosestPointOnBounds(Vector3 position) => PhysicsMath.ClosestOnBox(bounds, position);

        public Vector3 ClosestPoint(Vector3 position) => ClosestPointImpl(new ShapePose(transform), position);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = ray.direction;
            if (dir.sqrMagnitude < 1e-20f || !IsLive) return false;
            dir = dir.normalized;
            if (!RayTest(new ShapePose(transform), ray.origin, dir, maxDistance, out float d, out Vector3 n)) return false;
            hitInfo = new RaycastHit(this, ray.origin + dir * d, n, d);
            return true;
        }

        // A ray's quick test before the shape's: how far its bounds reach from its transform's position (the same however it
        // turns or moves), measured once a frame, against the ray's nearest point to that position.
        [System.NonSerialized] private float m_Reach;
        [System.NonSerialized] private int m_ReachFrame = -1;
        internal bool FarFrom(Vector3 origin, Vector3 dir, float maxDistance)
        {
            Vector3 at = transform.position;
            if (m_ReachFrame != Time.frameCount)
            {
                Bounds b = bounds;
                m_Reach = (b.center - at).magnitude + b.extents.magnitude + 0.01f;
                m_ReachFrame = Time.frameCount;
            }
            float t = System.Math.Max(0f, System.Math.Min(Vector3.Dot(at - origin, dir), maxDistance));
            return (origin + dir * t - at).sqrMagnitude > m_Reach * m_Reach;
        }

        // Shape interface the queries use; a plain Collider has no shape.
        internal virtual Bounds WorldBounds(ShapePose p) => new Bounds(p.pos, Vector3.zero);
        internal virtual bool RayTest(ShapePose p, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            return false;
        }
        internal virtual Vector3 ClosestPointImpl(ShapePose p, Vector3 position) => PhysicsMath.ClosestOnBox(WorldBounds(p), position);
        internal virtual bool OverlapsSphere(Vector3 center, float radius) => PhysicsMath.SqrDistance(bounds, center) <= radius * radius;
        // A box (center, half extents, rotation) whose world bounds are aabb.
        internal virtual bool OverlapsBox(Vector3 center, Vector3 half, Quaternion rot, Bounds aabb) => PhysicsMath.Intersects(aabb, bounds);
        internal virtual bool OverlapsCapsule(Vector3 p0, Vector3 p1, float radius) => PhysicsMath.SegmentBoxDistance(p0, p1, bounds) <= radius;

        // Closest point of a box given in local space (the point itself when it is inside).
        internal static Vector3 ClosestOnLocalBox(ShapePose p, Vector3 center, Vector3 size, Vector3 position)
        {
            if (p.Degenerate) return p.ToWorld(center);
            Vector3 half = PhysicsMath.Abs(size) * 0.5f;
            Vector3 l = p.ToLocal(position);
            l = PhysicsMath.Max(center - half, PhysicsMath.Min(center + half, l));
            return p.ToWorld(l);
        }
    }
}
