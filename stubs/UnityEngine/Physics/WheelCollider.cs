// Stand-in for UnityEngine.WheelCollider, WheelHit, WheelFrictionCurve and JointSpring (Unity engine): holds its values;
// each fixed step it casts a ray down for the ground and pushes its body along the wheel's forward by
// motorTorque / radius, less brakeTorque / radius against the motion; rpm comes from the body's motion.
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
                force = sprungMass * -Physics.gravity.y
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

        internal void Drive(float dt)
        {
            Rigidbody body = attachedRigidbody;
            var p = new ShapePose(transform);
            Vector3 c = p.ToWorld(center);
            m_Grounded = Physics.Nearest(c, -(p.rot * Vector3.up), out m_Hit, suspensionDistance + radius,
                Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore,
                col => col != this && !(col is WheelCollider) && (body == null || col.attachedRigidbody != body));
            if (body != null && !body.isKinematic && radius > 0f)
            {
                Vector3 fwd = Forward(p);
                if (motorTorque != 0f) body.AddForce(fwd * (motorTorque / radius));
                if (brakeTorque > 0f)
                {
                    float v = Vector3.Dot(body.PredictedVelocity(dt), fwd);
                    float f = Math.Min(brakeTorque / radius, Math.Abs(v) * body.mass / dt);
                    if (v != 0f && f > 0f) body.AddForce(fwd * (-Math.Sign(v) * f));
                }
            }
            m_Spin = (m_Spin + rpm * 6f * dt) % 360f;
        }
    }
}
