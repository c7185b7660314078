// Stand-in for UnityEngine.CapsuleCollider (Unity engine): a capsule (center, radius, height, direction); rays test its box.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal Vector3 LocalSize()
        {
            float d = 2f * System.Math.Abs(radius), h = System.Math.Max(System.Math.Abs(height), d);
            return direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d);
        }

        internal override Bounds WorldBounds(ShapePose p) => PhysicsMath.BoxBounds(p, center, LocalSize());
        /// <summary>
        /// Rays test the capsule's bounding box, so they can hit near the rounded ends, where Unity
        /// tests the true capsule and reports a miss.
        /// </summary>
        internal override bool RayTest(ShapePose p, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
            => PhysicsMath.RayBox(p, center, LocalSize(), origin, dir, maxDistance, out distance, out normal);
        internal override Vector3 ClosestPointImpl(ShapePose p, Vector3 position)
        {
            int ax = direction < 0 || direction > 2 ? 1 : direction;
            float s0 = System.Math.Abs(PhysicsMath.Get(p.scale, ax));
            float s1 = System.Math.Max(System.Math.Abs(PhysicsMath.Get(p.scale, (ax + 1) % 3)), System.Math.Abs(PhysicsMath.Get(p.scale, (ax + 2) % 3)));
            float r = System.Math.Abs(radius) * s1;
            float half = System.Math.Max(0f, System.Math.Abs(height) * s0 * 0.5f - r);
            Vector3 c = p.ToWorld(center), axis = p.rot * PhysicsMath.Axis(ax, 1f);
            Vector3 q = PhysicsMath.ClosestOnSegment(c - axis * half, c + axis * half, position);
            Vector3 d = position - q;
            return d.sqrMagnitude <= r * r ? position : q + d.normalized * r;
        }
    }
}
