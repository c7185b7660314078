// Stand-in for UnityEngine.BoxCollider (Unity engine): a box (center, size) in the local space of its transform.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds(ShapePose p) => PhysicsMath.BoxBounds(p, center, size);
        internal override bool RayTest(ShapePose p, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
            => PhysicsMath.RayBox(p, center, size, origin, dir, maxDistance, out distance, out normal);
        internal override Vector3 ClosestPointImpl(ShapePose p, Vector3 position) => ClosestOnLocalBox(p, center, size, position);
    }
}
