// Stand-in for UnityEngine.WheelCollider, WheelHit, WheelFrictionCurve and JointSpring (Unity engine): holds its values;
// each fixed step it casts a ray down its body's up, suspension distance plus radius long, for the ground. A grounded
// wheel holds its body up at the wheel as a spring (suspensionSpring: its share of the body's weight at targetPosition,
// spring and damper about it); at the wheel, level with the body's centre of mass, it pushes along the steered forward
// by motorTorque / radius, brakes by brakeTorque / radius against the motion there and grips against the sideways motion
// there, each force no more than the friction curve's extremum times stiffness times the load. rpm comes from the body's
// motion.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    [Serializable]
    public struct WheelFrictionCurve
    {
        public float extremumSlip;
        public float extremumValue;
        public float asymptoteSlip;
        public float asymptoteValue;
        public float stiffness;
    }

    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public Vector3 forwardDir;
        public Vector3 sidewaysDir;
        public float force;
        public float forwardSlip;
        public float sidewaysSlip;
    }

    public class WheelCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
        public float forceAppPointDistance;
        public float mass = 20f;
        public float wheelDampingRate = 0.25f;
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };
        [NonSerialized] public float motorTorque;
        [NonSerialized] public float brakeTorque;
        [NonSerialized] public float steerAngle;

        [NonSerialized] private bool m_Grounded;
        [NonSerialized] private RaycastHit m_Hit;
        [NonSerialized] private float m_Spin;

        public bool isGrounded => m_Grounded;

        public float rpm
        {
            get
            {
                Rigidbody body = attachedRigidbody;
                if (body == null || radius <= 0f) return 0f;
                var p = new ShapePose(transform);
                float v = Vector3.Dot(body.GetPointVelocity(p.ToWorld(center)), Forward(p));
                return v / (2f * Mathf.PI * radius) * 60f;
            }
        }

        public float sprungMass
        {
            get
            {
                Rigidbody body = attachedRigidbody;
                if (body == null) return 0f;
                int n = 0;
                foreach (WheelCollider w in body.GetComponentsInChildren<WheelCollider>())
                    if (w.attachedRigidbody == body) n++;
                return body.mass / Math.Max(1, n);
            }
        }

        private Vector3 Forward(ShapePose p) => Quaternion.AngleAxis(steerAngle, p.rot * Vector3.up) * (p.rot * Vector3.forward);

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default;
            if (!m_Grounded) return false;
            var p = new ShapePose(transform);
            Vector3 fwd = Forward(p);
            hit = new WheelHit
            {
                collider = m_Hit.collider, point = m_Hit.point, normal = m_Hit.normal,
                forwardDir = fwd, sidewaysDir = Vector3.Cross(m_Hit.normal, fwd).normalized,
                force = m_Load
            };
            return true;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            var p = new ShapePose(transform);
            float ext = m_Grounded ? Mathf.Clamp(m_Hit.distance - radius, 0f, suspensionDistance) : suspensionDistance;
            pos = p.ToWorld(center) - (p.rot * Vector3.up) * ext;
            quat = p.rot * Quaternion.Euler(m_Spin, steerAngle, 0f);
        }

        internal override Bounds WorldBounds(ShapePose p) => new Bounds(p.ToWorld(center), Vector3.one * (2f * Math.Abs(radius)));
        internal override bool RayTest(ShapePose p, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
            => PhysicsMath.RaySphere(p.ToWorld(center), Math.Abs(radius), origin, dir, maxDistance, out distance, out normal);

        [NonSerialized] private float m_Load, m_LastBrake;
        [NonSerialized] private Vector3 m_At, m_Grip;

        // The ground and the spring; Physics.EngineFixedStep does this for every wheel, then Grip for every wheel, then
        // ApplyGrip: the tyres' forces come from the body's motion after all the springs and gravity.
        internal void Drive(float dt)
        {
            Rigidbody body = attachedRigidbody;
            var p = new ShapePose(transform);
            Vector3 c = p.ToWorld(center), up = p.rot * Vector3.up;
            m_Grounded = Physics.Nearest(c, -up, out m_Hit, suspensionDistance + radius, Physics.AllLayers, QueryTriggerInteraction.Ignore,
                col => !(col is WheelCollider) && (body == null || !Physics.Related(col, body)));
            m_Load = 0f;
            m_Grip = Vector3.zero;
            // a sleeping body sleeps on until the wheel drives, or brakes less than it did
            if (body != null && body.IsSleeping() && (motorTorque != 0f || brakeTorque < m_LastBrake)) body.WakeUp();
            m_LastBrake = brakeTorque;
            if (m_Grounded && body != null && !body.isKinematic && !body.IsSleeping() && radius > 0f)
            {
                // the spring's rate: the wheel's speed toward the ground, along the suspension
                float ext = Mathf.Clamp(m_Hit.distance - radius, 0f, suspensionDistance);
                float rate = Vector3.Dot(body.GetPointVelocity(c), m_Hit.normal) / Math.Max(0.1f, Vector3.Dot(up, m_Hit.normal));
                float load = sprungMass * Physics.gravity.magnitude + suspensionSpring.spring * (suspensionDistance * suspensionSpring.targetPosition - ext)
                    - suspensionSpring.damper * rate;
                m_Load = Math.Max(0f, load);
                body.AddWheelForce(up * m_Load, c);
                m_At = c - up * Vector3.Dot(c - body.worldCenterOfMass, up); // level with the centre of mass: the tyres tip nothing over
            }
            m_Spin = (m_Spin + rpm * 6f * dt) % 360f;
        }

        // The tyre: it pushes by the motor, brakes the motion along the wheel and grips against the motion across it,
        // the body's mass shared among its loaded wheels (the braking ones for the brake); each within its friction.
        internal void Grip(float dt)
        {
            Rigidbody body = attachedRigidbody;
            if (m_Load <= 0f || body == null) return;
            int loaded = 0, braking = 0;
            foreach (WheelCollider w in body.GetComponentsInChildren<WheelCollider>())
                if (w.IsLive && w.m_Load > 0f && w.attachedRigidbody == body) { loaded++; if (w.brakeTorque > 0f) braking++; }
            Vector3 n = m_Hit.normal;
            Vector3 fwd = Vector3.ProjectOnPlane(Forward(new ShapePose(transform)), n).normalized, side = Vector3.Cross(n, fwd).normalized;
            Vector3 v = body.PredictedPointVelocity(m_At, dt);
            float vf = Vector3.Dot(v, fwd), m = body.mass;
            float fx = motorTorque / radius - Math.Sign(vf) * Math.Min(Math.Max(brakeTorque, 0f) / radius, Math.Abs(vf) * m / Math.Max(1, braking) / dt);
            float fy = -Vector3.Dot(v, side) * m / loaded / dt;
            float gripX = forwardFriction.extremumValue * forwardFriction.stiffness * m_Load;
            float gripY = sidewaysFriction.extremumValue * sidewaysFriction.stiffness * m_Load;
            m_Grip = fwd * Mathf.Clamp(fx, -gripX, gripX) + side * Mathf.Clamp(fy, -gripY, gripY);
        }

        internal void ApplyGrip()
        {
            if (m_Grip != Vector3.zero) attachedRigidbody.AddWheelForce(m_Grip, m_At);
        }
    }
}
