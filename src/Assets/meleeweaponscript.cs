/*
 * Drives a hand-held melee weapon each frame: it eases the holder's hand targets toward a pose per
 * attack type and, while the player's weapon handling reports an attack, checks a box at Trigger
 * for hits. A hit on another object root either sends scaled damage to a networked player or
 * pushes the struck body, spawns particles chosen by surface, and digs, breaks, explodes or calls
 * Shot through the hit's save component or its parents. T's previous position in lastT gives the
 * swing's direction and speed. One hit sound plays per swing at the last recorded hit point after
 * a short delay.
 */
using UnityEngine;

public class meleeweaponscript : MonoBehaviour
{
    public pickupable p;
    public Transform[] LHs;
    public Transform[] RHs;
    public RuntimeAnimatorController AnimationController;
    /// <summary>
    /// Enum values index LHs and RHs, so pose arrays follow this order; a type past an array's
    /// length leaves that hand where it is.
    /// </summary>
    public enum attackType { idle, front, left, right, up, stab }

    public attackType currentAttackType;

    public float attackVolume;
    public AudioClip[] attackClips;
    public weaponhandlingscript handling;
    public LayerMask mask;
    public float FcurrentForce;
    public float shovelSpeed = 0;
    public float speed;
    public float force;

    public float damage;
    public float damageTank;

    /// <summary>
    /// Shared by all weapons and applied only to damage sent to networked players.
    /// </summary>
    public static float playerDamageMultiplier = 0.25f;

    public float allparticle;
    public float spark;
    public float sand;
    public float blood;
    public float plant;
    public float wood;
    public bool hurtFood;

    public Vector3 currentForce;

    public Transform Trigger;
    public Transform T;
    public Vector3 lastT;

    private Rigidbody r;

    public int sparknum;
    public bool hasToSound;
    public bool sounded;
    float nextSoundTime;
    float attackedTime;
    Vector3 V;
    mainscript.soundHitType hitType;

