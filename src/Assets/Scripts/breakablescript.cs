/*
 * Gives an object damage thresholds for impacts, triggers, shots and explosions, and breaks it
 * when a hit reaches the remaining health. Each source is reduced to a force and compared in
 * TryBreak, or against shootHealth or explosionHealth when shootDifferent or explosionDifferent is
 * set. Break runs once per object: it zeroes the health values, ejects a seated fpscontroller,
 * drops a pickupable and kills attached AIs. On the host or in single player it also spawns a gib
 * that inherits the buried state. DamageFrom wakes newAI and points its target toward the damage,
 * and Upd rechecks health values changed from elsewhere.
 */
using UnityEngine;

public class breakablescript : MonoBehaviour
{
	/// <summary>
	/// Turns rigidbody speed into force: a 2 kg body at 10 m/s with massModifier 1 gives 10 × 0.25
	/// × 2 = 5.
	/// </summary>
	private static float velocityToMass = 0.25f;
	private static float minSpeed = 2f;
	private static float maxSpeed = 40f;
	public bool onlyVelocity;
	public float massModifier;
	public bool shootDifferent;
	public bool explosionDifferent;
	public float childModifier;
	public breakchilds[] childs;
	public float health;
	public bool decreaseAfterAttack;//if this true use health (or shootHealth) to destroy the object after one or few attacks
	public bool onlyDecreaseAfterAttackIfAbove;
	public float onlyDecreaseAfterAttackIfAboveHealth;
	public float shootHealth;
	public float explosionHealth;
	public GameObject Gib;
	public GameObject reducedGib;
	public bool destroyed;
	public bool noTrigger;
	public bool noCollider;
	public bool noDestroy;
	public bool noShoot;
	public bool sliceOnDestroy;
	public int sliceCuts;

	public AudioClip[] clips;

	public aiscript AI;
	public newAiScript newAI;

