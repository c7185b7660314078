/*
 * Moves a held tool's model onto the surface it is aimed at, and drives scrubbing sound and
 * particles from how fast the model slides across that surface. Use is called from outside with
 * the aiming transforms. It sets the per-frame flags scrubbing, touching and touchingT, and moves
 * the model. Update reads those flags, then clears them all at its end, so the effect lasts only
 * while Use keeps being called. When not scrubbing, Update stops sound and particles and eases the
 * model back to the equip position. Start caches the emission modules that Update writes.
 */
using UnityEngine;

public class objSlideOnColliderScript : MonoBehaviour
{
    public Transform modelEquipPos;
    public Transform modelDefPos;
    public Transform model;
    public LayerMask LM;
    public float posLerp;
    public float rotLerp;
    public float distance;
    public float modelDistfromCollider;
    public bool doingWork;
    public bool disabled;
    public bool scrubbing;
    public bool equipped;
    public bool touching;
    /// <summary>
    /// Target pose computed by Use, which the lerps in Use and Update ease the model toward.
    /// </summary>
    Vector3 pos;
    Quaternion rot;
    RaycastHit hit;

    public Transform touchingT;
    /// <summary>
    /// Offset of the model from the touched transform, so speed measures sliding relative to the
    /// surface even if that object moves.
    /// </summary>
    Vector3 Pos;
    Vector3 lastPos;
    public bool hasSound;
    public AudioSource SSource;
    public float maxVolume;
    public float volumeLerp;
    /// <summary>
    /// Distance moved in one frame, not per second, so it depends on frame rate.
    /// </summary>
    public float speed;
    public float minSpeed;
    public float maxSpeed;
    /// <summary>
    /// 0..1 value scaling both volume and particle rates.
    /// </summary>
    public float force;
    public bool bothWork;
    public bool soundWhenDisabled;
    public bool hasParticle1;
    public ParticleSystem particle;
    public bool hasParticle2;
    public ParticleSystem particle2;
    ParticleSystem.EmissionModule em;
    ParticleSystem.EmissionModule em2;
    ParticleSystem.MainModule main;
    ParticleSystem.MainModule main2;

    public float maxRate;
    public float maxRate2;
    public drotkefescript drotkefe;

    /// <summary>
    /// The flag lasts one frame, because Update clears it. It picks the equip rotation rather than
    /// the default rotation for the idle model.
    /// </summary>
    public void Equipped()
    {
        if (!enabled)
            return;
        equipped = true;
    }

    /// <summary>
    /// Called each frame while the tool is used. Without a hit the model floats in front of ghead
    /// and touching stays false, so Update produces no sliding effects.
    /// </summary>
    public void Use(Transform ghead, Transform head, Transform gyro)
    {
        if (!enabled)
            return;
        scrubbing = true;
        // The ray starts at ghead, points along its forward, reaches at most distance, and only
        // hits layers in LM.
        if(Physics.Raycast(ghead.position,ghead.forward,out hit,distance,LM))
        {
            if (model != null)
            {
                // The model follows gyro while scrubbing; Update parents it back to this transform
                // when idle.
                model.parent = gyro;
                // Offset out along the surface normal so the model sits modelDistfromCollider
                // above the collider instead of inside it.
                pos = hit.point + hit.normal * modelDistfromCollider;

                // Faces the model into the surface. The up hint mixes the head's horizontal
                // forward with the part of ghead's aim that differs from the head's, so the tool
                // twists with where the player looks and points.
                rot = Quaternion.LookRotation(-hit.normal, Vector3.ProjectOnPlane(head.forward, Vector3.up) + Vector3.ProjectOnPlane(ghead.forward, head.forward));
            }
            touchingT = hit.collider.transform;
            touching = true;
        }
        else
        {
            if (model != null)
            {
                // Resting spot with no hit: 0.75 units ahead of ghead and 0.25 below it.
                pos = ghead.position + ghead.forward * 0.75f + -ghead.up * 0.25f;
                rot = modelEquipPos.rotation;
            }
        }
        if (model != null)
        {
            // The factor is posLerp times deltaTime, clamped to 1 by Lerp. For example, posLerp 10
            // at 60 fps gives about 0.17, so each frame covers a sixth of the remaining gap.
            model.position = Vector3.Lerp(model.position, pos, posLerp * Time.deltaTime);
            model.rotation = Quaternion.Slerp(model.rotation, rot, rotLerp * Time.deltaTime);
        }
    }

    