    private void Update()
    {
        // Outside the right hand handling is null, which forces the idle type each frame.
        handling = p.inRightHand ? mainscript.s.player.meleeWeaponHandle : null; // the player's hand that holds it swings it
        if ((int)currentAttackType < RHs.Length)
        {
            // Position eases at rate 16 and rotation at 8; at 60 fps a frame closes about 27% and
            // 13% of the remaining gap.
            p.RightHandPos.position = Vector3.Lerp(p.RightHandPos.position, RHs[(int)currentAttackType].position, Time.deltaTime * 16);
            p.RightHandPos.rotation = Quaternion.Lerp(p.RightHandPos.rotation, RHs[(int)currentAttackType].rotation, Time.deltaTime * 8);
        }

        if ((int)currentAttackType < LHs.Length)
        {
            p.LeftHandPos.position = Vector3.Lerp(p.LeftHandPos.position, LHs[(int)currentAttackType].position, Time.deltaTime * 16);
            p.LeftHandPos.rotation = Quaternion.Lerp(p.LeftHandPos.rotation, LHs[(int)currentAttackType].rotation, Time.deltaTime * 8);
        }

        if (handling)
        {
            if (handling.isAttacking)
            {
                // OverlapBox takes half extents, so the box spans twice Trigger.localScale on each
                // axis; trigger colliders are included.
                foreach (var item in Physics.OverlapBox(Trigger.position, Trigger.localScale, Trigger.rotation, mask, QueryTriggerInteraction.Collide)) //collide
                {
                    // Comparing roots skips the holder's own colliders.
                    if (item.transform.root != transform.root) //если не свое
                    {
                        if (syncScript.IsConnected())
                        {
                            mpplayerscript MP = item.GetComponentInParent<mpplayerscript>();
                            if (MP != null)
                            {
                                if (item.gameObject.layer == 9) //если игрок
                                {
                                    // Per-frame damage is damage * deltaTime * 0.25 by default;
                                    // damage 40 gives 10 per second. continue skips all other
                                    // effects for that collider.
                                    syncScript.s.SendDmgPlayer(MP, damage * Time.deltaTime * playerDamageMultiplier);
                                    continue;
                                }
                            }
                        }
                        // A player-layer collider that was not handled as a networked player gets
                        // no effect.
                        if (item.gameObject.layer != 9) //если предмет
                        {
                            Vector3 C = item.ClosestPointOnBounds(T.position);
                            r = item.GetComponentInParent<Rigidbody>();
                            tosaveitemscript SI = item.GetComponentInParent<tosaveitemscript>();
                            // Averages the swing direction scaled by force with the raw
                            // displacement, halves it and scales by deltaTime; moving 0.1 along x
                            // with force 100 at dt 0.02 gives about 1.0. A still T gives zero.
                            currentForce = (((T.position - lastT).normalized * force) + (T.position - lastT)) * 0.5f * Time.deltaTime;
                            FcurrentForce = currentForce.magnitude;
                            if (r != null)
                            {
                                // Force is skipped for items recently unburied; if the body
                                // carries a different save component, that one replaces SI for the
                                // rest of this hit and no force is applied.
                                if ((SI != null && !SI.IsRecentlyUnburied()) || SI == null)
                                {
                                    tosaveitemscript bodySI = r.GetComponent<tosaveitemscript>();
                                    if (bodySI != null && bodySI != SI)
                                    {
                                        SI = bodySI;
                                    }
                                    else
                                    {
                                        r.AddForce(currentForce);
                                    }
                                }
                            }

                            // Particle count grows with swing strength, then each surface branch
                            // scales it by its own multiplier.
                            sparknum = (int)Random.Range(allparticle * FcurrentForce, (allparticle * FcurrentForce) * Random.Range(0.9f, 1.1f));

                            if (item.gameObject.layer == 17) //если песок
                            {
                                mainscript.s.Particle(mainscript.particle.sand, C, T.position - C, (int)(sparknum * sand));
                                hitType = mainscript.soundHitType.sand;

                            }
                            else if (item.gameObject.layer == 23) //если стекло
                            {
                                // Glass sets only the sound type and spawns no particles.
                                hitType = mainscript.soundHitType.glass;

                            }
                            else if (item.gameObject.CompareTag("Flesh")) //если плоть
                            {
                                mainscript.s.Particle(mainscript.particle.blood, C, T.position - C, (int)(sparknum * blood));
                                hitType = mainscript.soundHitType.blood;
                            }
                            else if (item.gameObject.CompareTag("Plant")) //если растение
                            {
                                mainscript.s.Particle(mainscript.particle.plant, C, T.position - C, (int)(sparknum * plant));
                                hitType = mainscript.soundHitType.plant;
                            }
                            else if (item.gameObject.CompareTag("Wood")) //если дерево
                            {
                                mainscript.s.Particle(mainscript.particle.wood, C, T.position - C, (int)(sparknum * wood));
                                hitType = mainscript.soundHitType.wood;
                            }
                            else //если металл или непонять что
                            {
                                mainscript.s.Particle(mainscript.particle.spark, C, T.position - C, (int)(sparknum * spark));
                                hitType = mainscript.soundHitType.metal;
                            }




                            // Digging takes priority: with a nonzero shovelSpeed on a buried or
                            // just-unburied item, only UpdBuried runs.
                            if (shovelSpeed!=0 && SI!=null && (SI.buried || SI.IsRecentlyUnburied()))
                            {
                                SI.UpdBuried(shovelSpeed);                               
                            }
                            else if (SI != null)
                            {
                                if (SI.GetComponent<breakablescript>())
                                {
                                    breakablescript B = SI.GetComponent<breakablescript>();
                                    // With decreaseAfterAttack the damage is per second; otherwise
                                    // the full amount lands on every overlapping frame.
                                    B.TryBreak(B.decreaseAfterAttack ? damage * Time.deltaTime : damage);
                                }


                                if (SI.GetComponent<tankscript>())
                                {
                                    tankscript t = SI.GetComponent<tankscript>();
                                    // damageTank serves both tanks and explosives.
                                    t.TryExplode(damageTank, false);
                                }
                                if (SI.GetComponent<explosivescript>())
                                {
                                    explosivescript t = SI.GetComponent<explosivescript>();
                                    t.TryExplode(damageTank);
                                }

                                if (hurtFood ==true)
                                {
                                    ediblescript t = SI.GetComponent<ediblescript>();
                                    if (t != null)
                                    {
                                        t.Shot(true);
                                    }
                                }
                            }
                            else
                            {
                                // Without a save component, the effects are looked up on the
                                // collider's parents instead.
                                breakablescript B = item.GetComponentInParent<breakablescript>();
                                if (B != null)
                                {
                                    B.TryBreak(B.decreaseAfterAttack ? damage * Time.deltaTime : damage);
                                }

                                tankscript tank = item.GetComponentInParent<tankscript>();
                                if (tank != null)
                                {
                                    tank.TryExplode(damageTank, false);
                                }
                                explosivescript explosive = item.GetComponentInParent<explosivescript>();
                                if (explosive != null)
                                {
                                    explosive.TryExplode(damageTank);
                                }

                                if (hurtFood == true)
                                {
                                    ediblescript edible = item.GetComponentInParent<ediblescript>();
                                    if (edible != null)
                                    {
                                        edible.Shot(true);
                                    }
                                }
                            }
                            
                            // The hit point keeps updating until this swing's sound has played.
                            if (!sounded)
                            {
                                hasToSound = true;
                                V = C;
                            }
                        }
                        
                    }
                }
            }
            else
            {
                // While not attacking, attackedTime follows the clock, so during a swing Time.time
                // - attackedTime is the swing's length.
                sounded = false;
                attackedTime = Time.time;
            }
        }
        else
        {
            currentAttackType = attackType.idle;
        }

        // Updated every frame, even when idle, so the next displacement always spans one frame.
        lastT = T.position;

        if (hasToSound)
        {
            // The clip starts only once the swing is past 0.125 s and the previous clip has
            // finished, since nextSoundTime adds its length; hitType indexes both meleeHitSounds
            // and hitVolume.
            if (!sounded && Time.time > nextSoundTime && Time.time - attackedTime > 0.125f) //сработает 1 раз после того как отпадет звук
            {
                sounded = true;
                // The integer Random.Range excludes its upper bound, so any clip in the set can be
                // picked.
                int t = Random.Range(0, mainscript.s.meleeHitSounds[(int)hitType].a.Length);
                nextSoundTime = Time.time + mainscript.s.meleeHitSounds[(int)hitType].a[t].length;
                mainscript.PlayClipAtPoint(mainscript.s.meleeHitSounds[(int)hitType].a[t], V, mainscript.hitVolume[(int)hitType], mainscript.AudioPriorities[7]);
                hasToSound = false;
            }
        }
    }
}
