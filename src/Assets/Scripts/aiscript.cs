/*
 * Each frame on the host or in single play, Think chooses one stimulus and sets state and
 * targetPos, then Act turns and moves the body toward targetPos or away from it. A stimulus passed
 * in through overRideStimul is used once and cleared, beating whatever the senses report that
 * frame. With nothing sensed for memoryTime seconds the animal wanders to random nearby points.
 * Once Die has run, Update does nothing more.
 */
using UnityEngine;

// A small animal's brain (the rabbit's, nyulscript): from what its sensoryscript senses, or the threat
// breakablescript hands it when it is shot (overRideStimul), it idles, wanders or flees; while evil
// (nyulscript.GetEvil) it chases and bites the player instead. Runs where this game is the host or alone.
public class aiscript : MonoBehaviour
{
    public enum aiState { idle, wander, flee, chase, attack, dead }

    [Header("Settings")]
    public sensoryscript senses;
    public Rigidbody RB;
    public AudioSource source;
    public AudioClip[] dieClips;
    public float walkSpeed = 1f;
    public float runSpeed = 6f;
    public float turnSpeed = 8f;
    public float fleeValue = 0.5f;
    public float memoryTime = 3f;
    public float wanderRadius = 5f;
    public float wanderInterval = 6f;
    public float attackDistance = 0.7f;
    public float attackInterval = 1f;
    public float attackDamage = 5f;
    public float evilTime = 30f;
    public float speedModifier = 1f;

    [Header("Set in script")]
    public aiState state;
    public stimul overRideStimul;
    public Vector3 targetPos;
    public bool evil;
    public float evilUntil;
    /// <summary>
    /// These start far in the past so the first checks against memoryTime, wanderInterval and
    /// attackInterval pass at once.
    /// </summary>
    public float lastSensedTime = -1000f;
    public float lastWanderTime = -1000f;
    public float lastAttackTime = -1000f;

    private void Awake()
    {
        // Missing references are looked up here; targetPos starts at the animal's own position, so
        // the first Act has no direction to turn to.
        if (senses == null) senses = GetComponentInChildren<sensoryscript>();
        if (RB == null) RB = GetComponent<Rigidbody>();
        targetPos = transform.position;
    }

    private void Update()
    {
        if (state == aiState.dead)
        {
            return;
        }
        // On clients both Think and Act are skipped.
        if (syncScript.IsHostOrSingle())
        {
            Think();
            Act(Time.deltaTime);
        }
    }

    public void Think()
    {
        // Evil ends once Time.time passes evilUntil; the float.MaxValue that GetEvil(true) sets is
        // never passed.
        if (evil && Time.time > evilUntil)
        {
            evil = false;
        }
        // An override stimulus wins outright and is cleared, so it counts for this Think only.
        // Otherwise the threat with the highest value among the living senses' stimuli is taken;
        // on a tie the first one found is kept.
        stimul best = overRideStimul;
        overRideStimul = null;
        if (best == null && senses != null && senses.alive)
        {
            foreach (stimul st in senses.stimuls)
            {
                if (st != null && st.tipus == stimulType.threat && (best == null || st.value > best.value))
                {
                    best = st;
                }
            }
        }
        if (best != null)
        {
            lastSensedTime = Time.time;
            targetPos = best.pos;
            // When evil it chases even a strong threat. Otherwise a value of at least fleeValue
            // makes it flee (0.6 with the default 0.5), and a weaker threat makes it idle unless
            // it is already fleeing, so a flight goes on until nothing has been sensed for
            // memoryTime seconds.
            if (evil)
            {
                state = aiState.chase;
            }
            else if (best.value >= fleeValue)
            {
                state = aiState.flee;
            }
            else if (state != aiState.flee)
            {
                state = aiState.idle;
            }
        }
        else if (Time.time - lastSensedTime > memoryTime)
        {
            // A new wander point is picked on entering wander and then every wanderInterval
            // seconds, within wanderRadius of the current position on the horizontal plane. A
            // radius of zero or less makes it idle instead; otherwise, between picks, the current
            // wander goes on.
            if (wanderRadius > 0f && (state != aiState.wander || Time.time - lastWanderTime > wanderInterval))
            {
                lastWanderTime = Time.time;
                Vector2 r = Random.insideUnitCircle * wanderRadius;
                targetPos = transform.position + new Vector3(r.x, 0f, r.y);
                state = aiState.wander;
            }
            else if (wanderRadius <= 0f)
            {
                state = aiState.idle;
            }
        }
        // Chase and attack switch each Think on the horizontal distance to targetPos, and bites
        // are limited to one per attackInterval.
        if (state == aiState.chase || state == aiState.attack)
        {
            Vector3 to = targetPos - transform.position;
            to.y = 0f;
            state = to.magnitude <= attackDistance ? aiState.attack : aiState.chase;
            if (state == aiState.attack && Time.time - lastAttackTime >= attackInterval)
            {
                lastAttackTime = Time.time;
                Bite();
            }
        }
    }

    private void Bite()
    {
        fpscontroller pl = mainscript.s != null ? mainscript.s.player : null;
        // The bite lands only if the player's own position is within twice attackDistance, checked
        // apart from targetPos, which is where the threat was last sensed.
        if (pl != null && (pl.transform.position - transform.position).magnitude <= attackDistance * 2f)
        {
            pl.survival.Damage(attackDamage, true);
        }
    }

    private void Act(float _dt)
    {
        Vector3 dir = targetPos - transform.position;
        dir.y = 0f;
        float speed = 0f;
        // Idle, attack and dead leave the speed at zero, wander stops within 0.3 of its point, and
        // flee reverses the direction so it runs straight away from targetPos.
        switch (state)
        {
            case aiState.wander:
                speed = dir.magnitude > 0.3f ? walkSpeed : 0f;
                break;
            case aiState.chase:
                speed = runSpeed;
                break;
            case aiState.flee:
                speed = runSpeed;
                dir = -dir;
                break;
        }
        // A zero vector normalizes to zero, so when there is no direction the rotation step is
        // skipped rather than LookRotation getting a zero vector.
        dir = dir.normalized;
        if (dir != Vector3.zero)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir, Vector3.up), Mathf.Clamp01(turnSpeed * _dt));
        }
        Vector3 v = dir * speed * speedModifier;
        // A dynamic body gets the horizontal velocity while its vertical speed is kept, so gravity
        // still acts; a kinematic or missing body is moved through the transform instead.
        if (RB != null && !RB.isKinematic)
        {
            RB.velocity = new Vector3(v.x, RB.velocity.y, v.z);
        }
        else
        {
            transform.position += v * _dt;
        }
    }

    // Dead as loaded from a save: no cry.
    public void StartDie()
    {
        Die(false);
    }

    public void Die(bool _sound)
    {
        // Later calls do nothing once it is dead.
        if (state == aiState.dead)
        {
            return;
        }
        state = aiState.dead;
        evil = false;
        overRideStimul = null;
        if (senses != null)
        {
            // Dead senses are no longer read by Think, and nyulscript stops counting the rabbit as
            // alive.
            senses.alive = false;
        }
        if (RB != null)
        {
            // Horizontal motion stops but falling goes on, and gravity is switched on so the body
            // drops.
            RB.velocity = new Vector3(0f, RB.velocity.y, 0f);
            RB.useGravity = true;
        }
        if (_sound && source != null && dieClips != null && dieClips.Length > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so every index is valid.
            source.PlayOneShot(dieClips[Random.Range(0, dieClips.Length)]);
        }
    }
}