    private tosaveitemscript tosave;
	private GameObject spawnedGib;
    private tosaveitemscript spawnedGibtosave;
	private void Start()
	{
        tosave = GetComponent<tosaveitemscript>();
		// Zero is treated as unset and becomes 1, so the mass-based force is not wiped out.
		if(massModifier == 0f)
        {
			massModifier = 1f;
        }
		// Children without ownModifier take childModifier, which they multiply into every force
		// they forward.
		if (childs != null) {
            foreach (breakchilds Q in childs)
            {
                if (Q.ownModifier == false)
                {
                    Q.modifier = childModifier;
                }
            }
        }
	}
	private void OnTriggerEnter(Collider c)
	{
		if (noTrigger)
		{
			return;
		}
		if (c.attachedRigidbody != null)
		{
			TryBreak(c.attachedRigidbody);
		}
	}
	private void OnCollisionEnter(Collision c)
	{
		if (noCollider)
		{
			return;
		}
		if (AI != null || newAI!=null)
		{
			// Objects with an AI ignore collisions with layers 15 and 17.
			if (c.collider.gameObject.layer == 15 || c.collider.gameObject.layer == 17)
            {
				return;
            }
		}
		// _modifier is fixed at 1, so the collision force is the plain relative speed.
		float _modifier = 1f;
		float s = c.relativeVelocity.magnitude * _modifier;
		// With onlyDecreaseAfterAttackIfAbove set, impacts slower than the threshold are dropped
		// entirely, including the AI wake-up done in DamageFrom.
		if(onlyDecreaseAfterAttackIfAbove && s < onlyDecreaseAfterAttackIfAboveHealth)
        {
			return;
        }
		if (c.contactCount > 0)
		{
			DamageFrom(c.GetContact(0).point - transform.position);
		}
		TryBreak(s);
	}
	public void TryBreakShoot(float force, Vector3 dir)
    {
		if (!noShoot)
		{
			DamageFrom(-dir);
			if (AI != null)
			{
				AI.overRideStimul = new stimul(transform.position + (-dir), stimulType.threat, force);
			}
			if (shootDifferent)
			{
				// A shot subtracts from shootHealth either way and breaks the object at force ≥
				// shootHealth; for example, 45 against 30 breaks it and leaves -15, which Break
				// keeps because it only clears positive values.
				if (force >= shootHealth)
				{
					shootHealth -= force;
					Break();
				}
				else
				{
					shootHealth -= force;
					BreakableUpd();
				}
			}
			else
			{
				// Otherwise shots use the shared health and only wear it down when
				// decreaseAfterAttack is set.
				TryBreak(force);
			}
		}
	}
	public void TryBreak(Rigidbody RB)
	{
		float s = 0f;
		if (onlyVelocity)
        {
			s = RB.velocity.magnitude * velocityToMass;
		}
		else
        {
			s = RB.velocity.magnitude * velocityToMass * RB.mass * massModifier;
		}
		DamageFrom(RB.position - transform.position);
		TryBreak(s);
	}
	public void TryBreak(float force)
	{
		// Without decreaseAfterAttack a weaker hit leaves health unchanged, so only a single hit
		// of at least health breaks the object.
		if (force >= health)
		{
			Break();
		}
		else if (decreaseAfterAttack)
		{
			health -= force;
			BreakableUpd();
		}
	}
	public void TryBreakExplosion(float force)
    {
		if (explosionDifferent)
		{
			if (force >= explosionHealth)
			{
				explosionHealth -= force;
				Break();
			}
			else
			{
				explosionHealth -= force;
				BreakableUpd();
			}
		}
		else
		{
			TryBreak(force);
		}
	}
	public void Break()
	{
		// Once destroyed, further hits and Upd calls return here, so no second gib or sound is
		// produced.
		if(destroyed)
        {
			return;
        }
		// Remaining health values are clamped to zero so that both sync and Upd read the object as
		// broken.
		if(health > 0f)
        {
			health = 0f;
        }
		if(shootHealth > 0f)
        {
			shootHealth = 0f;
        }
		if(explosionHealth > 0f)
        {
			explosionHealth = 0f;
        }
		BreakableUpd();
		// A player seated inside is ejected at their own position before the object goes.
		fpscontroller a = GetComponentInChildren<fpscontroller>();
		if(a != null && a.seat != null)
        {
			a.GetOut(a.transform.position, true);
        }
		if (GetComponent<pickupable>() != null)
		{
			GetComponent<pickupable>().Drop2();
		}
		if(AI != null)
        {
			AI.Die(true);
        }
		if(newAI != null)
        {
			newAI.Die(true);
        }
        destroyed = true;
		if (syncScript.IsHostOrSingle())
		{
			// The reduced gib is preferred when that setting is on and one is assigned; otherwise
			// the full Gib is used if set.
			if (settingsscript.s.S.BReducedGibs && reducedGib != null)
			{
				spawnedGib = Instantiate(reducedGib, transform.position, transform.rotation);
            }
			else if (Gib != null)
			{
				spawnedGib = Instantiate(Gib, transform.position, transform.rotation);
			}

            if (spawnedGib != null)
            {
                spawnedGibtosave = spawnedGib.GetComponent<tosaveitemscript>();
                // The gib's own save component copies the buried flag, while its child pieces are
                // buried through Bury.
                if (spawnedGibtosave != null)
                {
                    spawnedGibtosave.FStart();
                    if (tosave != null && tosave.buried)
                    {
                        spawnedGibtosave.buried = true;
                    }
                }
                gibscript GS = spawnedGib.GetComponent<gibscript>();
                if (GS != null)
                {
                    if (GS.childs != null)
                    {
                        for (int i = 0; i < GS.childs.Length; i++)
                        {
                            spawnedGibtosave = GS.childs[i].GetComponent<tosaveitemscript>();
                            if (spawnedGibtosave != null)
                            {
                                if (tosave != null)
                                {
                                    if (tosave.buried)
                                    {
                                        spawnedGibtosave.Bury();
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        if (clips != null && clips.Length > 0)
        {
            mainscript.PlayClipAtPoint(clips[UnityEngine.Random.Range(0, clips.Length)], transform.position, 1f, mainscript.AudioPriorities[6]);
        }
        if (sliceOnDestroy)
        {
            randomSlice.Slicc(gameObject, sliceCuts, 0f);
        }
        // noDestroy keeps the GameObject after breaking, and the destroyed flag still blocks
        // further breaks.
        if (!noDestroy)
        {
            Destroy(gameObject);
        }

    }
	private void DamageFrom(Vector3 _dir)
    {
		// Only newAI reacts: it is woken and its target is placed 5 units from it along the damage
		// direction.
		if(newAI != null)
        {
			newAI.sleeping = false;
			newAI.target.position = newAI.transform.position + _dir.normalized * 5;
		}
    }
	public void BreakableUpd()
	{
		// Nothing is sent when not connected.
		if (!syncScript.IsConnected())
		{
			return;
		}
		if (tosave != null)
		{
			tosave.BreakableUpd();
		}
	}
	public void Upd()
	{
		// Breaks when any tracked health is at or below zero; shootHealth and explosionHealth only
		// count when their separate mode is on.
		if (health <= 0f || (shootDifferent && shootHealth <= 0) || (explosionDifferent && explosionHealth <= 0))
		{
			Break();
		}
	}
}
