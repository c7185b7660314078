/*
 * Lets an object be frozen and later restored with its physics joint intact. FreezeStart copies
 * every setting of a CharacterJoint (or, if there is none, a ConfigurableJoint) into a plain data
 * object, remembers the connected body's transform, and destroys the joint; Freeze then removes
 * the Rigidbody. UnFreezeStart adds a Rigidbody back and refreshes the massScript above it, and
 * UnFreeze rebuilds the joint from the saved copy, attached to the Rigidbody now on the remembered
 * transform. The freezed flag links the calls: Freeze sets it, both unfreeze steps run only while
 * it is set, and only UnFreeze clears it, so UnFreezeStart must come before UnFreeze.
 */
using UnityEngine;

public class jointHelpScript : MonoBehaviour
{
	/// <summary>
	/// Copy of a CharacterJoint's settings that outlives the joint itself. The limit and spring
	/// fields are Unity structs, so each holds its own copy rather than a link to the destroyed
	/// joint.
	/// </summary>
	public class CharacterJointData
	{
		public Vector3 anchor;

		public Vector3 axis;

		public bool autoConfigureConnectedAnchor;

		public Vector3 connectedAnchor;

		public Vector3 swingAxis;

		public SoftJointLimitSpring twistLimitSpring;

		public SoftJointLimit lowTwistLimit;

		public SoftJointLimit highTwistLimit;

		public SoftJointLimitSpring swingLimitSpring;

		public SoftJointLimit swing1Limit;

		public SoftJointLimit swing2Limit;

		public bool enableProjection;

		public float projectionDistance;

		public float projectionAngle;

		public float breakForce;

		public float breakTorque;

		public bool enableCollision;

		public bool enablePreprocessing;

		public float massScale;

		public float connectedMassScale;
	}

	/// <summary>
	/// Copy of a ConfigurableJoint's settings, filled and read the same way as CharacterJointData,
	/// with motions, drives and targets as well.
	/// </summary>
	public class ConfigurableJointData
	{
		public Vector3 anchor;

		public Vector3 axis;

		public bool autoConfigureConnectedAnchor;

		public Vector3 connectedAnchor;

		public Vector3 secondaryAxis;

		public ConfigurableJointMotion xMotion;

		public ConfigurableJointMotion yMotion;

		public ConfigurableJointMotion zMotion;

		public ConfigurableJointMotion angularXMotion;

		public ConfigurableJointMotion angularYMotion;

		public ConfigurableJointMotion angularZMotion;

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

		public JointDrive xDrive;

		public JointDrive yDrive;

		public JointDrive zDrive;

		public Quaternion targetRotation;

		public Vector3 targetAngularVelocity;

		public RotationDriveMode rotationDriveMode;

		public JointDrive angularXDrive;

		public JointDrive angularYZDrive;

		public JointDrive slerpDrive;

		public JointProjectionMode projectionMode;

		public float projectionDistance;

		public float projectionAngle;

		public bool configuredInWorldSpace;

		public bool swapBodies;

		public float breakForce;

		public float breakTorque;

		public bool enableCollision;

		public bool enablePreprocessing;

		public float massScale;

		public float connectedMassScale;
	}

	/// <summary>
	/// Rigidbody removed by Freeze and re-created by UnFreezeStart. Once destroyed it compares
	/// equal to null under Unity's equality, which is the test UnFreezeStart relies on.
	/// </summary>
	private Rigidbody RB;

	private CharacterJoint joint;

	private ConfigurableJoint joint2;

	/// <summary>
	/// Transform of the joint's connected body. UnFreeze reads the Rigidbody from it again because
	/// the connected object's Rigidbody component may have been replaced in the meantime.
	/// </summary>
	private Transform connected;

	private Transform parent;

	/// <summary>
	/// True between Freeze and UnFreeze. It stops repeated Freeze calls from re-fetching RB and
	/// gates both unfreeze steps.
	/// </summary>
	private bool freezed;

