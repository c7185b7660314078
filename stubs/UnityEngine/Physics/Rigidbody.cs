// Stand-in for UnityEngine.Rigidbody (Unity engine): holds its values; each fixed step it moves by its velocity, the
// forces the code added and gravity (useGravity), and stops on the first non-trigger collider below its own colliders: a
// ray down from the lowest point of each of them (under the centre of mass, or the edge it is tipped on) finds the
// ground, and that point is lifted out of it (up to a step of 0.35 m above the body's bottom; what is higher is a wall
// that holds nothing up and sends it back sideways) or set on it, its fall ending there and the body turning as pushed
// there (tipped on an edge, it turns down onto a face); friction (the two colliders' average dynamic friction) slows its
// sideways motion while it rests (a ball free to turn rolls on instead, and down the slope it rests on). Frozen axes are
// kept. No body pushes another; the wheel colliders hold a car up. A body still (under 1 mm/s) for half a second sleeps
// until something moves it or one of its colliders is switched on (Physics.EngineFixedStep).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        [NonSerialized] private Vector3 m_Velocity;
        [NonSerialized] private Vector3 m_AngularVelocity;
        private float m_Mass = 1f;
        private Vector3 m_CenterOfMass;
        private Vector3 m_InertiaTensor = Vector3.one;
        private bool m_InertiaTensorSet;
        [NonSerialized] private bool m_Sleeping;
        [NonSerialized] private int m_Still;
        [NonSerialized] private Vector3 m_PendingAccel, m_PendingDeltaV, m_PendingAngAccel, m_PendingDeltaW;

        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public RigidbodyInterpolation interpolation = RigidbodyInterpolation.None;
        public CollisionDetectionMode collisionDetectionMode = CollisionDetectionMode.Discrete;
        public RigidbodyConstraints constraints = RigidbodyConstraints.None;
        public float maxAngularVelocity = 7f;
        public float maxDepenetrationVelocity = 1e32f;
        public float sleepThreshold = 0.005f;
        public int solverIterations = 6;
        public int solverVelocityIterations = 1;
        public Quaternion inertiaTensorRotation = Quaternion.identity;

        public Vector3 velocity { get => m_Velocity; set { if (value != m_Velocity) WakeUp(); m_Velocity = value; } }
        public Vector3 angularVelocity { get => m_AngularVelocity; set { if (value != m_AngularVelocity) WakeUp(); m_AngularVelocity = value; } }
        public float mass { get => m_Mass; set => m_Mass = Math.Max(value, 1e-7f); }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        public Vector3 centerOfMass { get => m_CenterOfMass; set => m_CenterOfMass = value; }
        public void ResetCenterOfMass() { m_CenterOfMass = Vector3.zero; }
        public Vector3 worldCenterOfMass => transform.position + transform.rotation * PhysicsMath.Scale(transform.lossyScale, m_CenterOfMass);

        // Unity derives the tensor from the colliders unless it is set: here a solid box of the colliders' size, taken once.
        [NonSerialized] private Vector3 m_UnitTensor;
        public Vector3 inertiaTensor
        {
            get
            {
                if (m_InertiaTensorSet) return m_InertiaTensor;
                if (m_UnitTensor == Vector3.zero)
                {
                    bool any = false;
                    Vector3 mn = Vector3.zero, mx = Vector3.zero;
                    foreach (Collider c in GetComponentsInChildren<Collider>())
                    {
                        if (c.isTrigger || c.attachedRigidbody != this) continue;
                        Bounds b = c.bounds;
                        if (!any) { mn = b.min; mx = b.max; any = true; }
                        else { mn = PhysicsMath.Min(mn, b.min); mx = PhysicsMath.Max(mx, b.max); }
                    }
                    Vector3 s = any ? mx - mn : Vector3.one;
                    float x = Math.Max(s.x, 0.01f), y = Math.Max(s.y, 0.01f), z = Math.Max(s.z, 0.01f);
                    m_UnitTensor = new Vector3(y * y + z * z, x * x + z * z, x * x + y * y) / 12f;
                }
                return m_UnitTensor * mass;
            }
            set { m_InertiaTensor = value; m_InertiaTensorSet = true; }
        }
        public void ResetInertiaTensor() { m_InertiaTensorSet = false; m_UnitTensor = Vector3.zero; }

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public bool IsSleeping() => m_Sleeping;
        public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; ClearPending(); }
        public void WakeUp() { m_Sleeping = false; m_Still = 0; }

        public Vector3 GetPointVelocity(Vector3 worldPoint) => m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass);
        public Vector3 GetRelativePointVelocity(Vector3 relativePoint) => GetPointVelocity(transform.TransformPoint(relativePoint));

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_PendingAccel += force / mass; break;
                case ForceMode.Acceleration: m_PendingAccel += force; break;
                case ForceMode.Impulse: m_PendingDeltaV += force / mass; break;
                default: m_PendingDeltaV += force; break;
            }
            WakeUp();
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            bool massless = mode == ForceMode.Acceleration || mode == ForceMode.VelocityChange;
            Vector3 w = massless ? torque : ApplyInverseInertia(torque);
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) m_PendingAngAccel += w; else m_PendingDeltaW += w;
            WakeUp();
        }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        // A wheel collider's force: it moves the body as AddForceAtPosition does but lets a still body fall asleep.
        internal void AddWheelForce(Vector3 force, Vector3 position)
        {
            m_PendingAccel += force / mass;
            m_PendingAngAccel += ApplyInverseInertia(Vector3.Cross(position - worldCenterOfMass, force));
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            Vector3 center = worldCenterOfMass;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = center - from;
            float dist = (center - explosionPosition).magnitude;
            float scale = 1f;
            if (explosionRadius > 0f)
            {
                if (dist > explosionRadius) return;
                scale = 1f - dist / explosionRadius;
            }
            Vector3 dir = d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }

        // A push at a point of the body that moves the point by d along d (Shift) or changes its velocity by v along v
        // (Kick): the body moves, and turns if it may, as its mass and inertia share the push.
        internal void Shift(Vector3 at, Vector3 d, bool turns = true)
        {
            Vector3 com = worldCenterOfMass, turn = Push(at - com, d, turns, out Vector3 move);
            float angle = turn.magnitude;
            if (angle > 1e-9f)
            {
                Quaternion q = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, turn / angle);
                transform.rotation = q * transform.rotation;
                transform.position = com + q * (transform.position - com);
            }
            transform.position += move;
        }
        internal void Kick(Vector3 at, Vector3 v, bool turns = true)
        {
            m_AngularVelocity += Push(at - worldCenterOfMass, v, turns, out Vector3 move);
            m_Velocity += move;
        }
        private Vector3 Push(Vector3 r, Vector3 p, bool turns, out Vector3 move)
        {
            move = p;
            float len = p.magnitude;
            if (len < 1e-9f || !turns || (constraints & RigidbodyConstraints.FreezeRotation) != 0) return Vector3.zero;
            Vector3 n = p / len, w = ApplyInverseInertia(Vector3.Cross(r, n));
            float k = len / (1f / mass + Vector3.Dot(Vector3.Cross(w, r), n));
            move = n * (k / mass);
            return w * k;
        }

        private Vector3 ApplyInverseInertia(Vector3 worldTorque)
        {
            Quaternion frame = transform.rotation * inertiaTensorRotation;
            Vector3 l = Quaternion.Inverse(frame) * worldTorque;
            Vector3 I = inertiaTensor;
            l = new Vector3(I.x > 0f ? l.x / I.x : 0f, I.y > 0f ? l.y / I.y : 0f, I.z > 0f ? l.z / I.z : 0f);
            return frame * l;
        }

        private void ClearPending() { m_PendingAccel = m_PendingDeltaV = m_PendingAngAccel = m_PendingDeltaW = Vector3.zero; }

        // The velocity a point of the body will have after the next step's accumulated forces and gravity (the wheels' grip).
        internal Vector3 PredictedPointVelocity(Vector3 worldPoint, float dt)
            => m_Velocity + m_PendingDeltaV + m_PendingAccel * dt + (useGravity ? Physics.gravity * dt : Vector3.zero)
               + Vector3.Cross(m_AngularVelocity + m_PendingDeltaW + m_PendingAngAccel * dt, worldPoint - worldCenterOfMass);

        // The velocity of the last step before the ground stopped it: the contacts' relative velocity.
        internal Vector3 StepVelocity { get; private set; }

        internal void Step(float dt)
        {
            if (isKinematic) { ClearPending(); return; }
            m_Velocity += m_PendingDeltaV + m_PendingAccel * dt;
            m_AngularVelocity += m_PendingDeltaW + m_PendingAngAccel * dt;
            ClearPending();
            if (m_Sleeping) return;
            if (useGravity) m_Velocity += Physics.gravity * dt;
            m_Velocity *= Math.Max(0f, 1f - drag * dt);
            m_AngularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) m_Velocity.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) m_Velocity.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) m_Velocity.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) m_AngularVelocity.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) m_AngularVelocity.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) m_AngularVelocity.z = 0f;
            float w = m_AngularVelocity.magnitude;
            if (w > maxAngularVelocity && w > 0f) { m_AngularVelocity *= maxAngularVelocity / w; w = maxAngularVelocity; }
            StepVelocity = m_Velocity;

            Transform t = transform;
            Vector3 pos = t.position;
            Quaternion rot = t.rotation;
            Vector3 com = worldCenterOfMass;
            Vector3 newCom = com + m_Velocity * dt;
            bool still = m_Velocity.sqrMagnitude + w * w < 1e-6f; // under 1 mm/s it stays where it is
            if (!still && w * dt > 1e-9f)
            {
                Quaternion dq = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w);
                t.rotation = dq * rot;
                t.position = newCom + dq * (pos - com);
            }
            else if (!still)
            {
                t.position = pos + (newCom - com);
            }
            // what it ran into higher than a step is a wall: it goes back sideways to where it was, unless it was in it there
            // too (the wall came to it)
            float fell = Math.Max(0f, -m_Velocity.y * dt);
            if ((c & RigidbodyConstraints.FreezePositionY) == 0 && !Rest(dt, fell, true))
            {
                Vector3 back = pos - t.position;
                back.y = 0f;
                t.position += back;
                if (Rest(dt, fell, true)) m_Velocity.x = m_Velocity.z = 0f;
                else { t.position -= back; Rest(dt, fell, false); }
            }
            // a body that stays still for half a second sleeps until something moves it
            if (m_Velocity.sqrMagnitude + m_AngularVelocity.sqrMagnitude < 1e-6f) { if (++m_Still >= 25) Sleep(); }
            else m_Still = 0;
        }

        // what Rest finds under each of a body's colliders, kept between calls (bodies rest one at a time, every step)
        private static readonly List<(Collider, Vector3, bool, RaycastHit)> s_Under = new List<(Collider, Vector3, bool, RaycastHit)>();

        private bool Rest(float dt, float fell, bool wall)
        {
            Vector3 com = worldCenterOfMass, at = com;
            var under = s_Under;
            under.Clear();
            float bottom = float.PositiveInfinity;
            foreach (Collider own in GetComponentsInChildren<Collider>())
            {
                if (own.isTrigger || !own.IsLive || own is WheelCollider || own.attachedRigidbody != this) continue;
                Bounds b = own.bounds;
                if (b.size == Vector3.zero) continue;
                // where it touches the ground: under its centre of mass, or, tilted off that face, the edge or corner it tips on
                Vector3 low = own.ClosestPoint(com + Physics.gravity * 1000f), mid = own.ClosestPoint(new Vector3(com.x, b.min.y, com.z));
                bool face = mid.y - low.y <= 0.05f * new Vector2(mid.x - low.x, mid.z - low.z).magnitude; // within 3 degrees
                if (face) low = mid;
                bottom = Math.Min(bottom, low.y);
                Collider me = own;
                if (Physics.Nearest(new Vector3(low.x, b.center.y + fell, low.z), Vector3.down, out RaycastHit hit, fell + b.center.y - low.y + 0.01f, Physics.AllLayers,
                        QueryTriggerInteraction.Ignore, g => !(g is WheelCollider) && !Physics.Related(g, this) && !Physics.GetIgnoreCollision(me, g)))
                    under.Add((own, low, face, hit));
            }
            // what is higher than a step above the body's bottom is a wall, that holds it up only where nothing lower does
            float gap = float.PositiveInfinity;
            Collider mine = null, ground = null;
            Vector3 normal = Vector3.up;
            bool flat = false, onWall = true;
            foreach (var (own, low, face, hit) in under)
            {
                bool high = hit.point.y - bottom > fell + 0.35f;
                if (high && wall) return false;
                if (onWall && !high || onWall == high && low.y - hit.point.y < gap)
                { gap = low.y - hit.point.y; mine = own; ground = hit.collider; normal = hit.normal; at = low; flat = face; onWall = high; }
            }
            if (gap > 0.005f) return true;
            // the ground holds up that point: a body on an edge turns down onto a face
            Shift(at, Vector3.up * -gap);
            float fall = GetPointVelocity(at).y;
            if (fall < 0f) Kick(at, Vector3.up * -fall);
            if (flat) m_AngularVelocity = Vector3.Project(m_AngularVelocity, Vector3.up); // on its face it tips no further
            // friction while it rests: the sideways motion slows by mu * g, the turning dies out; a ball free to turn rolls,
            // down a slope as gravity along the ground pulls it (a solid ball: 5/7 g sin(angle))
            var side = new Vector3(m_Velocity.x, 0f, m_Velocity.z);
            if (mine is SphereCollider && (constraints & RigidbodyConstraints.FreezeRotation) == 0)
            {
                Vector3 pull = Vector3.ProjectOnPlane(Physics.gravity, normal) * (5f / 7f * dt);
                side += new Vector3(pull.x, 0f, pull.z);
                m_Velocity = new Vector3(side.x, m_Velocity.y, side.z);
                m_AngularVelocity = Vector3.Cross(Vector3.up, side) / Math.Max(mine.bounds.extents.y, 0.01f);
                return true;
            }
            float mu = (Friction(mine) + Friction(ground)) * 0.5f, slow = mu * Physics.gravity.magnitude * dt, v = side.magnitude;
            side = v <= slow ? Vector3.zero : side * ((v - slow) / v);
            m_Velocity = new Vector3(side.x, m_Velocity.y, side.z);
            m_AngularVelocity *= Math.Max(0f, 1f - 10f * dt);
            return true;
        }

        private static float Friction(Collider c) => c.sharedMaterial != null ? c.sharedMaterial.dynamicFriction : 0.6f;
    }
}
