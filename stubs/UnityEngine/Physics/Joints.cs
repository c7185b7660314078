// Stand-in for the Unity joints (Joint, FixedJoint, HingeJoint, CharacterJoint, ConfigurableJoint) and their value
// structs (Unity engine): they hold the values the code sets; nothing is simulated.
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
    }

    public class FixedJoint : Joint { }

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
    }
}