	/// <summary>
	/// At most one of DCharacter and DConfigurable is filled by a FreezeStart call, depending on
	/// which joint type was found. Neither is reset afterwards.
	/// </summary>
	private CharacterJointData DCharacter;

	private ConfigurableJointData DConfigurable;

	public void FreezeStart()
	{
		joint = GetComponent<CharacterJoint>();
		// A CharacterJoint takes priority. When one is found, any ConfigurableJoint on the object
		// is left untouched and not saved.
		if (joint != null)
		{
			// Assumes the joint has a connected body. Only its transform is kept, not the
			// Rigidbody reference.
			connected = joint.connectedBody.transform;
			DCharacter = new CharacterJointData();
			DCharacter.anchor = joint.anchor;
			DCharacter.axis = joint.axis;
			DCharacter.autoConfigureConnectedAnchor = joint.autoConfigureConnectedAnchor;
			DCharacter.connectedAnchor = joint.connectedAnchor;
			DCharacter.swingAxis = joint.swingAxis;
			DCharacter.twistLimitSpring = joint.twistLimitSpring;
			DCharacter.lowTwistLimit = joint.lowTwistLimit;
			DCharacter.highTwistLimit = joint.highTwistLimit;
			DCharacter.swingLimitSpring = joint.swingLimitSpring;
			DCharacter.swing1Limit = joint.swing1Limit;
			DCharacter.swing2Limit = joint.swing2Limit;
			DCharacter.enableProjection = joint.enableProjection;
			DCharacter.projectionDistance = joint.projectionDistance;
			DCharacter.projectionAngle = joint.projectionAngle;
			DCharacter.breakForce = joint.breakForce;
			DCharacter.breakTorque = joint.breakTorque;
			DCharacter.enableCollision = joint.enableCollision;
			DCharacter.enablePreprocessing = joint.enablePreprocessing;
			DCharacter.massScale = joint.massScale;
			DCharacter.connectedMassScale = joint.connectedMassScale;
			// The joint is removed here, before Freeze destroys the Rigidbody, because a joint
			// depends on the Rigidbody on its own object.
			Destroy(joint);
			return;
		}
		// Reached only when there is no CharacterJoint. If neither joint type exists, nothing is
		// saved and UnFreeze will re-create no joint.
		joint2 = GetComponent<ConfigurableJoint>();
		if (joint2 != null)
		{
			connected = joint2.connectedBody.transform;
			DConfigurable = new ConfigurableJointData();
			DConfigurable.anchor = joint2.anchor;
			DConfigurable.axis = joint2.axis;
			DConfigurable.autoConfigureConnectedAnchor = joint2.autoConfigureConnectedAnchor;
			DConfigurable.connectedAnchor = joint2.connectedAnchor;
			DConfigurable.secondaryAxis = joint2.secondaryAxis;
			DConfigurable.xMotion = joint2.xMotion;
			DConfigurable.yMotion = joint2.yMotion;
			DConfigurable.zMotion = joint2.zMotion;
			DConfigurable.angularXMotion = joint2.angularXMotion;
			DConfigurable.angularYMotion = joint2.angularYMotion;
			DConfigurable.angularZMotion = joint2.angularZMotion;
			DConfigurable.linearLimitSpring = joint2.linearLimitSpring;
			DConfigurable.linearLimit = joint2.linearLimit;
			DConfigurable.angularXLimitSpring = joint2.angularXLimitSpring;
			DConfigurable.lowAngularXLimit = joint2.lowAngularXLimit;
			DConfigurable.highAngularXLimit = joint2.highAngularXLimit;
			DConfigurable.angularYZLimitSpring = joint2.angularYZLimitSpring;
			DConfigurable.angularYLimit = joint2.angularYLimit;
			DConfigurable.angularZLimit = joint2.angularZLimit;
			DConfigurable.targetPosition = joint2.targetPosition;
			DConfigurable.targetVelocity = joint2.targetVelocity;
			DConfigurable.xDrive = joint2.xDrive;
			DConfigurable.yDrive = joint2.yDrive;
			DConfigurable.zDrive = joint2.zDrive;
			DConfigurable.targetRotation = joint2.targetRotation;
			DConfigurable.targetAngularVelocity = joint2.targetAngularVelocity;
			DConfigurable.rotationDriveMode = joint2.rotationDriveMode;
			DConfigurable.angularXDrive = joint2.angularXDrive;
			DConfigurable.angularYZDrive = joint2.angularYZDrive;
			DConfigurable.slerpDrive = joint2.slerpDrive;
			DConfigurable.projectionMode = joint2.projectionMode;
			DConfigurable.projectionDistance = joint2.projectionDistance;
			DConfigurable.projectionAngle = joint2.projectionAngle;
			DConfigurable.configuredInWorldSpace = joint2.configuredInWorldSpace;
			DConfigurable.swapBodies = joint2.swapBodies;
			DConfigurable.breakForce = joint2.breakForce;
			DConfigurable.breakTorque = joint2.breakTorque;
			DConfigurable.enableCollision = joint2.enableCollision;
			DConfigurable.enablePreprocessing = joint2.enablePreprocessing;
			DConfigurable.massScale = joint2.massScale;
			DConfigurable.connectedMassScale = joint2.connectedMassScale;
			Destroy(joint2);
		}
	}

