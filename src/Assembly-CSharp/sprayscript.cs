/*
 * Drives a spray-paint can. While the trigger is held, Fire opens a valve, uses up paint and tints
 * the part being aimed at, and Update turns the valve opening into particle emission and sound.
 * Fire sets firing on each frame it is called and Update clears it, so the valve stays open only
 * while Fire keeps being called. The painted target is found by raycast, trying part-condition,
 * forwarding and pickup components in turn. At start, a host or single-player can takes a random
 * color from its allowed types or fixed colors.
 */
using System;
using UnityEngine;

public class sprayscript : MonoBehaviour
{
	public bool Equipped_CanPaint(Transform head)
	{
		// Checks before firing whether the looked-at object accepts paint; only direct condition
		// components and pickups are tried here, not forwarders.
		if (this.hasPaint && Physics.Raycast(head.position, head.forward, out this.hit, this.distance, this.lm))
		{
			this.condition = this.hit.collider.GetComponentInParent<partconditionscript>();
			if (this.condition == null)
			{
				this.pickup = this.hit.collider.GetComponentInParent<pickupable>();
				if (this.pickup != null)
				{
					this.condition = this.pickup.condition;
				}
			}
			if (this.condition != null)
			{
				return this.condition.CanPaint();
			}
		}
		return false;
	}

	public void Fire(Transform head)
	{
		this.firing = true;
		// The valve eases toward 1 at valveSpeed, so spray strength builds over several frames.
		this.valve = Mathf.Lerp(this.valve, 1f, Time.deltaTime * this.valveSpeed);
		if (this.ammo.GetAmmo() <= 0f)
		{
			return;
		}
		this.ammo.Decrease(this.paintLoss * this.valve * Time.deltaTime, true);
		// Held in the right hand, the ray follows the head; otherwise it follows the nozzle.
		if (this.P.inRightHand)
		{
			this.dir = head;
		}
		else
		{
			this.dir = this.hole;
		}
		if (Physics.Raycast(this.dir.position, this.dir.forward, out this.hit, this.distance, this.lm))
		{
			this.condition = this.hit.collider.GetComponentInParent<partconditionscript>();
			if (this.condition == null)
			{
				this.fwd = this.hit.collider.GetComponentInParent<partconditionforward>();
				if (this.fwd != null)
				{
					this.condition = this.fwd.condition;
				}
			}
			if (this.condition == null)
			{
				this.pickup = this.hit.collider.GetComponentInParent<pickupable>();
				if (this.pickup != null)
				{
					this.condition = this.pickup.condition;
				}
			}
			if (this.condition != null)
			{
				// Blend strength falls with distance: InverseLerp(distance, 1, d) is 1 at 1 unit
				// or closer and 0 at full range. Example: range 5 and a hit at 3 give 0.5 times
				// colorLerp times deltaTime.
				this.condition.Paint(Color.Lerp(this.condition.color, this.color.color, this.colorLerp * Time.deltaTime * Mathf.InverseLerp(this.distance, 1f, this.hit.distance)));
			}
			// Particles aim at the hit point; without a hit they take the nozzle's rotation.
			this.particle.transform.rotation = Quaternion.LookRotation(this.hit.point - this.particle.transform.position, this.hole.up);
			return;
		}
		this.particle.transform.rotation = this.hole.rotation;
	}

	private void FStart()
	{
		if (this.started)
		{
			return;
		}
		this.started = true;
		// The module structs are cached once, and setting their properties writes through to the
		// particle system.
		this.em = this.particle.emission;
		this.main = this.particle.main;
		this.main.customSimulationSpace = mainscript.s.TCustomSpaceMain;
	}

	private void Start()
	{
		this.FStart();
		if (!this.color.set && syncScript.IsHostOrSingle())
		{
			this.SelectRandomColor();
		}
		this.UpdColor();
	}

	private void OnDestroy()
	{
		if (this.cmaterial != null)
		{
			UnityEngine.Object.Destroy(this.cmaterial);
		}
	}

