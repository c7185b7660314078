/*
 * Spawns a grip object from a prefab at GripPos, ties it to joint J and hands its attachable to
 * tosaveitem, then reloads a saved attachment when targetTosave is set. FStart runs only once,
 * starts nested grips first, and may be called before Start. The spawned grip is destroyed along
 * with this object.
 */
using System;
using UnityEngine;

public class attachgripscript : MonoBehaviour
{
	private void Start()
	{
		this.FStart();
	}

	public void FStart()
	{
		if (this.started)
		{
			return;
		}
		this.started = true;
		foreach (attachgripscript attachgripscript in this.grips)
		{
			attachgripscript.FStart();
		}
		if (this.Grip == null)
		{
			// A connectedAnchor of zero ties the joint to the grip's origin; the anchor is
			// VgripPos with fixGripPos, otherwise GripPos in the joint's local space.
			this.Grip = UnityEngine.Object.Instantiate<GameObject>(this.GripPrefab, this.GripPos.position, this.GripPos.rotation);
			this.tosaveitem.attachable = this.Grip.GetComponent<attachablescript>();
			this.tosaveitem.attachable.grip = this;
			this.J.connectedAnchor = Vector3.zero;
			if (this.fixGripPos)
			{
				this.J.anchor = this.VgripPos;
			}
			else
			{
				this.J.anchor = this.J.transform.InverseTransformPoint(this.GripPos.position);
			}
			this.J.connectedBody = this.Grip.GetComponent<Rigidbody>();
			if (this.targetTosave != null)
			{
				this.tosaveitem.attachable.targetTosave = this.targetTosave;
				this.tosaveitem.attachable.hasColliderOrTarget = this.hasColliderOrTarget;
				this.tosaveitem.attachable.colliderOrTarget = this.colliderOrTarget;
				this.tosaveitem.attachable.colliderOrTargetId = this.colliderOrTargetId;
				// targetAttachPos is passed as the position local to targetTosave.
				this.tosaveitem.attachable.Load(new Vector3d(this.targetAttachPos));
			}
		}
		// Applied even when Grip was already assigned.
		this.tosaveitem.attachable.utanfuto = this.utanfuto;
	}

	private void OnDestroy()
	{
		if (this.Grip != null)
		{
			UnityEngine.Object.Destroy(this.Grip);
		}
	}

	/// <summary>
	/// Moves this object so that GripPos lands on _pos.
	/// </summary>
	public void ForcePos(Vector3 _pos)
	{
		base.transform.position = _pos + (base.transform.position - this.GripPos.position);
	}

	public attachgripscript[] grips;

	public tosaveitemscript tosaveitem;

	public Transform GripPos;

	public utanfutoscript utanfuto;

	public Joint J;

	public GameObject Grip;

	public GameObject GripPrefab;

	public bool fixGripPos;

	public Vector3 VgripPos;

	public bool started;

	public tosaveitemscript targetTosave;

	public bool hasColliderOrTarget;

	public bool colliderOrTarget;

	public int colliderOrTargetId;

	public Vector3 targetAttachPos;
}
