/*
 * Drives a trigger-operated cleaning tool. While held, Pressing pulls the trigger angle up and
 * finds what is being aimed at, and Update fires once each time the angle rises past
 * triggerSetAngle. The angle must fall back to triggerResetAngle before the tool can fire again.
 * Each shot spends one unit of ammo and either washes a wash trigger or repairs a part condition
 * that accepts this cleaningType. Update resets the aim and targets every frame, so Pressing must
 * be called each frame to keep them.
 */
using System;
using UnityEngine;

public class spricniscript : MonoBehaviour
{
	public void Pressing(Transform head, bool hand)
	{
		if (hand)
		{
			// Held in hand, the ray starts at the head and follows its view; otherwise it uses the
			// nozzle aim that Update set.
			this.target = head.forward;
			this.start = head;
		}
		this.Pressing(hand);
	}

	public void Pressing(bool hand)
	{
		this.pressing = true;
		this.currentAngle = Mathf.Lerp(this.currentAngle, this.triggerMaxAngle, this.angleSpeed * Time.deltaTime);
		if (Physics.Raycast(this.start.position, this.target, out this.hit, this.distance, this.LM, QueryTriggerInteraction.Ignore))
		{
			// target becomes the direction from the nozzle to the hit point, which later orients
			// the spray particle.
			this.target = this.hit.point - this.hole.position;
			this.wash = this.hit.collider.GetComponentInParent<washtriggerscript>();
			if (this.wash == null)
			{
				// If the hit object is not washable itself, colliders within washRadius of the hit
				// are searched for one that is.
				this.cols = Physics.OverlapSphere(this.hit.point, this.washRadius, this.washMask);
				for (int i = 0; i < this.cols.Length; i++)
				{
					this.wash = this.cols[i].GetComponentInParent<washtriggerscript>();
					if (this.wash != null)
					{
						break;
					}
				}
			}
			if (this.wash == null)
			{
				this.slot = this.hit.collider.GetComponentInParent<partslotscript>();
				// A part in a slot is tried first, but only if its condition accepts this cleaning
				// type; otherwise the condition on the hit object, or one forwarded from it, is
				// used.
				if (this.slot != null && this.slot.part != null)
				{
					this.condition = this.slot.part.condition;
					if (this.condition != null && !this.condition.CanRepair(this.cleaningType))
					{
						this.condition = null;
					}
				}
				if (this.condition == null)
				{
					this.condition = this.hit.collider.GetComponentInParent<partconditionscript>();
					if (this.condition == null)
					{
						this.conditionforward = this.hit.collider.GetComponentInParent<partconditionforward>();
						if (this.conditionforward != null)
						{
							this.condition = this.conditionforward.condition;
						}
					}
				}
			}
		}
	}

	private void Update()
	{
		if (!this.pressing)
		{
			this.currentAngle = Mathf.Lerp(this.currentAngle, 0f, this.angleSpeed * Time.deltaTime);
		}
		// Fires once on the rising edge. Example: with a set angle of 20 and a reset angle of 5,
		// the angle must pass 20 while increasing, then drop to 5 before another shot.
		if (this.currentAngle >= this.triggerSetAngle && this.lastAngle < this.currentAngle && !this.triggered)
		{
			this.triggered = true;
			this.Fire();
		}
		if (this.triggered && this.currentAngle <= this.triggerResetAngle)
		{
			this.triggered = false;
			mainscript.PlayClipAtPoint(this.triggerReset, base.transform.position, this.volumeReset, mainscript.AudioPriorities[2]);
		}
		// invert flips the sign of the trigger's X rotation.
		this.trigger.localEulerAngles = new Vector3(this.invert ? (-this.currentAngle) : this.currentAngle, 0f, 0f);
		this.lastAngle = this.currentAngle;
		this.pressing = false;
		this.target = this.hole.forward;
		this.start = this.hole;
		this.wash = null;
		this.condition = null;
	}

	private void Fire()
	{
		if (this.ammo.GetAmmo() <= 0f)
		{
			return;
		}
		// The spray particle and sound play even when nothing was hit; only empty ammo stops the
		// shot.
		UnityEngine.Object.Instantiate<GameObject>(this.particle, this.hole.position, Quaternion.LookRotation(this.target), base.transform);
		mainscript.PlayClipAtPoint(this.triggerSet, base.transform.position, this.volumeSet, mainscript.AudioPriorities[2]);
		if (this.wash != null)
		{
			if (this.wash.CanWash(this.cleaningType))
			{
				this.wash.Wash(this.cleaningType, this.gain, null);
				UnityEngine.Object.Instantiate<GameObject>(this.particle2, this.hit.point, Quaternion.LookRotation(this.hit.normal), this.hit.transform);
			}
		}
		else if (this.condition != null && this.condition.CanRepair(this.cleaningType))
		{
			this.condition.Repair(this.cleaningType, this.gain);
			UnityEngine.Object.Instantiate<GameObject>(this.particle2, this.hit.point, Quaternion.LookRotation(this.hit.normal), this.hit.transform);
		}
		// One unit of ammo is spent per shot, whether or not anything was cleaned.
		this.ammo.Decrease(1f, true);
	}

	public int cleaningType;

	public ls.w text;

	public float angleSpeed;

	public float triggerMaxAngle;

	public float triggerSetAngle;

	public float triggerResetAngle;

	public bool invert;

	public Transform trigger;

	public GameObject particle;

	public GameObject particle2;

	public Transform hole;

	public AudioClip triggerSet;

	public AudioClip triggerReset;

	public float volumeSet;

	public float volumeReset;

	public LayerMask LM;

	public float gain;

	public ammoscript ammo;

	public float currentAngle;

	public bool triggered;

	public bool pressing;

	public float distance;

	private float lastAngle;

	private Vector3 target;

	private Transform start;

	private partconditionforward conditionforward;

	private partconditionscript condition;

	private partslotscript slot;

	private washtriggerscript wash;

	private Collider[] cols;

	public float washRadius;

	public LayerMask washMask;

	private RaycastHit hit;
}
