// Stand-in for UnityEngine.PhysicMaterial (Unity engine): an asset holding friction and bounce values.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
        public float bounciness;
        public PhysicMaterialCombine frictionCombine = PhysicMaterialCombine.Average;
        public PhysicMaterialCombine bounceCombine = PhysicMaterialCombine.Average;

        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }

        internal PhysicMaterial CloneInstance()
        {
            return new PhysicMaterial(name + " (Instance)")
            {
                dynamicFriction = dynamicFriction, staticFriction = staticFriction, bounciness = bounciness,
                frictionCombine = frictionCombine, bounceCombine = bounceCombine
            };
        }
    }
}
