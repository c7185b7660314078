/*
 * Runs a tank's spout or cap each frame. The cap's tilt from world up, the tank's fill level and
 * the valve opening set how fast fluid leaves; while pouring, it drains the tank, emits colored
 * particles and plays a pour sound. FStart must run before Update does anything; it registers the
 * cap in its tank's TC list and caches the particle modules. The collision handler marks receiving
 * caps through Filling and sets V to pause restoring stream bounce; both are counted down here per
 * frame. GetCapString builds the localized label showing amount, capacity and fluid percentages.
 */
using static ls;
using UnityEngine;

public class tankcapscript : MonoBehaviour
{
    public usablescript usable;
    public Vector3 vrStartDir;
    public Vector3 vrDir;
    public Vector3 vrTekerAxis;
    public float vrAngleD;
    public float vrIlerp;

    public bool disableCollider;
    public Collider col;
    public bool isDrinkCap;
    public fpscontroller player;
    public uint tosaveid;
    public int capid;
    public bool setid;
    public bool building;

    public Sprite img;
    public bool canttube, tube;
    
    public string nameString;
    public bool hasName;
    public w nameText;
    public bool filling;
    public int fillingV;
    
    public bool BforceColor;
    public Color forceColor;
    public float forceColorM;
    public bool canToggle;
    public bool canTune;
    public int V;
    public AudioClip openSound, closeSound, tekerSound;
    public float openVolume, closeVolume, tekerVolume;

    public bool frot;
    public Vector3 closedRot, openRot;
    public float tuneSpeed;
    public float minRate, maxRate, maxSpeed, pourAngle, radius,
        valve, maxVolume, bounce, dampen;
    public GameObject gtext;
    public string capString;
    public tankscript Tank;
    public ParticleSystem ps;
    public ParticleSystem sps;
    public ParticleSystem.MainModule psmain, spsmain;
    public ParticleSystem.EmissionModule em;
    public ParticleSystem.CollisionModule psc;
    public float defPourAngle;
    public float rate, angle, angLerp, cLerp, flowA;
    public float speed, poured;
    public AudioSource SSource;
    public float playerAngle;
    public bool noText, noAngle, noPour;
    public void SetTankCapId(uint _tosaveid, int _capid)
    {
        tosaveid = _tosaveid;
        capid = _capid;
        setid = true;
    }
    public bool started = false;
    void Start()
    {
        FStart();
    }

    /// <summary>
    /// Guarded by started, so a call from other code followed by the one from Start registers the
    /// cap only once.
    /// </summary>
    public void FStart()
    {
        if (started)
        {
            return;
        }

        if (Tank != null)
        {
            Tank.TC.Add(this);
        }

        // Flow area factor from the cap radius: radius 0.1 gives 0.01 × π × 0.025 ≈ 0.00079, and
        // speed in Update scales linearly with it.
        flowA = radius * radius * Mathf.PI * 0.025f;
        em = ps.emission;
        psmain = ps.main;
        spsmain = sps.main;
        // Both the pour and secondary particle systems simulate in the scene's CustomSpace
        // transform.
        psmain.customSimulationSpace = GameObject.Find("CustomSpace").transform;
        spsmain.customSimulationSpace = psmain.customSimulationSpace;
        psc = ps.collision;
        if (disableCollider)
        {
            col.enabled = false;
        }

        started = true;
    }

    public void SetValve(float pv)
    {
        valve = pv;
    }

    public void Filling()
    {
        filling = true;
        // filling stays true for three Update calls after the last call here, so repeated calls
        // from a stream keep it set.
        fillingV = 3;
    }

    public void PlayFillSound()
    {
        PlayFillSound(1f);
    }

    public void PlayFillSound(float v)
    {
        SSource.loop = false;
        // Plays once at maxVolume scaled by v; a clip already playing keeps going at the new
        // volume.
        SSource.volume = maxVolume * v ;
        if (!SSource.isPlaying)
        {
            SSource.Play();
        }
    }