	public void Freeze()
	{
		// A second call while frozen does nothing, so RB keeps pointing at the body that was
		// originally removed.
		if (!freezed)
		{
			freezed = true;
			RB = GetComponent<Rigidbody>();
			if (RB != null)
			{
				// An object without a Rigidbody still becomes frozen. UnFreezeStart will then add
				// a new Rigidbody rather than restore one.
				Destroy(RB);
			}
		}
	}

	public void UnFreezeStart()
	{
		if (freezed)
		{
			// True both when Freeze destroyed the body and when there never was one. The new body
			// gets default mass and drag, not the old body's values.
			if (RB == null)
			{
				RB = base.gameObject.AddComponent<Rigidbody>();
				// ContinuousDynamic collision detection, with the interpolation mode taken from
				// mainscript.RBI, is applied to every rebuilt body regardless of the original
				// settings.
				RB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				RB.interpolation = mainscript.RBI();
				RB.useGravity = true;
				RB.isKinematic = false;
			}
			// Searches this object first, then its parents. Upd is called only when a massScript
			// is found, after the new Rigidbody exists.
			massScript ms = GetComponentInParent<massScript>();
			if (ms != null) ms.Upd();
		}
	}

	public void UnFreeze()
	{
		// UnFreeze does nothing unless Freeze ran. Clearing the flag here also means a second
		// UnFreeze cannot add a duplicate joint.
		if (!freezed)
		{
			return;
		}
		freezed = false;
		// The character data is checked first, mirroring the order used in FreezeStart.
		if (DCharacter != null)
		{
			joint = base.gameObject.AddComponent<CharacterJoint>();
			// The connected body is set before the anchors, so the saved connectedAnchor written
			// below is relative to the right body.
			joint.connectedBody = connected.GetComponent<Rigidbody>();
			joint.anchor = DCharacter.anchor;
			joint.axis = DCharacter.axis;
			joint.autoConfigureConnectedAnchor = DCharacter.autoConfigureConnectedAnchor;
			joint.connectedAnchor = DCharacter.connectedAnchor;
			joint.swingAxis = DCharacter.swingAxis;
			joint.twistLimitSpring = DCharacter.twistLimitSpring;
			joint.lowTwistLimit = DCharacter.lowTwistLimit;
			joint.highTwistLimit = DCharacter.highTwistLimit;
			joint.swingLimitSpring = DCharacter.swingLimitSpring;
			joint.swing1Limit = DCharacter.swing1Limit;
			joint.swing2Limit = DCharacter.swing2Limit;
			joint.enableProjection = DCharacter.enableProjection;
			joint.projectionDistance = DCharacter.projectionDistance;
			joint.projectionAngle = DCharacter.projectionAngle;
			joint.breakForce = DCharacter.breakForce;
			joint.breakTorque = DCharacter.breakTorque;
			joint.enableCollision = DCharacter.enableCollision;
			joint.enablePreprocessing = DCharacter.enablePreprocessing;
			joint.massScale = DCharacter.massScale;
			joint.connectedMassScale = DCharacter.connectedMassScale;
		}
		else if (DConfigurable != null)
		{
			// Added to this object, which should already have its Rigidbody back from
			// UnFreezeStart. Properties are copied in the same order they were saved.
			joint2 = base.gameObject.AddComponent<ConfigurableJoint>();
			joint2.connectedBody = connected.GetComponent<Rigidbody>();
			joint2.anchor = DConfigurable.anchor;
			joint2.axis = DConfigurable.axis;
			joint2.autoConfigureConnectedAnchor = DConfigurable.autoConfigureConnectedAnchor;
			joint2.connectedAnchor = DConfigurable.connectedAnchor;
			joint2.secondaryAxis = DConfigurable.secondaryAxis;
			joint2.xMotion = DConfigurable.xMotion;
			joint2.yMotion = DConfigurable.yMotion;
			joint2.zMotion = DConfigurable.zMotion;
			joint2.angularXMotion = DConfigurable.angularXMotion;
			joint2.angularYMotion = DConfigurable.angularYMotion;
			joint2.angularZMotion = DConfigurable.angularZMotion;
			joint2.linearLimitSpring = DConfigurable.linearLimitSpring;
			joint2.linearLimit = DConfigurable.linearLimit;
			joint2.angularXLimitSpring = DConfigurable.angularXLimitSpring;
			joint2.lowAngularXLimit = DConfigurable.lowAngularXLimit;
			joint2.highAngularXLimit = DConfigurable.highAngularXLimit;
			joint2.angularYZLimitSpring = DConfigurable.angularYZLimitSpring;
			joint2.angularYLimit = DConfigurable.angularYLimit;
			joint2.angularZLimit = DConfigurable.angularZLimit;
			joint2.targetPosition = DConfigurable.targetPosition;
			joint2.targetVelocity = DConfigurable.targetVelocity;
			joint2.xDrive = DConfigurable.xDrive;
			joint2.yDrive = DConfigurable.yDrive;
			joint2.zDrive = DConfigurable.zDrive;
			joint2.targetRotation = DConfigurable.targetRotation;
			joint2.targetAngularVelocity = DConfigurable.targetAngularVelocity;
			joint2.rotationDriveMode = DConfigurable.rotationDriveMode;
			joint2.angularXDrive = DConfigurable.angularXDrive;
			joint2.angularYZDrive = DConfigurable.angularYZDrive;
			joint2.slerpDrive = DConfigurable.slerpDrive;
			joint2.projectionMode = DConfigurable.projectionMode;
			joint2.projectionDistance = DConfigurable.projectionDistance;
			joint2.projectionAngle = DConfigurable.projectionAngle;
			joint2.configuredInWorldSpace = DConfigurable.configuredInWorldSpace;
			joint2.swapBodies = DConfigurable.swapBodies;
			joint2.breakForce = DConfigurable.breakForce;
			joint2.breakTorque = DConfigurable.breakTorque;
			joint2.enableCollision = DConfigurable.enableCollision;
			joint2.enablePreprocessing = DConfigurable.enablePreprocessing;
			joint2.massScale = DConfigurable.massScale;
			joint2.connectedMassScale = DConfigurable.connectedMassScale;
		}
	}
}