    void Update()
    {
        if (scrubbing)
        {
            if (touching && touchingT != null )
            {
                // Without a model, this object's own transform stands in for the sliding point.
                Pos = model == null? transform.position - touchingT.position :  model.position - touchingT.position;
                speed = (Pos - lastPos).magnitude;
                lastPos = Pos;
                // With minSpeed 0.01 and maxSpeed 0.05, a speed of 0.03 gives force 0.5; anything
                // at or below 0.01 gives 0.
                force = Mathf.InverseLerp(minSpeed, maxSpeed, speed);
                
                if (hasSound)
                {
                    // soundWhenDisabled keeps the scrape audible after Disable.
                    if (soundWhenDisabled || !disabled)
                    {
                        if (!SSource.isPlaying)
                        {
                            SSource.Play();
                        }

                        SSource.volume = Mathf.Lerp(SSource.volume, force * maxVolume, Time.deltaTime * volumeLerp);
                    }
                    else
                    {
                        SSource.Stop();
                    }
                }
                // Once disabled, both emitters are switched off while scrubbing.
                if (disabled)
                {
                    if (hasParticle1)
                        em.enabled = false;
                    if (hasParticle2)
                        em2.enabled = false;
                }
                else
                {
                    // doingWork always drives particle2 and also drives particle1 only with
                    // bothWork. Otherwise particle1 emits, and particle2 gets rate zero but stays
                    // enabled.
                    if (doingWork)
                    {
                        if (hasParticle2)
                        {
                            em2.enabled = true;
                            em2.rateOverTime = maxRate2 * force;
                        }
                        if (bothWork)
                        {
                            if (hasParticle1)
                            {
                                em.enabled = true;
                                em.rateOverTime = maxRate * force;
                            }
                        }
                        else
                        {
                            if (hasParticle1)
                                em.enabled = false;
                        }
                    }
                    else
                    {
                        if (hasParticle1)
                        {
                            em.enabled = true;
                            em.rateOverTime = maxRate * force;
                        }
                        if (hasParticle2)
                        {
                            em2.rateOverTime = 0;
                        }
                    }
                }
            }
            else
            {
                // Scrubbing without contact: the emitters stay enabled at zero rate and the sound
                // fades instead of stopping.
                speed = 0;
                force = 0;
                if (hasParticle1)
                {
                    em.rateOverTime = 0;
                }
                if (hasParticle2)
                {
                    em2.rateOverTime = 0;
                }
                if (hasSound)
                {
                    SSource.volume = Mathf.Lerp(SSource.volume, 0, Time.deltaTime * volumeLerp);
                }
            }
        }
        else
        {
            //turn off particles
            if (hasParticle1)
                em.enabled = false;
            // Switching emission off entirely, not just zeroing the rate.
            if (hasParticle2)
                em2.enabled = false;
            if (hasSound)
            {
                SSource.Stop();
            }
            if (model != null)
            {
                //model back to normal place
                model.parent = transform;
                // Only the rotation depends on equipped; the position always returns to
                // modelEquipPos.
                if (equipped)
                {
                    rot = modelEquipPos.rotation;
                }
                else
                {
                    rot = modelDefPos.rotation;
                }
                model.position = Vector3.Lerp(model.position, modelEquipPos.position, posLerp * Time.deltaTime);
                model.rotation = Quaternion.Slerp(model.rotation, rot, rotLerp * Time.deltaTime);
            }
        }
        // These reset every frame, so Use and Equipped must be called again for the next Update to
        // see them.
        scrubbing = false;
        equipped = false;
        touching = false;
        touchingT = null;
    }

    /// <summary>
    /// The emission and main modules are handles onto the particle systems, so later writes to em
    /// and em2 change the live emitters. Both simulate in the shared custom space from
    /// mainscript.s.
    /// </summary>
    private void Start()
    {
        if (hasParticle1)
        {
            em = particle.emission;
            main = particle.main;
            main.customSimulationSpace = mainscript.s.TCustomSpaceMain;
        }

        if (hasParticle2)
        {
            em2 = particle2.emission;
            main2 = particle2.main;
            main2.customSimulationSpace = mainscript.s.TCustomSpaceMain;
        }
    }

    /// <summary>
    /// Forwards to drotkefe if set, then marks this tool disabled; nothing in this class sets
    /// disabled back to false.
    /// </summary>
    public void Disable()
    {
        if (drotkefe != null)
        {
            drotkefe.Disable();
        }
        disabled = true;
    }

    /// <summary>
    /// Hides the model together with the component, and OnEnable shows it again.
    /// </summary>
    private void OnDisable()
    {
        if (model != null)
        {
            model.gameObject.SetActive(false);
        }
    }
    private void OnEnable()
    {
        if (model != null)
        {
            model.gameObject.SetActive(true);
        }
    }
}