    float tempF;
    float tempAmount;
    public string GetCapString()
    {
        if (noText) capString = "";
        else
        {
            // Amounts at or below 0.05 show as empty. A trailing ".0" is cut by dropping the last
            // two characters, so "12.0" becomes "12" and "12.5" stays; this relies on the
            // one-decimal format.
            tempAmount = Tank.F.GetAmount();
            if (tempAmount > 0.05f)
            {
                string havannak = mainscript.SRound(tempAmount, "{0:0.0}");
                if (havannak[havannak.Length - 1] == '0')
                {
                    havannak = havannak.Substring(0, havannak.Length - 2);
                }

                string fulllnak = mainscript.SRound(Tank.F.maxC, "{0:0.0}");
                if (fulllnak[fulllnak.Length - 1] == '0')
                {
                    fulllnak = fulllnak.Substring(0, fulllnak.Length - 2);
                }

                bool full = false;
                // Fullness is decided on the formatted strings, so 19.96 of 20 rounds to "20" and
                // shows as full.
                if (havannak == fulllnak)
                {
                    full = true;
                }

                capString = (hasName ? l.g(nameText) + ": \n" : "") + havannak + (full ?
                                        " " + l.g(w.liter) + " " + l.g(w.full) :
                                        " / " + fulllnak + " " + l.g(w.liter));

                foreach (mainscript.fluid F in Tank.F.fluids)
                {
                    // Each fluid at 1% or more adds a line with its rounded percentage and
                    // localized name.
                    tempF = Tank.F.GetPercent(F.type) * 100f;
                    if (tempF >= 1f)
                        capString += "\n" + mainscript.SRound(tempF, "{0:0}") + l.g(w.percent) + " " + l.g(mainscript.s.fluids[(int)F.type].lname);
                }
            }
            else
            {
                capString = (hasName ? l.g(nameText) + ": \n" : "") + l.g(w.empty);
            }
        }

        return capString;
    }
    float tempFloat;
    void Update()
    {
        if (Tank == null || !started) return;
        if (usable != null)
        {
            if (usable.turnable)
            {
                // A usable object overrides the valve every frame: turnable ones give 0 or 1 from
                // the turn state, tuneable ones their tuned value.
                valve = usable.currentTurnState == 0 ? 0f : 1f;
            }
            else if (usable.tuneAble)
            {
                valve = usable.tunedFloat;
            }
        }


        if (fillingV > 0)
        {
            fillingV--;
        }
        else
        {
            filling = false;
        }

        // V is set to 5 while this cap's stream fills another tank; once it runs out, the default
        // bounce and dampen come back.
        if (V > 0)
        {
            V--;
        }
        else
        {
            psc.bounce = bounce;
            psc.dampen = dampen;
        }
        // 0 when the cap points straight up, 180 when it points straight down.
        angle = Vector3.Angle(Vector3.up, transform.forward);
        cLerp = Mathf.InverseLerp(0, Tank.F.maxC, Tank.F.GetAmount());
        if (noAngle)
        {
            angLerp = 1f;
        }
        else
        {
            // The pouring threshold rises from defPourAngle when full to 100 when empty. With
            // defPourAngle 60 and the tank half full, pourAngle is 80; angLerp then maps 80–150,
            // so an angle of 115 gives 0.5.
            pourAngle = Mathf.Lerp(defPourAngle, 100, (1f - cLerp));
            angLerp = Mathf.InverseLerp(pourAngle, defPourAngle + 90, angle);
            // Past horizontal, angLerp is at least the share of the way from 90 to 180, so a cap
            // turned fully upside down pours at the full tilt rate.
            if (angle > 90)
            {
                tempFloat = Mathf.InverseLerp(90, 180, angle);
                if (tempFloat > angLerp)
                {
                    angLerp = tempFloat;
                }
            }
        }
        
        // Flow per second from tilt, opening and cap size; the tiny-valve cut-off below runs after
        // this, so it does not affect this frame's speed.
        speed = angLerp * flowA * valve * mainscript.s.pourSpeed;
        if (valve < 0.000001f)
        {
            valve = 0f;
        }

        // Pouring needs tilt beyond pourAngle (or noAngle), an open valve, pouring allowed, no
        // tube, and fluid left in the tank.
        if (angle > pourAngle || noAngle)
        {
            if (valve > 0 && !noPour && !tube)
            {
                if (Tank.F.GetAmount() > 0f)
                {
                    // Particle speed grows with fill level and tilt, and emission rates run from
                    // minRate to maxRate by speed, clamped by Lerp.
                    psmain.startSpeed = Mathf.Lerp(0, maxSpeed, cLerp * angLerp);
                    if (BforceColor)
                    {
                        psmain.startColor = Color.Lerp(Tank.F.GetColor(), forceColor, forceColorM);
                    }
                    else
                    {
                        psmain.startColor = Tank.F.GetColor();
                    }
                    em.rateOverTime = Mathf.Lerp(minRate, maxRate, speed);
                    em.rateOverDistance = Mathf.Lerp(minRate, maxRate, speed) * 2f;
                    em.enabled = true;

                    // This frame's amount is removed from the tank; the collision handler reads
                    // poured as the amount to move into a target tank.
                    poured = speed * Time.deltaTime;
                    Tank.F.ChangeWithoutMix(-poured);
                    Tank.Upd();

                    SSource.volume = Mathf.InverseLerp(mainscript.s.minPourSpeedSound, mainscript.s.maxPourSpeedSound, speed);
                    if (!SSource.isPlaying)
                    {
                        SSource.Play();
                    }
                }
                else
                {
                    em.enabled = false;
                    poured = 0f;
                    SSource.Stop();
                }
            }
            else if (!filling)
            {
                em.enabled = false;
                poured = 0f;
                SSource.Stop();
            }
        }
        else if (!filling)
        {
            // When not pouring, emission and sound stop unless this cap is currently being filled,
            // in which case they are left as they are.
            em.enabled = false;
            poured = 0f;
            SSource.Stop();
        }
    }
}
