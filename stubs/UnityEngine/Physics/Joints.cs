// Stand-in for the Unity joints (Joint, FixedJoint, HingeJoint, CharacterJoint, ConfigurableJoint) and their value
// structs (Unity engine): they hold the values the code sets; a joint's body follows its connected body (Follow), turning
// about the anchor when its rotation is free.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct JointDrive
    {
        public float positionSpring;
        public float positionDamper;
        public float maximumForce;
    }

    [Serializable]
    public struct SoftJointLimit
    {
        public float limit;
        public float bounciness;
        public float contactDistance;
    }

    [Serializable]
    public struct SoftJointLimitSpring
    {
        public float spring;
        public float damper;
    }

    [Serializable]
    public struct JointLimits
    {
        public float min;
        public float max;
        public float bounciness;
        public float bounceMinVelocity;
        public float contactDistance;
    }

    [Serializable]
    public struct JointMotor
    {
        public float targetVelocity;
        public float force;
        public bool freeSpin;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor = Vector3.zero;
        public Vector3 connectedAnchor = Vector3.zero;
        public Vector3 axis = Vector3.right;
        public bool autoConfigureConnectedAnchor = true;
        public float breakForce = float.PositiveInfinity;
        public float breakTorque = float.PositiveInfinity;
        public bool enableCollision;
        public bool enablePreprocessing = true;
        public float massScale = 1f;
        public float connectedMassScale = 1f;
        [NonSerialized] bool m_Anchored;

        // After the bodies moved in a fixed step (Physics.EngineFixedStep): the joint's body follows its connected body, its
        // anchor put on the connected anchor along the locked axes, with that point's velocity there; a body free to turn
        // (not a FixedJoint's, nor a ConfigurableJoint's with its angular motions locked) turns about it as pushed there.
        // Plain: the connected body is not pulled back; linear limits and springs count as locked, angular ones as free.
        internal static void FollowAll()
        {
            foreach (Joint j in Object.FindObjectsOfType<Joint>()) j.Follow();
        }

        internal virtual bool Locked(int axis) => true;
        internal virtual bool Turns => true;

        void Follow()
        {
            Rigidbody body = GetComponent<Rigidbody>(), to = connectedBody;
            if (body == null || to == null || body.isKinematic) return;
            Vector3 at = transform.TransformPoint(anchor);
            if (autoConfigureConnectedAnchor && !m_Anchored) connectedAnchor = to.transform.InverseTransformPoint(at);
            m_Anchored = true;
            Vector3 target = to.transform.TransformPoint(connectedAnchor);
            Vector3 d = target - at, dv = to.GetPointVelocity(target) - body.GetPointVelocity(at);
            Vector3 x = transform.TransformDirection(axis).normalized;
            Vector3 y = Vector3.ProjectOnPlane(transform.TransformDirection(this is ConfigurableJoint c ? c.secondaryAxis : Vector3.up), x).normalized;
            Vector3[] axes = { x, y, Vector3.Cross(x, y) };
            for (int i = 0; i < 3; i++)
            {
                if (Locked(i)) continue;
                d -= Vector3.Project(d, axes[i]);
                dv -= Vector3.Project(dv, axes[i]);
            }
            // held at its anchor, the body moves there, and turns if it is free to, as its mass and inertia share the push
            body.Shift(at, d, Turns);
            body.Kick(target, dv, Turns);
            if (dv != Vector3.zero) body.WakeUp();
        }
    }

    public class FixedJoint : Joint { internal override bool Turns => false; }

    public class HingeJoint : Joint
    {
        public bool useLimits;
        public bool useMotor;
        public bool useSpring;
        public JointLimits limits;
        public JointMotor motor;
        public JointSpring spring;
    }

    public class CharacterJoint : Joint
    {
        public Vector3 swingAxis = Vector3.up;
        public SoftJointLimitSpring twistLimitSpring;
        public SoftJointLimit lowTwistLimit = new SoftJointLimit { limit = -20f };
        public SoftJointLimit highTwistLimit = new SoftJointLimit { limit = 70f };
        public SoftJointLimitSpring swingLimitSpring;
        public SoftJointLimit swing1Limit = new SoftJointLimit { limit = 40f };
        public SoftJointLimit swing2Limit = new SoftJointLimit { limit = 40f };
        public bool enableProjection;
        public float projectionDistance = 0.1f;
        public float projectionAngle = 180f;
    }

    public class ConfigurableJoint : Joint
    {
        public Vector3 secondaryAxis = Vector3.up;
        public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion = ConfigurableJointMotion.Free;
        public SoftJointLimitSpring linearLimitSpring;
        public SoftJointLimit linearLimit;
        public SoftJointLimitSpring angularXLimitSpring;
        public SoftJointLimit lowAngularXLimit;
        public SoftJointLimit highAngularXLimit;
        public SoftJointLimitSpring angularYZLimitSpring;
        public SoftJointLimit angularYLimit;
        public SoftJointLimit angularZLimit;
        public Vector3 targetPosition;
        public Vector3 targetVelocity;
        public JointDrive xDrive = new JointDrive { maximumForce = float.MaxValue };
        public JointDrive yDrive = new JointDrive { maximumForce = float.MaxValue };
        public JointDrive zDrive = new JointDrive { maximumForce = float.MaxValue };
        public Quaternion targetRotation = Quaternion.identity;
        public Vector3 targetAngularVelocity;
        public RotationDriveMode rotationDriveMode = RotationDriveMode.XYAndZ;
        public JointDrive angularXDrive = new JointDrive { maximumForce = float.MaxValue };
        public JointDrive angularYZDrive = new JointDrive { maximumForce = float.MaxValue };
        public JointDrive slerpDrive = new JointDrive { maximumForce = float.MaxValue };
        public JointProjectionMode projectionMode = JointProjectionMode.None;
        public float projectionDistance = 0.1f;
        public float projectionAngle = 180f;
        public bool configuredInWorldSpace;
        public bool swapBodies;

        internal override bool Turns => angularXMotion != ConfigurableJointMotion.Locked || angularYMotion != ConfigurableJointMotion.Locked
                                         || angularZMotion != ConfigurableJointMotion.Locked;
        internal override bool Locked(int axis) => (axis == 0 ? xMotion : axis == 1 ? yMotion : zMotion) != ConfigurableJointMotion.Free;
    }
}