	public void UpdColor()
	{
		this.FStart();
		this.main.startColor = this.color.color;
		if (this.cmaterial == null)
		{
			this.cmaterial = new Material(this.R.material);
		}
		this.R.material.color = this.color.color;
	}

	public void SelectRandomColor()
	{
		int colorSource = -1;
		int colorIndex = -1;
		int typeIndex = -1;
		int typeColorIndex = -1;
		if (this.colorTypes.Length != 0)
		{
			if (this.colors.Length != 0)
			{
				// When both sources exist, Range(0,10) <= 1 picks the fixed colors 2 times in 10
				// and the typed colors otherwise.
				if (UnityEngine.Random.Range(0, 10) <= 1)
				{
					colorSource = 1;
				}
				else
				{
					colorSource = 0;
				}
			}
			else
			{
				colorSource = 0;
			}
			typeIndex = UnityEngine.Random.Range(0, this.colorTypes.Length);
			// The chosen type name is looked up among the condition materials; on a match,
			// typeIndex becomes that material's index and a random color within it is chosen.
			for (int i = 0; i < mainscript.s.conditionmaterials.Count; i++)
			{
				if (mainscript.s.conditionmaterials[i].tipus == this.colorTypes[typeIndex])
				{
					typeIndex = i;
					typeColorIndex = UnityEngine.Random.Range(0, mainscript.s.conditionmaterials[i].colors.Count);
					break;
				}
			}
		}
		if (this.colors.Length != 0)
		{
			if (this.colorTypes.Length == 0)
			{
				colorSource = 1;
			}
			colorIndex = UnityEngine.Random.Range(0, this.colors.Length);
		}
		if (colorSource == 0)
		{
			if (typeIndex != -1)
			{
				this.color.color = mainscript.s.conditionmaterials[typeIndex].colors[typeColorIndex];
			}
		}
		else
		{
			this.color.color = this.colors[colorIndex];
		}
		// Alpha is forced to fully opaque.
		this.color.color.a = 1f;
		// In a networked game, the chosen color is sent on through the color component.
		if (syncScript.IsConnected())
		{
			this.color.SColor();
		}
	}

	private void Update()
	{
		this.hasPaint = (this.ammo.GetAmmo() > 0f);
		if (this.hasPaint)
		{
			if (this.valve > 0f)
			{
				this.em.enabled = true;
				// Emission rate and volume scale with the valve opening.
				this.em.rateOverTime = this.valve * this.rate;
				if (!this.Saudio.isPlaying)
				{
					this.Saudio.Play();
				}
				this.Saudio.volume = this.valve * this.maxVolume;
			}
			else
			{
				this.em.enabled = false;
				this.Saudio.Stop();
			}
		}
		else
		{
			this.em.enabled = false;
			this.Saudio.Stop();
		}
		// With no Fire this frame, the valve eases back toward 0, so emission and volume fade
		// rather than stop at once.
		if (!this.firing)
		{
			this.valve = Mathf.Lerp(this.valve, 0f, Time.deltaTime * this.valveSpeed);
		}
		this.firing = false;
	}

	public Rigidbody RB;

	public ls.w text;

	public float startSpeed;

	public float amount;

	public Transform hole;

	public float distance;

	public LayerMask lm;

	public float colorLerp;

	public Renderer R;

	public pickupable P;

	public AudioSource Saudio;

	public float maxVolume;

	public colorscript color;

	public ParticleSystem particle;

	public float rate;

	public float valve;

	public float valveSpeed;

	public float paintLoss;

	public ammoscript ammo;

	public bool firing;

	private partconditionscript condition;

	private pickupable pickup;

	public bool hasPaint;

	private RaycastHit hit;

	public bool canPaint;

	private Transform dir;

	private partconditionforward fwd;

	private ParticleSystem.EmissionModule em;

	private ParticleSystem.MainModule main;

	private bool started;

	private Material cmaterial;

	public string[] colorTypes;

	public Color[] colors;
}
