/*
 * Per-wheel ground effects, run each physics step. A short raycast below the object, together with
 * the WheelCollider's grounded state, decides whether the wheel touches ground and whether the
 * surface is sand or road. That contact state drives dust and grass particles and a rolling sound
 * scaled by speed. It also drives a suspension sound from the step-to-step change in ray hit
 * distance, and a skid sound built from sideways slip angle plus the gap between car speed and
 * wheel surface speed. When a carscript is assigned, its multipliers and slide thresholds replace
 * the local ones; shared settings, layers, clips and particle helpers come from settingsscript.s
 * and mainscript.
 */
using System.Collections.Generic;
using UnityEngine;

public class talajnezo : MonoBehaviour
{
    public float springSoundM;
    public float springPitchM;
    public float groundSoundM;
    public WheelCollider W;
    /// <summary>
    /// Number of wheel rpm samples kept for averaging; it stays 0 when no WheelCollider is set at
    /// Start, and then Start leaves wrpmarray unallocated.
    /// </summary>
    int wrpmSmooth = 0;
    public float wrpm;
    float[] wrpmarray;
    public List<ParticleSystem> grasss;
    ParticleSystem.EmissionModule[] grasssem;
    public Rigidbody RB;
    public LayerMask LM;
    public float rayDist; 
    public ParticleSystem ps;
    public ParticleSystem.EmissionModule em;
    public ParticleSystem.ShapeModule shape;
    public ParticleSystem.MainModule psM;
    public float rateM;
    public ParticleSystem grasstrail;
    public ParticleSystem.EmissionModule gem;
    public ParticleSystem.MainModule gM;
    public bool ground;
    public AudioSource GroundSource;
    public AudioSource SpringSource;
    public AudioSource SlideSource;
    /// <summary>
    /// Steps of ground contact still to report after the last ray hit; each hit resets it to 5, and
    /// each FixedUpdate without a hit counts it down while ground stays true.
    /// </summary>
    public int v;
    public bool road;
    public carscript Car;
    /// <summary>
    /// lastDist holds the ray hit distance from the previous step with a hit; springv is the spring
    /// target volume derived from its change.
    /// </summary>
    public float lastDist, springv;
    public float angle;
    /// <summary>
    /// Set once the particle systems' custom simulation space has been assigned, so that lookup
    /// runs only on the first FixedUpdate that reaches it.
    /// </summary>
    bool hasCustom;
    void Start()
    {
        // Unity module structs act on the live particle system, so caching them once lets
        // FixedUpdate change emission, shape and main settings without fetching them again.
        if (ps != null)
        {
            em = ps.emission;
            shape = ps.shape;
            psM = ps.main;
        }
        if (grasstrail != null)
        {
            gem = grasstrail.emission;
            gM = grasstrail.main;
        }

        if (RB == null && transform.root.GetComponent<Rigidbody>() != null)
        {
            RB = transform.root.GetComponent<Rigidbody>();
        }

        if (W != null)
        {
            // Five samples, so the slide check averages W.rpm over the last five physics steps.
            wrpmSmooth = 5;
            wrpmarray = new float[wrpmSmooth];
        }

        // One emission module per grass system in the same order as grasss, so index i addresses
        // the same system in both.
        grasssem = new ParticleSystem.EmissionModule[grasss.Count];
        for (int i = 0; i < grasss.Count; i++)
        {
            grasssem[i] = grasss[i].emission;
        }
    }

