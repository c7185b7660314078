// Stand-in for UnityEngine.SphereCollider (Unity engine): a sphere (center, radius) scaled by the largest axis of its transform.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal Vector3 WorldCenter(ShapePose p) => p.ToWorld(center);
        internal float WorldRadius(ShapePose p) => System.Math.Abs(radius) * p.MaxScale;

        internal override Bounds WorldBounds(ShapePose p) => new Bounds(WorldCenter(p), Vector3.one * (2f * WorldRadius(p)));
        internal override bool RayTest(ShapePose p, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
            => PhysicsMath.RaySphere(WorldCenter(p), WorldRadius(p), origin, dir, maxDistance, out distance, out normal);
        internal override bool OverlapsSphere(Vector3 c, float r)
        {
            var p = new ShapePose(transform);
            float d = r + WorldRadius(p);
            return (WorldCenter(p) - c).sqrMagnitude <= d * d;
        }
        internal override Vector3 ClosestPointImpl(ShapePose p, Vector3 position)
        {
            Vector3 c = WorldCenter(p), d = position - c;
            float r = WorldRadius(p);
            return d.sqrMagnitude <= r * r ? position : c + d.normalized * r;
        }
    }
}
