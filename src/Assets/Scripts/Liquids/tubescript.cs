/*
 * Runs a hose made of linked segments whose two end segments, T1 and T2, clip onto tank caps. Each
 * end attaches through a ConfigurableJoint to the rigidbody on the cap's root object, and the
 * joint is rebuilt if that body goes away. When both ends are attached, the main segment moves
 * liquid each frame from the tank at the higher end into the lower one, at a rate scaled by their
 * height gap. With only one end attached, the free end's own cap is pointed at that tank so it can
 * be drained through JustDrain and CanDrain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class tubescript : MonoBehaviour
{
	/// <summary>
	/// Turns off collisions between this segment and every segment in tubes, so the chain does not
	/// push against itself.
	/// </summary>
	private void Start()
	{
		foreach (tubescript tubescript in this.tubes)
		{
			Physics.IgnoreCollision(this.C, tubescript.C);
		}
	}

	private void Update()
	{
		// coiled is set by CoilingUp each frame it runs; it turns gravity off for one frame and
		// then clears, so gravity returns the next frame unless the piece is picked up.
		if (this.coiled)
		{
			this.RB.useGravity = false;
			this.coiled = false;
		}
		else if (!this.p.pickedUp)
		{
			// RB is looked up lazily if unassigned; if no Rigidbody exists, nothing happens.
			if (this.RB == null)
			{
				this.RB = base.GetComponent<Rigidbody>();
			}
			if (this.RB != null)
			{
				this.RB.useGravity = true;
			}
		}
		// AddJoint makes the joint unbreakable; it only takes the configured breakForce once 0.5 s
		// have passed since attaching, so it cannot snap in that first half second.
		if (Time.time - this.attachedTime >= 0.5f && this.J != null)
		{
			this.J.breakForce = this.breakForce;
		}
		// Skipped while paused. If the joint exists but its connected body is gone, it is rebuilt
		// on the same cap; if the joint itself is gone, for example after breaking, the end
		// detaches.
		if (this.isAttached && Time.timeScale != 0f)
		{
			if (this.J != null)
			{
				if (this.J.connectedBody == null && this.cap != null)
				{
					this.ReAttach();
				}
			}
			else
			{
				this.Detach();
			}
		}
		if (this.isMain && this.T1.isAttached && this.T2.isAttached)
		{
			// Maps the height gap into 0..1 between the configured min and max, clamped; e.g. with
			// min 0.5 and max 2.5, a gap of 1.5 gives 0.5.
			float vspeed = Mathf.InverseLerp(mainscript.s.minTubeVerticalHeight, mainscript.s.maxTubeVerticalHeight, Mathf.Abs(this.T1.transform.position.y - this.T2.transform.position.y));
			// Fill receives into its first cap, so the lower end's cap goes first and liquid runs
			// downhill.
			if (this.T1.transform.position.y > this.T2.transform.position.y)
			{
				this.Fill(this.T2.cap, this.T1.cap, vspeed);
				return;
			}
			this.Fill(this.T1.cap, this.T2.cap, vspeed);
		}
	}

	public void Fill(tankcapscript t1, tankcapscript t2, float vspeed)
	{
		// Flow is limited by the narrower cap (valve times flowA), then scaled by pour speed,
		// frame time and height factor; e.g. valve 1 with flowA 2 against valve 0.5 with flowA 2
		// gives min(2, 1) = 1 before scaling.
		float num = Mathf.Min(t1.valve * t1.flowA, t2.valve * t2.flowA) * mainscript.s.pourSpeed * Time.deltaTime * vspeed;
		// Pours only while the receiving tank has room, the source holds liquid and the amount is
		// positive, so a shut valve or zero height gap does nothing.
		if (t1.Tank.F.GetAmount() < t1.Tank.F.maxC && t2.Tank.F.GetAmount() > 0f && num > 0f)
		{
			t1.Tank.F.pour(t2.Tank.F, num, true);
			t1.Filling();
			t1.PlayFillSound();
			t1.Tank.Upd(false);
			t2.Tank.Upd(false);
		}
	}

	/// <summary>
	/// A cap already held by either end is ignored. The nearer end takes the cap if free, otherwise
	/// the other end; with both attached nothing happens.
	/// </summary>
	public void TryAttach(tankcapscript pcap)
	{
		if (this.T1.cap == pcap || this.T2.cap == pcap)
		{
			return;
		}
		float sqrMagnitude = (this.T1.transform.position - pcap.transform.position).sqrMagnitude;
		float sqrMagnitude2 = (this.T2.transform.position - pcap.transform.position).sqrMagnitude;
		if (sqrMagnitude < sqrMagnitude2)
		{
			if (!this.T1.isAttached)
			{
				this.T1.Attach(pcap);
				return;
			}
			if (!this.T2.isAttached)
			{
				this.T2.Attach(pcap);
				return;
			}
		}
		else
		{
			if (!this.T2.isAttached)
			{
				this.T2.Attach(pcap);
				return;
			}
			if (!this.T1.isAttached)
			{
				this.T1.Attach(pcap);
			}
		}
	}

	/// <summary>
	/// The end is snapped onto the cap's pose before the joint is built, because AddJoint derives
	/// the connected anchor from the current position.
	/// </summary>
	public void Attach(tankcapscript pcap)
	{
		this.cap = pcap;
		this.isAttached = true;
		base.transform.position = pcap.transform.position;
		base.transform.rotation = pcap.transform.rotation;
		this.AddJoint(pcap);
		this.RefreshOwnCap();
	}

	/// <summary>
	/// This end's own cap is cleared first, then RefreshOwnCap recomputes both ends' own caps
	/// through T1 and T2.
	/// </summary>
	public void Detach()
	{
		if (this.owncap != null)
		{
			this.owncap.Tank = null;
		}
		this.cap = null;
		this.isAttached = false;
		if (this.J != null)
		{
			UnityEngine.Object.Destroy(this.J);
		}
		this.RefreshOwnCap();
	}

	/// <summary>
	/// Rule kept: an attached end's own cap has no tank, a free end opposite an attached one
	/// mirrors that end's tank, and with both ends free both own caps are emptied and their valves
	/// shut.
	/// </summary>
	private void RefreshOwnCap()
	{
		if (this.T1.isAttached)
		{
			this.T1.owncap.Tank = null;
			if (!this.T2.isAttached)
			{
				this.T2.owncap.Tank = this.T1.cap.Tank;
			}
		}
		if (this.T2.isAttached)
		{
			this.T2.owncap.Tank = null;
			if (!this.T1.isAttached)
			{
				this.T1.owncap.Tank = this.T2.cap.Tank;
			}
		}
		if (!this.T1.isAttached && !this.T2.isAttached)
		{
			this.T1.owncap.Tank = null;
			this.T2.owncap.Tank = null;
			this.T1.owncap.valve = 0f;
			this.T2.owncap.valve = 0f;
		}
	}

	public void AddJoint(tankcapscript pcap)
	{
		this.attachedTime = Time.time;
		this.J = base.gameObject.AddComponent<ConfigurableJoint>();
		this.J.autoConfigureConnectedAnchor = false;
		this.J.anchor = this.connectAnchor;
		// Joins to the rigidbody on the cap's root object, not on the cap itself.
		this.J.connectedBody = pcap.transform.root.GetComponent<Rigidbody>();
		this.J.angularXMotion = ConfigurableJointMotion.Free;
		this.J.angularYMotion = ConfigurableJointMotion.Free;
		this.J.angularZMotion = ConfigurableJointMotion.Free;
		// Position locked, rotation free, so the end behaves like a ball joint at connectAnchor.
		this.J.xMotion = ConfigurableJointMotion.Locked;
		this.J.yMotion = ConfigurableJointMotion.Locked;
		this.J.zMotion = ConfigurableJointMotion.Locked;
		this.J.projectionMode = JointProjectionMode.PositionAndRotation;
		this.J.enablePreprocessing = false;
		this.J.enableCollision = false;
		// Needs connectedBody set first; the anchor is this end's current position in that body's
		// local space, so the joint holds the present offset.
		this.J.connectedAnchor = this.J.connectedBody.transform.InverseTransformPoint(base.transform.position);
		this.J.breakForce = float.PositiveInfinity;
	}

	public void ReAttach()
	{
		// The cap is kept here because Detach sets it to null.
		tankcapscript pcap = this.cap;
		this.Detach();
		this.Attach(pcap);
	}

	private void OnCollisionEnter(Collision collision)
	{
		// After the first contact with an object on layer 11, collisions between that collider and
		// this one are switched off.
		if (collision.gameObject.layer == 11)
		{
			Physics.IgnoreCollision(collision.collider, this.C);
		}
	}

	/// <summary>
	/// Destroying any segment destroys every segment still present and the graphic.
	/// </summary>
	private void OnDestroy()
	{
		for (int i = 0; i < this.tubes.Count; i++)
		{
			if (this.tubes[i] != null)
			{
				UnityEngine.Object.Destroy(this.tubes[i].gameObject);
			}
		}
		UnityEngine.Object.Destroy(this.Graphic);
	}

	/// <summary>
	/// Hides the graphic, records the slot and parents every segment here at the same pose.
	/// isAttached is cleared before Detach, so RefreshOwnCap already sees both ends free and
	/// empties both own caps.
	/// </summary>
	public void Store(int slot)
	{
		this.Graphic.SetActive(false);
		this.mainPickupable.inIninventory = slot;
		for (int i = 0; i < this.tubes.Count; i++)
		{
			this.tubes[i].transform.parent = base.transform;
			this.tubes[i].transform.position = base.transform.position;
			this.tubes[i].transform.rotation = base.transform.rotation;
		}
		this.T1.isAttached = false;
		this.T2.isAttached = false;
		this.T1.Detach();
		this.T2.Detach();
	}

	/// <summary>
	/// Reverses Store's parenting and sets each segment's inventory slot to 0.
	/// </summary>
	public void UnStore()
	{
		this.Graphic.SetActive(true);
		foreach (tubescript tubescript in this.tubes)
		{
			tubescript.mainPickupable.inIninventory = 0;
			tubescript.transform.parent = null;
		}
	}

	/// <summary>
	/// Other segments move 15 × deltaTime of their distance toward this one per call and are
	/// flagged coiled; e.g. at 60 fps each call closes 25% of the gap.
	/// </summary>
	public void CoilingUp()
	{
		for (int i = 0; i < this.tubes.Count; i++)
		{
			if (!(this.tubes[i].transform == base.transform))
			{
				this.tubes[i].transform.position = Vector3.Lerp(this.tubes[i].transform.position, base.transform.position, Time.deltaTime * 15f);
				this.tubes[i].coiled = true;
			}
		}
	}

	/// <summary>
	/// Eases both own-cap valves toward v at rate pourlerp; with neither end attached it instead
	/// clears both own caps and shuts their valves at once.
	/// </summary>
	public void JustDrain(float v)
	{
		if (!this.T1.isAttached && !this.T2.isAttached)
		{
			this.T1.owncap.Tank = null;
			this.T2.owncap.Tank = null;
			this.T1.owncap.valve = 0f;
			this.T2.owncap.valve = 0f;
			return;
		}
		this.T1.owncap.valve = Mathf.Lerp(this.T1.owncap.valve, v, Time.deltaTime * tubescript.pourlerp);
		this.T2.owncap.valve = Mathf.Lerp(this.T2.owncap.valve, v, Time.deltaTime * tubescript.pourlerp);
	}

	/// <summary>
	/// True only when exactly one end is attached and the free end's own cap has a tank holding
	/// liquid.
	/// </summary>
	public bool CanDrain()
	{
		return (this.T1.isAttached && !this.T2.isAttached && this.T2.owncap.Tank != null && this.T2.owncap.Tank.F.GetAmount() > 0f) || (this.T2.isAttached && !this.T1.isAttached && this.T1.owncap.Tank != null && this.T1.owncap.Tank.F.GetAmount() > 0f);
	}

	/// <summary>
	/// Only a segment with this set runs the tank-to-tank fill in Update.
	/// </summary>
	public bool isMain;

	public float breakForce;

	public Vector3 connectAnchor;

	public bool isAttached;

	public float attachedTime;

	public Rigidbody RB;

	public Collider C;

	public GameObject Graphic;

	public List<tubescript> tubes;

	/// <summary>
	/// Tank cap this end is clipped onto; null while free.
	/// </summary>
	public tankcapscript cap;

	public tubescript T1;

	public tubescript T2;

	private static float pourlerp = 5f;

	public ConfigurableJoint J;

	public pickupable mainPickupable;

	public pickupable p;

	/// <summary>
	/// The cap at this end of the hose; RefreshOwnCap points its Tank at the far end's tank when
	/// only the far end is attached.
	/// </summary>
	public tankcapscript owncap;

	public bool coiled;
}