    /// <summary>
    /// Kept as a field so the spring and slide code later in the same step can read this step's
    /// raycast result; on a miss its transform is null.
    /// </summary>
    RaycastHit hit;
    void FixedUpdate()
    {
        if (W != null)
        {
            // The ray reaches 0.05 past the wheel radius, so contact registers only just beyond
            // the tire.
            rayDist = W.radius + 0.05f;
        }
        if (RB == null)
        {
            RB = transform.root.GetComponent<Rigidbody>();
        }
        // Car.CustomSpace is used when a Car is set; otherwise the scene object named
        // "CustomSpace" is looked up by name for both particle systems.
        if (!hasCustom)
        {
            if (Car != null)
            {
                if (ps != null)
                {
                    psM.customSimulationSpace = Car.CustomSpace;
                }
                if (grasstrail != null)
                {
                    gM.customSimulationSpace = Car.CustomSpace;
                }

                hasCustom = true;
            }
            else
            {
                if (ps != null)
                {
                    psM.customSimulationSpace = GameObject.Find("CustomSpace").transform;
                }
                if (grasstrail != null)
                {
                    gM.customSimulationSpace = GameObject.Find("CustomSpace").transform;
                }

                hasCustom = true;
            }
        }
        // While v counts down, ground stays true even if the ray misses, which bridges brief
        // losses of contact; once v reaches 0, ground falls back to W.isGrounded and road is
        // cleared.
        if (v > 0)
        {
            ground = true;
            v--;
        } 
        else
        {
            ground = false;
            road = false;
            if (W != null)
            {
                ground = W.isGrounded;
            }
        } 

        if (ps != null)
        {
            // The smoke setting is read every step, so toggling it plays the system again or
            // clears and stops it without a reload.
            if (settingsscript.s.S.BSmoke)
            {
                if (!ps.IsAlive() || ps.isStopped)
                {
                    ps.Play();
                }
            }
            else if (!ps.isStopped)
            {
                ps.Clear();
                ps.Stop();
            }
        }


        if (Physics.Raycast(transform.position, -transform.up, out hit, rayDist, LM))
        {
            // Either sand layer counts as loose ground; dust emission rises with speed (10 units
            // per second with rateM 3 gives 30 particles per second), and its shape is turned
            // against the velocity.
            if (hit.collider.gameObject.layer == mainscript.sandLayer
                || hit.collider.gameObject.layer == mainscript.sandLayer2)
            {
                road = false;
                if (ps != null && settingsscript.s.S.BSmoke)
                {
                    em.enabled = true;
                    if (RB != null)
                    {
                        em.rateOverTime = RB.velocity.magnitude * rateM;
                        shape.rotation = -RB.velocity;
                    }
                }
            }
            else
            {
                road = true;
                if (ps != null && settingsscript.s.S.BSmoke)
                {
                    em.enabled = false;
                }
            }
            // Any hit, sand or road, re-arms the five-step ground latch.
            v = 5;
        }
        else
        {
            if (ps != null && settingsscript.s.S.BSmoke)
            {
                em.enabled = false;
            }
        }

        if (grasstrail != null)
        {
            // Grass particles emit only while grounded with the grass setting on; with the setting
            // off, the systems are cleared and stopped every step.
            gem.enabled = ground && settingsscript.s.S.BGrass;
            if (settingsscript.s.S.BGrass)
            {
                if (!grasstrail.IsAlive())
                {
                    grasstrail.Play();
                }
            }
            else
            {
                grasstrail.Clear();
                grasstrail.Stop();
            }
        }
        for (int i = 0; i < grasssem.Length; i++)
        {
            grasssem[i].enabled = ground && settingsscript.s.S.BGrass;
            if (settingsscript.s.S.BGrass)
            {
                if (!grasss[i].IsAlive())
                {
                    grasss[i].Play();
                }
            }
            else
            {
                grasss[i].Clear();
                grasss[i].Stop();
            }
        }

        if (GroundSource != null)
        {
            if (ground && RB != null)
            {
                if (RB.velocity.magnitude > 1)
                {
                    if (!GroundSource.isPlaying)
                    {
                        GroundSource.Play();
                        // Each start picks a random sample position, so restarts do not always
                        // play from the clip's beginning.
                        GroundSource.timeSamples = Random.Range(0, GroundSource.clip.samples);
                    }

                    // Volume ramps from 0 at rest to full at speed 5 and is halved on road: at 2.5
                    // on road it is 0.5 × 0.5 = 0.25 before the car or local multiplier. Below
                    // speed 1 the sound stops outright.
                    GroundSource.volume = Mathf.InverseLerp(0, 5, RB.velocity.magnitude) * (road ? 0.5f : 1f);
                    if (Car != null)
                    {
                        GroundSource.volume *= Car.groundSoundM;
                    }
                    else
                    {
                        GroundSource.volume *= groundSoundM;
                    }
                }
                else
                {
                    GroundSource.Stop();
                }
            }
            else
            {
                GroundSource.Stop();
            }
        }

        //SPRING
        if (SpringSource != null)
        {
            if (ground)
            {
                // ground can still be true from the latch while this step's ray missed; then there
                // is no distance to compare, and the spring sound stops.
                if (hit.transform == null)
                {
                    SpringSource.Stop();
                }
                else
                {
                    float dist = hit.distance;
                    // Positive when the ground is farther away than at the last hit. Pitch eases
                    // toward 1 + deltaDist × multiplier, clamped to 0.95–1.05: deltaDist 0.01 with
                    // multiplier 2 targets 1.02. Volume eases toward |deltaDist| × multiplier ×
                    // fixedDeltaTime.
                    float deltaDist = dist - lastDist;

                    if (Car == null)
                    {
                        SpringSource.pitch = Mathf.Lerp(SpringSource.pitch, Mathf.Clamp(1f + deltaDist * springPitchM, 0.95f, 1.05f), Time.fixedDeltaTime * 5f);

                        springv = Mathf.Abs(deltaDist) * springSoundM * Time.fixedDeltaTime;
                    }
                    else
                    {
                        SpringSource.pitch = Mathf.Lerp(SpringSource.pitch, Mathf.Clamp(1f + deltaDist * Car.springPitchM, 0.95f, 1.05f), Time.fixedDeltaTime * 5f);

                        springv = Mathf.Abs(deltaDist) * Car.springSoundM * Time.fixedDeltaTime;
                    }

                    SpringSource.volume = Mathf.Lerp(SpringSource.volume, springv, Time.fixedDeltaTime * 3f);
                    if (!SpringSource.isPlaying)
                    {
                        SpringSource.timeSamples = Random.Range(0, SpringSource.clip.samples);

                        SpringSource.Play();
                    }
                    // lastDist updates only on steps with a hit, so after a miss the next delta is
                    // measured against the last hit.
                    lastDist = dist;
                }
            }
            else
            {
                SpringSource.Stop();
            }
        }

        if (SlideSource != null)
        {
            // Needs both the latched ground flag and the WheelCollider's own contact, so the skid
            // sound stops as soon as the wheel leaves the ground, even during the latch.
            if (ground && RB != null && W != null && W.gameObject.activeSelf && W.isGrounded)
            {
                float SlipAngleVolume = 0;
                float SlipSpeedVolume = 0;
                // The smaller of the angles to forward and backward, so the result runs 0–90
                // whatever the direction of travel: moving backward 30° off axis gives 30, and
                // pure sideways motion gives 90.
                angle = Mathf.Min(Vector3.Angle(RB.velocity, transform.forward),
                            Vector3.Angle(RB.velocity, -transform.forward));
                if (Car != null)
                {
                    if (angle > Car.slideAngle)
                    {
                        if (!SlideSource.isPlaying)
                        {
                            SlideSource.Play();
                        }
                        // The angle part scales from 0 at Car.slideAngle to 1 at 90°, times a
                        // speed factor reaching 1 at Car.maxSlideVolumeSpeed, so slow sideways
                        // motion stays quiet.
                        SlipAngleVolume = Mathf.InverseLerp(Car.slideAngle, 90, angle);
                        SlipAngleVolume *= Mathf.InverseLerp(0, Car.maxSlideVolumeSpeed, RB.velocity.magnitude);
                    }
                }

                if (Car != null)
                {
                    // Shifts each sample one slot toward the end, dropping the oldest, and stores
                    // the newest rpm at index 0; wrpm is then the plain mean of the five samples.
                    for (int i = wrpmSmooth - 2; i >= 0; i--)
                    {
                        wrpmarray[i + 1] = wrpmarray[i];
                    }
                    wrpmarray[0] = W.rpm;

                    wrpm = 0;
                    for (int i = 0; i < wrpmSmooth; i++)
                    {
                        wrpm += wrpmarray[i];
                    }
                    wrpm /= wrpmSmooth;

                    // Wheel surface speed is |rpm| × circumference / 60 per second, times 3.6 for
                    // km/h; radius 0.3 at 500 rpm gives about 15.7 × 3.6 ≈ 56.5, which is then
                    // compared with Car.speed. Differences above CarMinSpeedDif map onto 0–1,
                    // reaching 1 at CarMaxSpeedDif.
                    float forwardSlip = Mathf.Abs(Car.speed - (Mathf.Abs(wrpm) * (W.radius * 2f * Mathf.PI) / 60f) * 3.6f);
                    if (forwardSlip > mainscript.s.CarMinSpeedDif)
                    {
                        forwardSlip = Mathf.InverseLerp(mainscript.s.CarMinSpeedDif, mainscript.s.CarMaxSpeedDif, forwardSlip);
                        if (!SlideSource.isPlaying)
                        {
                            SlideSource.Play();
                        }
                        SlipSpeedVolume = forwardSlip;
                    }
                }

                // The sum of both slip parts can exceed 1; Mathf.Lerp clamps the pitch at its max,
                // while volume keeps scaling. With a zero total, the sound stops and the method
                // returns, which skips nothing because this is the last block.
                float AVolume = SlipAngleVolume + SlipSpeedVolume;
                if (AVolume == 0)
                {
                    SlideSource.Stop();
                    return;
                }

                if (road)
                {
                    // Road hits pick the road skid clip and tire smoke, other surfaces the dirt
                    // clip and sand particles. The particle count is tireSmokeRate × AVolume
                    // truncated, aimed along the wheel's forward axis with the sign opposite to
                    // the averaged rpm.
                    SlideSource.clip = mainscript.s.SSkidRoad;
                    SlideSource.volume = AVolume * mainscript.s.SkidRoadVolume;
                    SlideSource.pitch = Mathf.Lerp(mainscript.s.SkidRoadPitchMin, mainscript.s.SkidRoadPitchMax, AVolume);
                    if (settingsscript.s.S.BSmoke && hit.transform != null)
                    {
                        mainscript.s.Particle(mainscript.particle.tiresmoke, hit.point, W.transform.forward * Mathf.Sign(-wrpm), (int)(mainscript.s.tireSmokeRate * AVolume));
                    }
                }
                else
                {
                    SlideSource.clip = mainscript.s.SSkidDirt;
                    SlideSource.volume = AVolume * mainscript.s.SkidDirtVolume;
                    SlideSource.pitch = Mathf.Lerp(mainscript.s.SkidDirtPitchMin, mainscript.s.SkidDirtPitchMax, AVolume);
                    if (settingsscript.s.S.BSmoke && hit.transform != null)
                    {
                        mainscript.s.Particle(mainscript.particle.tiresand, hit.point, W.transform.forward * Mathf.Sign(-wrpm), (int)(mainscript.s.tireSmokeRate * AVolume));
                    }
                }
            }
            else
            {
                SlideSource.volume = 0;
                SlideSource.Stop();
            }
        }
    }
}
