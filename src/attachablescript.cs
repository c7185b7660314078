/*
 * Fixes an object to a point, either by reparenting (parentAtAttach) or by a ConfigurableJoint to
 * the point's root rigidbody, and holds it there every frame. When the joint loses its body or the
 * point moves under another root, Update detaches the object, holds it at a temporary point and
 * reattaches it 0.01 s later with the same rotation relative to the root. The Attach overloads
 * record the target and collider and all end in Attach(Transform), and RefreshSaveData turns the
 * result into a save reference that Load and SendMulti reproduce.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class attachablescript : MonoBehaviour
{
	/// <summary>
	/// When set, or with parentAtAttach, SetOwnPosition places the object by its nearest collider
	/// surface instead of its pivot.
	/// </summary>
	public bool useColliderAttachPoint;
	public bool attachAtStartInPlace;
	public Transform attachAtStartParent;
	public attachTargetscript attachAtStartTarget;
	public utanfutoscript utanfuto;
	public Transform defParent;
	/// <summary>
	/// Coupling mode: the joint holds stayInPlace while originalTarget keeps the chosen point, and
	/// Detach returns the object to defParent instead of destroying the point.
	/// </summary>
	public bool ConnectCars;
	public Transform stayInPlace;
	public attachTargetscript target;
	public attachTargetscript lastTarget;
	public bool snapYtoNormal;
	public bool lockRotation;
	public bool ignorePoints;
	public bool onlyToPoint;
	public bool targetPosRot;
	public bool parentAtAttach;
	/// <summary>
	/// Offset in local space that Detach applies to the object when it had a target.
	/// </summary>
	public Vector3 removeTargetPos;
	public float offsetback;
	public string[] tipus;
	public Rigidbody RB;
	public ConfigurableJoint J;
	public bool attached;
	public Transform point;
	public tosaveitemscript targetTosave;
	/// <summary>
	/// Save reference: whether an index is stored, whether it indexes the target's pickupable
	/// colliders (true) or its attachTargets (false), and the index itself.
	/// </summary>
	public bool hasColliderOrTarget;
	public bool colliderOrTarget;
	public int colliderOrTargetId;
	public Vector3 pointLocalPos;
	public attachgripscript grip;
	public tosaveitemscript tosave;
	public Transform lastRoot;
	/// <summary>
	/// Set while a detached object waits to be attached again at reatachPoint.
	/// </summary>
	public bool reatach;
	public Transform reatachPoint;
	public float time;
	public List<Collider> C;
	public Collider attachedC;
	public Transform originalTarget;
	/// <summary>
	/// Euler offset from the root's rotation, kept so that a reattach restores the same orientation
	/// relative to the new root.
	/// </summary>
	public Vector3 tempRot;
	/// <summary>
	/// Rigidbody mass saved when parentAtAttach destroys the body, and restored on Detach.
	/// </summary>
	private float rbmass;
	/// <summary>
	/// One-shot flag: it suppresses the next network send and is cleared after every Attach or
	/// Detach.
	/// </summary>
	public bool dontSendMulti;
	/// <summary>
	/// Forces pivot placement in SetOwnPosition; Load sets it while it places the object.
	/// </summary>
	public bool tempDisableColliderAttachPoint;
	public bool wasAttachedInSave;
	private Vector3 closestPointOnCollider;
	private Vector3 closestPointOnCollider2;
	private float closestDist;
	private float closestDist2;
	private pickupable p;

	private void Start()
	{
		if (this.defParent == null)
		{
			this.defParent = base.transform.parent;
		}
		if (this.RB == null)
		{
			this.RB = base.GetComponent<Rigidbody>();
		}
		if (this.tosave == null)
		{
			this.tosave = base.GetComponent<tosaveitemscript>();
		}
		// Creates an anchor with no parent at the current pose, so the object stays where it was
		// placed.
		if (this.attachAtStartInPlace)
		{
			this.attachAtStartParent = new GameObject().transform;
			this.attachAtStartParent.gameObject.name = base.gameObject.name + "_AttachAtStartInPlace";
			this.attachAtStartParent.SetPositionAndRotation(base.transform.position, base.transform.rotation);
		}
		if (this.attachAtStartTarget != null)
		{
			if (this.tosave != null)
			{
				this.tosave.FStart();
			}
			this.Attach(this.attachAtStartTarget);
		}
		if (this.attachAtStartParent != null)
		{
			this.Attach(this.attachAtStartParent);
		}
	}

	private void Update()
	{
		// Reparented objects follow their point through the hierarchy, so there is no per-frame
		// work.
		if (this.parentAtAttach)
		{
			return;
		}
		if (this.reatach)
		{
			// After 0.01 s the pending reattach runs, going back onto the last target when there
			// was one so the object is registered in that target's list again.
			if (Time.time - this.time >= 0.01f)
			{
				base.transform.parent = null;
				if (this.lastTarget != null)
				{
					this.Attach(this.reatachPoint, this.attachedC, this.lastTarget);
				}
				else
				{
					this.Attach(this.reatachPoint, this.attachedC);
				}
				this.reatach = false;
				return;
			}
			// While it waits, the object is pinned to reatachPoint with its colliders off; Attach
			// turns them back on.
			if (this.reatachPoint != null)
			{
				this.SetOwnPosition(this.reatachPoint.position);
				if (this.lockRotation)
				{
					base.transform.eulerAngles = this.lastRoot.eulerAngles + this.tempRot;
				}
				foreach (Collider collider in this.C)
				{
					collider.enabled = false;
				}
			}
		}
		else if (this.attached)
		{
			if (this.target != null)
			{
				this.lastTarget = this.target;
			}
			// The point was destroyed along with whatever held it, so the object is released.
			if (this.point == null)
			{
				this.Detach();
				return;
			}
			else
			{
				this.SetOwnPosition(this.point.position);
			}
			// Keeps the joint's connected anchor on the point's current spot, in the connected
			// body's local space.
			if (this.J != null && this.J.connectedBody != null)
			{
				this.J.connectedAnchor = this.J.connectedBody.transform.InverseTransformPoint(this.point.position);
			}
			// A missing joint, a joint without a body, or a point now under another root means the
			// joint no longer holds the right object.
			if (this.J == null || (this.J != null && this.J.connectedBody == null) || this.point.root != this.lastRoot)
			{
				if (this.point != null)
				{
					// Detach destroys the point unless ConnectCars is set, so a fresh holder is
					// made first at the same place under the same parent; for ConnectCars the
					// original coupling point is copied instead.
					this.reatachPoint = new GameObject().transform;
					if (this.ConnectCars)
					{
						this.reatachPoint.parent = this.originalTarget.parent;
						this.reatachPoint.position = this.originalTarget.position;
					}
					else
					{
						this.reatachPoint.parent = this.point.parent;
						this.reatachPoint.position = this.point.position;
					}
					this.reatach = true;
					this.time = Time.time;
				}
				// With reatach set, Detach keeps targetTosave.
				this.Detach();
			}
			if (this.point != null)
			{
				// Recorded each frame for the root-change test above.
				this.lastRoot = this.point.root;
			}
		}
	}

	/// <summary>
	/// Connects the joint to the rigidbody on the root of the point (originalTarget for
	/// ConnectCars); if that root has none, a kinematic body without gravity is added to the point
	/// itself. J must already exist; the save data is refreshed afterwards.
	/// </summary>
	public void RefreshRB()
	{
		Transform attachTo = null;
		if (this.ConnectCars)
		{
			attachTo = this.originalTarget;
		}
		else
		{
			attachTo = this.point;
		}
		Rigidbody rigidbody;
		if (attachTo.root.GetComponent<Rigidbody>() != null)
		{
			rigidbody = attachTo.root.GetComponent<Rigidbody>();
		}
		else
		{
			rigidbody = this.point.gameObject.AddComponent<Rigidbody>();
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
			rigidbody.mass = 2f;
			rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			rigidbody.interpolation = mainscript.RBI();
		}
		this.J.connectedBody = rigidbody;
		this.J.connectedAnchor = this.J.connectedBody.transform.InverseTransformPoint(this.point.position);
		this.RefreshSaveData(attachTo);
	}

	/// <summary>
	/// select is the attach point, so its parent is the target transform or collider object that
	/// gets matched.
	/// </summary>
	public void RefreshSaveData(Transform select)
	{
		this.targetTosave = select.GetComponentInParent<tosaveitemscript>();
		pickupable componentInParent = select.GetComponentInParent<pickupable>();
		this.hasColliderOrTarget = false;
		// Replaced by Refresh with the position relative to targetTosave when there is one.
		this.pointLocalPos = this.point.localPosition;
		if (this.targetTosave != null)
		{
			this.Refresh();
			if (componentInParent != null)
			{
				int num;
				for (num = 0; num < this.targetTosave.attachTargets.Length; num++)
				{
					if (this.targetTosave.attachTargets[num].target == select.parent)
					{
						this.hasColliderOrTarget = true;
						this.colliderOrTargetId = num;
						this.colliderOrTarget = false;
						break;
					}
				}
				// When no attachTarget matched, the pickupable's collider list is searched; if
				// nothing matches there either, the index ends at cols.Length, which Load's range
				// check treats as no collider and parents the point to the item itself.
				if (num >= this.targetTosave.attachTargets.Length)
				{
					this.hasColliderOrTarget = true;
					this.colliderOrTarget = true;
					this.colliderOrTargetId = 0;
					while (this.colliderOrTargetId < componentInParent.cols.Length && componentInParent.cols[this.colliderOrTargetId].transform != select.parent)
					{
						this.colliderOrTargetId++;
					}
					return;
				}
			}
			else
			{
				// Without a pickupable only attachTargets are matched; with no match,
				// hasColliderOrTarget stays false.
				for (int i = 0; i < this.targetTosave.attachTargets.Length; i++)
				{
					if (this.targetTosave.attachTargets[i].target == select.parent)
					{
						this.hasColliderOrTarget = true;
						this.colliderOrTargetId = i;
						this.colliderOrTarget = false;
						return;
					}
				}
				return;
			}
		}
		else
		{
			this.hasColliderOrTarget = false;
		}
	}

	/// <summary>
	/// Creates a child point at the target transform's pose and attaches there.
	/// </summary>
	public void Attach(attachTargetscript Ptarget)
	{
		this.target = Ptarget;
		Transform attachPoint = new GameObject().transform;
		attachPoint.gameObject.name = "attachPoint";
		attachPoint.parent = Ptarget.target;
		attachPoint.position = Ptarget.target.position;
		attachPoint.rotation = Ptarget.target.rotation;
		this.Attach(attachPoint, Ptarget);
	}

	/// <summary>
	/// The target overloads only record the target and, with parentAtAttach, parent the point to
	/// the target transform before delegating.
	/// </summary>
	public void Attach(Transform Ppoint, attachTargetscript Ptarget)
	{
		if (this.parentAtAttach)
		{
			Ppoint.parent = Ptarget.target;
		}
		this.target = Ptarget;
		this.Attach(Ppoint);
	}

	public void Attach(Transform Ppoint, Collider pC, attachTargetscript Ptarget)
	{
		if (this.parentAtAttach)
		{
			Ppoint.parent = Ptarget.target;
		}
		this.target = Ptarget;
		this.Attach(Ppoint, pC);
	}

	public void Attach(Transform Ppoint, RaycastHit hit, attachTargetscript Ptarget)
	{
		if (this.parentAtAttach)
		{
			Ppoint.parent = Ptarget.target;
		}
		this.target = Ptarget;
		this.Attach(Ppoint, hit);
	}

	/// <summary>
	/// Stops this object's colliders from hitting the surface it is attached to; Detach undoes
	/// this.
	/// </summary>
	public void Attach(Transform Ppoint, Collider pC)
	{
		if (this.parentAtAttach)
		{
			Ppoint.parent = pC.transform;
		}
		this.attachedC = pC;
		if (this.C != null && this.attachedC != null)
		{
			foreach (Collider collider in this.C)
			{
				Physics.IgnoreCollision(collider, this.attachedC, true);
			}
		}
		this.Attach(Ppoint);
	}

	public void Attach(Transform Ppoint, RaycastHit hit)
	{
		// A point that already has a parent keeps it.
		if (this.parentAtAttach && Ppoint.parent == null)
		{
			Ppoint.parent = hit.collider.transform;
		}
		this.attachedC = hit.collider;
		if (this.C != null && this.attachedC != null)
		{
			foreach (Collider collider in this.C)
			{
				Physics.IgnoreCollision(collider, this.attachedC, true);
			}
		}
		// Turns the point to the object's rotation with its up axis set to world up, not to the
		// hit normal.
		if (this.snapYtoNormal)
		{
			Ppoint.rotation = base.transform.rotation;
			Ppoint.up = Vector3.up;
		}
		this.Attach(Ppoint);
	}

	/// <summary>
	/// Every Attach overload ends here: it registers with the target, fixes the pose, then either
	/// reparents or builds the joint, and re-enables the colliders.
	/// </summary>
	public void Attach(Transform Ppoint)
	{
		pickupable component = base.GetComponent<pickupable>();
		if (component != null)
		{
			component.UnPhysicsLock();
			component.RefreshCrafted(true, false);
		}
		if (this.target != null)
		{
			// The Contains check prevents duplicate entries when the object is attached to the
			// same target again.
			if (!this.target.attachs.Contains(this))
			{
				this.target.attachs.Add(this);
			}
			if (this.targetPosRot)
			{
				this.SetOwnPosition(this.target.target.position);
				base.transform.rotation = this.target.target.rotation;
			}
		}
		if (this.utanfuto != null)
		{
			this.utanfuto.RefreshCenterOffMass(true, Ppoint.GetComponentInParent<rearlights>());
		}
		this.attached = true;
		if (this.ConnectCars)
		{
			this.originalTarget = Ppoint;
		}
		// With ConnectCars the joint holds the persistent stayInPlace transform, while
		// originalTarget keeps the point that was chosen.
		this.point = (this.ConnectCars ? this.stayInPlace : Ppoint);
		this.lastRoot = this.point.root;
		this.SetOwnPosition(this.point.position);
		if (this.target != null && this.targetPosRot)
		{
			this.tempDisableColliderAttachPoint = false;
		}
		// On reattach the stored offset is reused; otherwise it is measured now. For example, an
		// object yaw of 100 and a root yaw of 30 give 70, which is then reapplied on the new root.
		if (this.reatach)
		{
			base.transform.eulerAngles = this.lastRoot.eulerAngles + this.tempRot;
		}
		else
		{
			this.tempRot = base.transform.eulerAngles - this.lastRoot.eulerAngles;
			base.transform.eulerAngles = this.lastRoot.eulerAngles + this.tempRot;
		}
		// Reparented objects lose their rigidbody entirely; its mass is kept so Detach can rebuild
		// it.
		if (this.parentAtAttach)
		{
			base.transform.parent = Ppoint;
			Rigidbody component2 = base.GetComponent<Rigidbody>();
			if (component2 != null)
			{
				this.rbmass = component2.mass;
				UnityEngine.Object.Destroy(component2);
			}
			this.RefreshSaveData(Ppoint);
		}
		else
		{
			// An object without its own rigidbody carries the joint on the point's root instead.
			if (base.GetComponent<Rigidbody>() == null)
			{
				this.J = this.point.root.gameObject.AddComponent<ConfigurableJoint>();
			}
			else
			{
				this.J = base.gameObject.AddComponent<ConfigurableJoint>();
			}
			this.J.autoConfigureConnectedAnchor = false;
			// For ConnectCars the anchor is the point, in the joint owner's local space; otherwise
			// it is the owner's origin.
			if (this.ConnectCars)
			{
				this.J.anchor = this.J.transform.InverseTransformPoint(this.point.position);
			}
			else
			{
				this.J.anchor = Vector3.zero;
			}
			// Must run after the joint exists, since it sets connectedBody and the connected
			// anchor.
			this.RefreshRB();
			if (this.lockRotation)
			{
				this.J.angularXMotion = ConfigurableJointMotion.Locked;
				this.J.angularYMotion = ConfigurableJointMotion.Locked;
				this.J.angularZMotion = ConfigurableJointMotion.Locked;
			}
			else
			{
				this.J.angularXMotion = ConfigurableJointMotion.Free;
				this.J.angularYMotion = ConfigurableJointMotion.Free;
				this.J.angularZMotion = ConfigurableJointMotion.Free;
			}
			// Position is always locked; lockRotation also locks all rotation.
			this.J.xMotion = ConfigurableJointMotion.Locked;
			this.J.yMotion = ConfigurableJointMotion.Locked;
			this.J.zMotion = ConfigurableJointMotion.Locked;
			this.J.projectionMode = JointProjectionMode.PositionAndRotation;
			this.J.enablePreprocessing = false;
			this.J.enableCollision = false;
		}
		foreach (Collider collider in this.C)
		{
			collider.enabled = true;
		}
		if (syncScript.IsConnected() && !this.dontSendMulti)
		{
			this.SendMulti();
		}
		this.dontSendMulti = false;
	}

	public void Detach()
	{
		this.attached = false;
		pickupable component = base.GetComponent<pickupable>();
		if (component != null)
		{
			component.RefreshCrafted(false, true);
		}
		if (this.target != null)
		{
			// The object is moved by removeTargetPos, in local space, before it leaves the target.
			base.transform.position += base.transform.TransformDirection(this.removeTargetPos);
			if (this.target.attachs.Contains(this))
			{
				this.target.attachs.Remove(this);
			}
		}
		if (this.parentAtAttach)
		{
			// Rebuilds the rigidbody that Attach removed, using the saved mass.
			Rigidbody component2 = base.GetComponent<Rigidbody>();
			if (component2 == null)
			{
				component2 = base.gameObject.AddComponent<Rigidbody>();
			}
			if (component2 != null)
			{
				this.RB = component2;
				component2.mass = this.rbmass;
				component2.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				component2.interpolation = mainscript.RBI();
			}
			base.transform.parent = null;
		}
		if (this.utanfuto != null)
		{
			this.utanfuto.RefreshCenterOffMass(false, null);
		}
		if (this.ConnectCars)
		{
			base.transform.parent = this.defParent;
		}
		this.target = null;
		if (this.J != null)
		{
			UnityEngine.Object.Destroy(this.J);
		}
		// The ConnectCars point is stayInPlace, a lasting transform, so it is kept.
		if (this.point != null && !this.ConnectCars)
		{
			UnityEngine.Object.Destroy(this.point.gameObject);
		}
		if (this.attachedC != null)
		{
			foreach (Collider collider in this.C)
			{
				Physics.IgnoreCollision(collider, this.attachedC, false);
			}
		}
		// The save target is kept while a reattach is pending and cleared otherwise.
		if (!this.reatach)
		{
			this.targetTosave = null;
		}
		if (syncScript.IsConnected() && !this.dontSendMulti)
		{
			this.SendMulti();
		}
		this.dontSendMulti = false;
	}

	/// <summary>
	/// _pos is a position local to targetTosave when one is set; otherwise it is a global position
	/// converted with UnityPosFromGlobal.
	/// </summary>
	public void Load(Vector3d _pos)
	{
		// Loaded placement uses the pivot, not the collider surfaces, until the end of Load.
		this.tempDisableColliderAttachPoint = true;
		Transform attachPoint = null;
		if (this.targetTosave != null)
		{
			attachPoint = new GameObject().transform;
			attachPoint.gameObject.name = "attachPoint";
			if (this.hasColliderOrTarget)
			{
				// With the collider index in range, the point goes under that collider; out of
				// range, it is parented to the item and attached further down.
				if (this.colliderOrTarget)
				{
					if (this.colliderOrTargetId >= 0 && this.targetTosave.P != null && this.colliderOrTargetId < this.targetTosave.P.cols.Length)
					{
						attachPoint.parent = this.targetTosave.P.cols[this.colliderOrTargetId].transform;
						attachPoint.position = this.targetTosave.transform.TransformPoint((Vector3)_pos);
						this.Attach(attachPoint, this.targetTosave.P.cols[this.colliderOrTargetId].GetComponent<Collider>());
					}
					else
					{
						attachPoint.parent = this.targetTosave.transform;
						attachPoint.position = this.targetTosave.transform.TransformPoint((Vector3)_pos);
					}
				}
				else if (this.colliderOrTargetId >= 0 && this.colliderOrTargetId < this.targetTosave.attachTargets.Length)
				{
					// With the target index in range, the object is attached again through that
					// attachTarget, which makes its own point at the target's pose.
					attachPoint.parent = this.targetTosave.attachTargets[this.colliderOrTargetId].target.parent;
					this.target = this.targetTosave.attachTargets[this.colliderOrTargetId];
					attachPoint.position = this.targetTosave.transform.TransformPoint((Vector3)_pos);
					this.Attach(this.target);
				}
				else
				{
					attachPoint.parent = this.targetTosave.transform;
					attachPoint.position = this.targetTosave.transform.TransformPoint((Vector3)_pos);
				}
			}
			else
			{
				// With no stored index, the object attaches at the saved local position on the
				// item.
				attachPoint.parent = this.targetTosave.transform;
				attachPoint.position = this.targetTosave.transform.TransformPoint((Vector3)_pos);
				this.Attach(attachPoint);
			}
		}
		// Any branch that didn't attach ends here, including out-of-range indexes and a missing
		// target item.
		if (!this.attached)
		{
			if (attachPoint != null)
			{
				this.Attach(attachPoint);
			}
			else
			{
				attachPoint = new GameObject().transform;
				attachPoint.gameObject.name = "attachPoint";
				attachPoint.position = mainscript.UnityPosFromGlobal(_pos);
				this.Attach(attachPoint);
			}
		}
		this.tempDisableColliderAttachPoint = false;
	}

	public void Refresh()
	{
		if (this.targetTosave != null)
		{
			this.pointLocalPos = this.targetTosave.transform.InverseTransformPoint(base.transform.position);
		}
	}

	/// <summary>
	/// Sends the target's save id with the local offset, or uint.MaxValue with the point's global
	/// position when there is no target item.
	/// </summary>
	public void SendMulti()
	{
		if (this.tosave != null)
		{
			if (this.targetTosave != null)
			{
				syncScript.s.SendAttachable(this.tosave.idInSave, this.attached, this.hasColliderOrTarget, this.colliderOrTarget, this.colliderOrTargetId, this.targetTosave.idInSave, new Vector3d(this.pointLocalPos));
				return;
			}
			syncScript.s.SendAttachable(this.tosave.idInSave, this.attached, this.hasColliderOrTarget, this.colliderOrTarget, this.colliderOrTargetId, uint.MaxValue, (this.point != null) ? mainscript.GlobalFromUnityPos(this.point.transform.position) : Vector3d.zero);
		}
	}

	public void SetOwnPosition(Vector3 _pos)
	{
		this.SetOwnPosition(_pos, this.attachedC);
	}

	/// <summary>
	/// Normally the pivot goes to _pos. In collider mode it finds the point on the object's
	/// colliders nearest _pos, may snap _pos onto _col, then shifts the object so that surface
	/// point lands on _pos: pivot (0,0,0), nearest point (0,-0.5,0) and _pos (2,1,0) give
	/// (2,1.5,0).
	/// </summary>
	public void SetOwnPosition(Vector3 _pos, Collider _col)
	{
		if (mainscript.s.player != null && (this.parentAtAttach || this.useColliderAttachPoint) && !mainscript.s.player.attachableOriginToggle && !this.tempDisableColliderAttachPoint)
		{
			// Colliders, including those of child attachables, are enabled before ClosestPoint is
			// queried.
			this.SetCollider(true, true);
			if (this.p == null)
			{
				this.p = base.GetComponent<pickupable>();
			}
			if (this.p != null)
			{
				this.closestDist = float.MaxValue;
				this.closestPointOnCollider = base.transform.position;
				for (int i = 0; i < this.p.cols.Length; i++)
				{
					// FStart is called on each collider entry before its col is read.
					this.p.cols[i].FStart();
					this.closestPointOnCollider2 = this.p.cols[i].col.ClosestPoint(_pos);
					this.closestDist2 = (this.closestPointOnCollider2 - _pos).magnitude;
					if (this.closestDist2 < this.closestDist)
					{
						this.closestDist = this.closestDist2;
						this.closestPointOnCollider = this.closestPointOnCollider2;
					}
				}
				// Collider.ClosestPoint supports only box, sphere, capsule and convex mesh
				// colliders; MeshCollider targets leave _pos unchanged.
				if (_col != null && _col.GetComponent<MeshCollider>() == null)
				{
					_pos = _col.ClosestPoint(this.closestPointOnCollider);
				}
				base.transform.position = _pos + (base.transform.position - this.closestPointOnCollider);
				return;
			}
			base.transform.position = _pos;
			return;
		}
		base.transform.position = _pos;
	}

	public void SetCollider(bool _enable, bool _childrenToo)
	{
		// GetComponentsInChildren already finds all descendants, so they are called with
		// childrenToo false to avoid visiting any of them twice.
		if (_childrenToo)
		{
			foreach (attachablescript attachablescript in base.GetComponentsInChildren<attachablescript>())
			{
				if (attachablescript != this)
				{
					attachablescript.SetCollider(_enable, false);
				}
			}
		}
		foreach (Collider collider in this.C)
		{
			collider.enabled = _enable;
		}
	}
}
