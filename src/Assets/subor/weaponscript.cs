/*
 * Runs a held gun: player input or network updates set a 0–1 action value (FRValue), and that
 * value moves the barrel and other parts, plays action sounds and decides whether the gun may fire
 * or reload. On a trigger pull it casts rays for each pellet and applies damage, decals, impact
 * sounds, physics pushes and tank holes along each ray. Callers signal a held trigger by calling
 * PullTrigger every frame, and Update reads that flag and then clears it. Type-specific work goes
 * to whichever of the bbgun, revolver and geppityu components is assigned. When connected, state
 * changes are sent through SWeapon and SShot and come back in through UpdFromMulti and RShot,
 * which apply them without sending them again.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class weaponscript : MonoBehaviour
{
    public ammoscript ammo;
    public bbgunscript bbgun;
    public revolverScript revolver;
    public geppityuscript geppityu;
    public partconditionscript condition;
    /// <summary>
    /// Pitch range shared by every weapon instance, used each time an action sound on SSource is
    /// started.
    /// </summary>
    public static float soundsMinPitch = 0.9f;
    public static float soundsMaxPitch = 1.1f;
    /// <summary>
    /// Force multiplier at the worst condition state (4); Shot blends from this value up to 1 as
    /// the condition state falls toward 0.
    /// </summary>
    public float maxConditionWeakness;
    public Sprite weaponCrossHairIcon;
    public Color weaponCrossHairColor;
    public Color weaponCrossHairColorEmpty;
    public ls.w Rtext;
    public bool infinite;
    public bool explodeStuffs;
    public float explodeChance;
    public bool hithole;
    /// <summary>
    /// Number of rays cast per trigger pull; values below 1 are treated as 1 in Update.
    /// </summary>
    public int shotCount;
    /// <summary>
    /// Radius of the random offset added to each ray direction, applied only when shotCount is
    /// above 1.
    /// </summary>
    public float shotCountSpread;
    /// <summary>
    /// Layer mask for the shot raycast in Shot.
    /// </summary>
    public LayerMask LM;
    public LayerMask LM2;
    /// <summary>
    /// Muzzle transform: the origin of shot sounds, flash and tracer effects, and of the ray itself
    /// unless the pickupable is in the right hand.
    /// </summary>
    public Transform S;
    public AudioClip[] OneShotClip;
    public AudioClip[] FalseShotClip;
    public AudioClip[] ShotHitSand;
    public AudioClip[] ShotHitConcrete;
    public AudioClip[] ShotHitFlesh;
    public AudioClip[] ShotHitGlass;
    /// <summary>
    /// Volume for the fire and misfire clips, both for local shots and for shots replayed by RShot.
    /// </summary>
    public float audioM;
    public Light flash;
    /// <summary>
    /// Seconds the muzzle light stays on after ActuallyShotTime; flashCurve scales defIntensity
    /// over that span.
    /// </summary>
    public float flashTime;
    public float defIntensity;
    public AnimationCurve flashCurve;
    /// <summary>
    /// Transform offset by recoilPos and recoilRot along recoilCurve for recoilDuration seconds
    /// after each real shot.
    /// </summary>
    public Transform TRecoil;
    public Vector3 recoilPos;
    public Vector3 recoilRot;
    public AnimationCurve recoilCurve;
    public float recoilDuration;
    /// <summary>
    /// Animates one transform between a default and a pulled angle and/or position along curves.
    /// The timing starts from the last trigger cycle, or from the last real shot when
    /// dontWorkWithoutShoot is set.
    /// </summary>
    [System.Serializable]
    public class OnTriggerPull
    {
        public bool dontWorkWithoutShoot;
        public float duration;
        public Transform T;
        public bool useAngle;
        public Vector3 defAngle;
        public Vector3 Angle;
        public AnimationCurve AngleCurve;
        public bool usePos;
        public Vector3 defPos;
        public Vector3 Pos;
        public AnimationCurve PosCurve;
    }
    /// <summary>
    /// ShotTime is set whenever Shot gets past the CanShoot check, misfires included, and gates the
    /// rate of fire. ActuallyShotTime is set only when a round really fires and drives the flash
    /// and recoil.
    /// </summary>
    public float ShotTime;
    public float ActuallyShotTime;
    public GameObject currentBulletHole;
    public GameObject flash2;
    public pickupable P;
    /// <summary>
    /// Action value tested by CanShoot; each enabled FRS flag adds one comparison, and any one that
    /// passes allows the shot.
    /// </summary>
    public float FRCanShoot;
    public bool FRSEqual;
    public bool FRSBigger;
    public bool FRSSmaller;
    public bool FRSNear;
    public float FRCanShootNearValue;
    public bool playSoundEvenIfCantShoot;
    /// <summary>
    /// Action value tested by Can for reloading, with FRR flags that combine the same way as the
    /// FRS ones.
    /// </summary>
    public float FRCanReload;
    public bool FRREqual;
    public bool FRRBigger;
    public bool FRRSmaller;
    public bool FRRNear;
    public float FRCanReloadNearValue;
    /// <summary>
    /// FRValue is the action position, kept in 0..1 by Csoletores. lastFRValue is the value from
    /// the previous Refresh, used to detect movement and edges for sounds.
    /// </summary>
    public float lastFRValue;
    public float FRReloadValue;
    public float FRValue;
    public bool hasMag;
    /// <summary>
    /// Change in FRValue per unit of input in Csoletores.
    /// </summary>
    public float FRSpeed;
    /// <summary>
    /// automatic fires every frame while the trigger is held, subject to minShootTime; otherwise a
    /// new press is needed. automaticFalseShot repeats the misfire click in the same way.
    /// </summary>
    public bool automatic;
    public bool automaticFalseShot;
    public float minShootTime;
    /// <summary>
    /// Frame countdown set to 5 by action input; the looping move sound is stopped only after it
    /// has reached zero.
    /// </summary>
    public int BBcsomozgatasv;
    public bool letorhetocso;
    /// <summary>
    /// Input axis that drives the action; if both flags are set, the Y axis wins.
    /// </summary>
    public bool useX;
    public bool useY;
    [System.Serializable]
    public class Barrel
    {
        public Transform TRotBarrel;
        public float FBarrelMaxAngle;
        public bool inv;
        public bool x;
        public bool y;
        public bool z;
        public float FBarrelRot;
        public bool useCurve;
        public AnimationCurve curve;
    }
    public List<Barrel> Barrels;
    [System.Serializable]
    public class MovingPart
    {
        public Transform T;
        public Transform T0;
        public Transform T1;
        public bool inv;
    }
    public List<MovingPart> MovingParts;
    public OnTriggerPull[] Triggers;

    /// <summary>
    /// A trigger piece that eases toward pulledTriggerRot while the trigger is held, unless
    /// dontTrigger is set.
    /// </summary>
    [System.Serializable]
    public class TriggerTrigger
    {
        public bool dontTrigger;
        public Transform Trigger;
        public Vector3 defTriggerRot;
        public Vector3 pulledTriggerRot;
    }

    public TriggerTrigger[] TriggerTriggers;

    public bool useConditionalTriggerTriggers;
    /// <summary>
    /// When ammo.GetIntAmmo equals ammoCount, each TriggerTriggers entry i gets dontTrigger =
    /// !useTriggerTrigger[i], so useTriggerTrigger must be at least as long as TriggerTriggers.
    /// </summary>
    [System.Serializable]
    public class condTriggerTrigger
    {
        public int ammoCount;
        public bool[] useTriggerTrigger;
    }

    public condTriggerTrigger[] conditionalTriggerTrigger;
    /// <summary>
    /// Left-hand target that Update eases toward the reload pose, the barrel pose or the default
    /// pose.
    /// </summary>
    public Transform ReloadLHPos;
    public Transform ReloadLHPosDef;
    public Transform ReloadLHPosBarrel;
    public Transform ReloadLHPosReload;
    /// <summary>
    /// One shared source for the move, open, open-end and close sounds, so starting one of them
    /// replaces any that is playing.
    /// </summary>
    public AudioSource SSource;
    public AudioClip SOpen;
    public float openVolume;
    public AudioClip SOpenEnd;
    public float openEndVolume;
    public AudioClip SClose;
    public float closeVolume;
    public AudioClip SMove;
    public AudioClip SReload;
    public float reloadVolume;
    /// <summary>
    /// Time of the last trigger cycle, used by the Triggers animations.
    /// </summary>
    float animTime;
    int currentShotCount;
    float reloadingTime;
    bool reloading;
    /// <summary>
    /// Reused hit buffer: a ray records at most 32 hits, and any beyond that are dropped.
    /// </summary>
    RaycastHit[] hit = new RaycastHit[32]; // Allocate an array with a fixed size
    /// <summary>
    /// Set by Csoletores and cleared at the end of every Update, so it stays true only while action
    /// input arrives each frame.
    /// </summary>
    bool letores;
    /// <summary>
    /// Impact energy of the current shot, computed in Shot and passed to damage, breaking,
    /// explosions and impulses.
    /// </summary>
    float tempForce;
    /// <summary>
    /// Applies FRValue to the barrels, the moving parts and the weapon-specific component. When
    /// _sendMulti is true and a session is connected, the new state is also sent to peers.
    /// </summary>
    public void Refresh(bool _sendMulti)
    {
        // Recording the value here is what lets CsoletoresSound and Update tell whether the action
        // moved since the last refresh.
        lastFRValue = FRValue;
        foreach (Barrel B in Barrels)
        {
            if (B.useCurve == true)
            {
                // Example: FBarrelMaxAngle 30 and FRValue 0.5 without a curve give 15 degrees, or
                // -15 with inv set. The curve variant uses curve(FRValue) as the blend factor
                // instead.
                B.FBarrelRot = (B.inv ? -1 : 1) * Mathf.Lerp(0, B.FBarrelMaxAngle, B.curve.Evaluate(FRValue)); 
            }
            else
            {
                B.FBarrelRot = (B.inv ? -1 : 1) * Mathf.Lerp(0, B.FBarrelMaxAngle, FRValue);
            }
            // The other two Euler components are set to zero, so any rotation the barrel had on
            // those axes is replaced.
            if (B.x)
            {
                B.TRotBarrel.localEulerAngles = new Vector3(B.FBarrelRot, 0, 0);
            }
            else if (B.y)
            {
                B.TRotBarrel.localEulerAngles = new Vector3(0, B.FBarrelRot, 0);
            }
            else if (B.z)
            {
                B.TRotBarrel.localEulerAngles = new Vector3(0, 0, B.FBarrelRot);
            }
        }
        foreach (MovingPart M in MovingParts)
        {
            M.T.position = Vector3.Lerp(M.T0.position, M.T1.position, M.inv ? (1 - FRValue) : FRValue);
        }
        if (bbgun != null)
        {
            bbgun.Refresh();
        }
        if (revolver != null)
        {
            revolver.Refresh();
        }
        if (geppityu != null)
        {
            geppityu.Refresh();
        }
        // UpdFromMulti passes false here so that state received from the network is not sent
        // straight back.
        if (syncScript.IsConnected() && _sendMulti == true)
        {
            SWeapon();
        }
    }
    /// <summary>
    /// Reload gate built from the FRR flags: it returns true if any enabled comparison of FRValue
    /// against FRCanReload passes, and false when no flag is set. Example: with FRRNear set,
    /// FRCanReload 1 and near value 0.05, an FRValue of 0.97 passes.
    /// </summary>
    public bool Can()
    {
        bool can = false;
        if (FRREqual == true)
        {
            if (FRValue == FRCanReload)
            {
                can = true;
            }
        }


        if (FRRBigger == true)
        {
            if (FRValue > FRCanReload)
            {
                can = true;
            }
        }


        if (FRRSmaller == true)
        {
            if (FRValue < FRCanReload)
            {
                can = true;
            }
        }

        if (FRRNear == true)
        {
            if (Mathf.Abs(FRValue - FRCanReload) < FRCanReloadNearValue)
            {
                can = true;
            }
        }
        return can;
    }
    /// <summary>
    /// Requires the action to be in reload position and the weapon's ammo to accept rounds from
    /// _ammo.
    /// </summary>
    public bool CanReload(ammoscript _ammo)
    {
        bool can = true;
        
        if (Can() == false)
        {
            return false;
        }

        if (ammo.CanReload(_ammo) == false)
        {
            return false;
        }

        return can;
    }
    /// <summary>
    /// Same action check as CanReload, but asks the other way round, whether _ammo can take rounds
    /// from this weapon.
    /// </summary>
    public bool CanUnload(ammoscript _ammo)
    {
        bool can = true;
        
        if (Can() == false)
        {
            return false;
        }

        if (_ammo.CanReload(ammo) == false)
        {
            return false;
        }

        return can;
    }
    /// <summary>
    /// Marks a reload for 0.3 seconds, which Update uses for the left-hand pose. It hands the
    /// transfer to each assigned weapon component, plays the reload clip and tells peers that a
    /// reload happened.
    /// </summary>
    public void Reload(ammoscript _ammo, bool unload = false)
    {
        reloading = true;
        reloadingTime = Time.time;
        if (bbgun != null)
        {
            bbgun.Reload(_ammo, unload);
        }
        if (revolver != null)
        {
            revolver.Reload(_ammo, unload);
        }
        if (geppityu != null)
        {
            geppityu.Reload(_ammo, unload);
        }
        if (SReload != null)
        {
            mainscript.PlayClipAtPoint(SReload, transform.position, reloadVolume, true, mainscript.AudioPriorities[4]);
        }
        if (syncScript.IsConnected() == true)
        {
            SWeapon(true);
        }
    }
    /// <summary>
    /// Only weapons with a geppityu component depend on hasMag; every other weapon reports a
    /// magazine.
    /// </summary>
    public bool HasMag()
    {
        if (geppityu != null && hasMag == false)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// infinite skips the ammo count entirely.
    /// </summary>
    public bool HasAmmo()
    {
        if (infinite == true)
        {
            return true;
        }
        return ammo.GetAmmo() > 0;
    }
    /// <summary>
    /// bbgun decides by its own power. A weapon with none of the three components reports no power,
    /// so CanShoot is always false for it.
    /// </summary>
    public bool HasPower()
    {
        if (bbgun != null)
        {
            return bbgun.HasPower();
        }
        if (revolver != null || geppityu != null)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Per-frame driver: it fades the flash, handles the move sound and firing, then animates the
    /// triggers, recoil and left hand, and finally does the bookkeeping for the next frame.
    /// </summary>
    void Update() {
            if (flash != null)
            {
                if (Time.time - ActuallyShotTime > flashTime)
                {
                    flash.gameObject.SetActive(false);
                }
                else
                {
                    // Example: flashTime 0.1 and 0.05 seconds after the shot give curve(0.5) *
                    // defIntensity.
                    flash.intensity = flashCurve.Evaluate(Mathf.InverseLerp(ActuallyShotTime, ActuallyShotTime + flashTime, Time.time)) * defIntensity;
                }
            }
            if (BBcsomozgatasv > 0)
            {
                BBcsomozgatasv -= 1;
            }
            else
            {
                if (SSource != null)
                {
                    // The loop is stopped only once the countdown from Csoletores has run out and
                    // the action has not moved since the last Refresh.
                    if (SSource.clip == SMove && SSource.isPlaying == true && FRValue == lastFRValue)
                    {
                        SSource.Stop();
                        SSource.loop = false;
                    }
                }
            }
            // pulling was set by PullTrigger since the last Update; lastPulling holds the previous
            // frame's value, so semi-automatic guns fire only on the frame the pull starts.
            if (pulling == true)
            {
                if (automatic == true || lastPulling == false)
                {
                    // The time is measured from ShotTime, which misfires also set, so clicking on
                    // an empty gun respects the same rate limit.
                    if (Time.time - ShotTime >= minShootTime)
                    {
                        currentShotCount = shotCount;
                        if (shotCount < 1)
                        {
                            currentShotCount = 1;
                        }
                        if (useConditionalTriggerTriggers == true)
                        {
                            if (conditionalTriggerTrigger != null)
                            {
                                // Every matching entry is applied in order, so a later match
                                // overrides an earlier one. If nothing matches, the dontTrigger
                                // values from before are kept.
                                for (int j = 0; j < conditionalTriggerTrigger.Length; j++)
                                {
                                    if (ammo.GetIntAmmo() == conditionalTriggerTrigger[j].ammoCount)
                                    {
                                        for (int i = 0; i < TriggerTriggers.Length; i++)
                                        {
                                            TriggerTriggers[i].dontTrigger = !conditionalTriggerTrigger[j].useTriggerTrigger[i];
                                        }
                                    }
                                }
                            }
                        }

                        // Each pellet index goes to Shot, where only index 0 plays the sound and
                        // flash and sends the network message.
                        for (int i = 0; i < currentShotCount; i++)
                        {
                            Shot(i);
                        }
                        animTime = Time.time;
                    }
                }
                if (TriggerTriggers != null)
                {
                    for (int i = 0; i < TriggerTriggers.Length; i++)
                    {
                        if (TriggerTriggers[i].dontTrigger == true)
                        {
                            // Blocked trigger pieces ease back at rate 10, while active ones move
                            // toward the pulled angle at rate 20; both rates are multiplied by
                            // deltaTime.
                            TriggerTriggers[i].Trigger.localRotation = Quaternion.Lerp(TriggerTriggers[i].Trigger.localRotation, Quaternion.Euler(TriggerTriggers[i].defTriggerRot), Time.deltaTime * 10);
                        }
                        else
                        {
                            TriggerTriggers[i].Trigger.localRotation = Quaternion.Lerp(TriggerTriggers[i].Trigger.localRotation, Quaternion.Euler(TriggerTriggers[i].pulledTriggerRot), Time.deltaTime * 20);
                        }
                    }
                }
            }
            else
            {
                if (TriggerTriggers != null)
                {
                    for (int i = 0; i < TriggerTriggers.Length; i++)
                    {
                        TriggerTriggers[i].Trigger.localRotation = Quaternion.Lerp(TriggerTriggers[i].Trigger.localRotation, Quaternion.Euler(TriggerTriggers[i].defTriggerRot), Time.deltaTime * 10);
                    }
                }
            }

            // InverseLerp clamps to 0..1, so once duration has passed each animated part stays at
            // the curve's end value until the next cycle.
            for (int i = 0; i < Triggers.Length; i++)
            {
                float tempTime = animTime;
                if (Triggers[i].dontWorkWithoutShoot == true)
                {
                    tempTime = ActuallyShotTime;
                }
                if (Triggers[i].useAngle == true)
                {
                    Triggers[i].T.localRotation = Quaternion.Lerp(Quaternion.Euler(Triggers[i].defAngle), Quaternion.Euler(Triggers[i].Angle), Triggers[i].AngleCurve.Evaluate(Mathf.InverseLerp(tempTime, tempTime + Triggers[i].duration, Time.time)));
                }

                if (Triggers[i].usePos == true)
                {
                    Triggers[i].T.localPosition = Vector3.Lerp(Triggers[i].defPos, Triggers[i].Pos, Triggers[i].PosCurve.Evaluate(Mathf.InverseLerp(tempTime, tempTime + Triggers[i].duration, Time.time)));
                }
            }
        if (TRecoil != null) {
            // The same clamped blend factor drives both the position and the rotation, so the
            // recoil settles at recoilCurve(1) once recoilDuration has passed.
            TRecoil.localPosition = Vector3.Lerp(Vector3.zero, recoilPos, recoilCurve.Evaluate(Mathf.InverseLerp(ActuallyShotTime, ActuallyShotTime + recoilDuration, Time.time)));
            TRecoil.localRotation = Quaternion.Lerp(Quaternion.Euler(Vector3.zero), Quaternion.Euler(recoilRot), recoilCurve.Evaluate(Mathf.InverseLerp(ActuallyShotTime, ActuallyShotTime + recoilDuration, Time.time)));
        }
        if (ReloadLHPos != null)
        {
            // If a reload and action input happen in the same frame, both lerps run and the barrel
            // target is applied last. The default pose is used only when neither is active.
            if (ReloadLHPosReload != null && reloading == true)
            {
                ReloadLHPos.position = Vector3.Lerp(ReloadLHPos.position, ReloadLHPosReload.position, Time.deltaTime * 25);
                ReloadLHPos.rotation = Quaternion.Lerp(ReloadLHPos.rotation, ReloadLHPosReload.rotation, Time.deltaTime * 10);
            }
            if (ReloadLHPosBarrel != null && letores == true)
            {

                ReloadLHPos.position = Vector3.Lerp(ReloadLHPos.position, ReloadLHPosBarrel.position, Time.deltaTime * 25);
                ReloadLHPos.rotation = Quaternion.Lerp(ReloadLHPos.rotation, ReloadLHPosBarrel.rotation, Time.deltaTime * 10);

            }
            if (reloading == false && letores == false)
            {

                ReloadLHPos.position = Vector3.Lerp(ReloadLHPos.position, ReloadLHPosDef.position, Time.deltaTime * 25);
                ReloadLHPos.rotation = Quaternion.Lerp(ReloadLHPos.rotation, ReloadLHPosDef.rotation, Time.deltaTime * 10);

            }
        }
        // A released trigger re-arms the single misfire click for the next pull.
        if (pulling == false)
        {
            alreadyShotFalse = false;
        }
        lastPulling = pulling;
        // Clearing pulling here means the gun keeps firing only while PullTrigger is called again
        // before every Update.
        pulling = false;
        if (Time.time - reloadingTime > 0.3f)
        {
            reloading = false;
        }
        letores = false;
    }
    /// <summary>
    /// Action input: one axis, picked by useX and useY and scaled by FRSpeed, moves FRValue. Sounds
    /// are played and the new state is applied and sent right away.
    /// </summary>
    public void Csoletores(float pFx, float pFy)
    {

        letores = true;
        float FV = 0;
        if (useX == true)
        {
            FV = pFx;
        }
        if (useY == true)
        {
            FV = pFy;
        }
        // Any nonzero input restarts the 5-frame countdown that keeps the move loop from being
        // stopped in Update.
        if (FV != 0)
        {
            BBcsomozgatasv = 5;
        }
        // Example: FRValue 0.9, input 0.5 and FRSpeed 0.4 give 1.1, which is clamped to 1.
        FRValue = Mathf.Clamp(FRValue + (FV * FRSpeed), 0, 1);
        // This has to run before Refresh, because Refresh copies FRValue into lastFRValue and the
        // sound checks would then see no change.
        CsoletoresSound();
        Refresh(true);
    }
    /// <summary>
    /// Plays action sounds from the change between lastFRValue and FRValue. These checks run in
    /// order on one source, so an open, open-end or close clip that starts replaces the move loop
    /// in the same call.
    /// </summary>
    void CsoletoresSound()
    {
        if (SMove != null)
        {
            if (FRValue != lastFRValue)
            {
                // The volume follows the speed of the action. Example: a change of 0.02 with
                // deltaTime 0.016 gives 0.02 * 0.016 * 1000 = 0.32.
                SSource.volume = Mathf.Abs(FRValue - lastFRValue) * Time.deltaTime * 1000;
                if (SSource.isPlaying == false)
                {
                    SSource.clip = SMove;
                    SSource.pitch = Random.Range(soundsMinPitch, soundsMaxPitch);
                    SSource.Play();
                    SSource.loop = true;
                }
            }
        }
        if (SOpen != null)
        {
            // Plays only on the step that leaves the closed position, from exactly 0 to anything
            // above it.
            if (FRValue != 0)
            {
                if (lastFRValue == 0)
                {
                    SSource.clip = SOpen;
                    SSource.pitch = Random.Range(soundsMinPitch, soundsMaxPitch);
                    SSource.volume = openVolume;
                    SSource.Play();
                    SSource.loop = false;
                }
            }
        }
        if (SOpenEnd != null)
        {
            // Clamping in Csoletores makes exactly 1 reachable, so this fires once when the action
            // reaches full travel, and the bbgun gets its Felhuzva call at that same moment.
            if (FRValue == 1)
            {
                if (lastFRValue != 1)
                {
                    SSource.clip = SOpenEnd;
                    SSource.pitch = Random.Range(soundsMinPitch, soundsMaxPitch);
                    SSource.volume = openEndVolume;
                    SSource.Play();
                    SSource.loop = false;
                    if (bbgun != null)
                    {
                        bbgun.Felhuzva();
                    }
                }
            }
        }
        if (SClose != null)
        {
            if (FRValue == 0)
            {
                if (lastFRValue != 0)
                {
                    SSource.clip = SClose;
                    SSource.pitch = Random.Range(soundsMinPitch, soundsMaxPitch);
                    SSource.volume = closeVolume;
                    SSource.Play();
                    SSource.loop = false;
                }
            }
        }

    }
    /// <summary>
    /// Requires HasPower, then uses the FRS flags the same way Can uses the FRR flags; with no flag
    /// set it returns false.
    /// </summary>
    public bool CanShoot()
    {
        if (HasPower() == true)
        {
            bool can = false;
            if (FRSEqual == true)
            {
                if (FRValue == FRCanShoot)
                {
                    can = true;
                }
            }


            if (FRSBigger == true)
            {
                if (FRValue > FRCanShoot)
                {
                    can = true;
                }
            }


            if (FRSSmaller == true)
            {
                if (FRValue < FRCanShoot)
                {
                    can = true;
                }
            }

            if (FRSNear == true)
            {
                if (Mathf.Abs(FRValue - FRCanShoot) < FRCanShootNearValue)
                {
                    can = true;
                }
            }
            return can;
        }
        return false;
    }
    bool pulling;
    bool lastPulling;
    /// <summary>
    /// Must be called every frame the trigger is held, because Update clears the flag after reading
    /// it.
    /// </summary>
    public void PullTrigger()
    {
        pulling = true;
    }
    public void RWheel(float r)  
    {
            if (revolver != null)
            {
                revolver.RWheel(r);
            }
    }
    bool alreadyShotFalse;
    RaycastHit temp;
    int tempInt;
    /// <summary>
    /// Fires pellet _s of the current volley. It computes the impact energy, asks the weapon
    /// component whether a round fired, and on a misfire plays a click and stops. Otherwise it
    /// casts one ray and walks the hits from nearest to farthest, applying effects until something
    /// solid stops it.
    /// </summary>
    public void Shot(int _s)
    {
        if (condition == null)
        {
            tempForce = 1;
        }
        else
        {
            // Example: condition.state 2 gives InverseLerp(4, 0, 2) = 0.5, so the multiplier is
            // halfway between maxConditionWeakness and 1.
            tempForce = Mathf.Lerp(maxConditionWeakness, 1, Mathf.InverseLerp(4, 0, condition.state));
        }
        // Uses the kinetic-energy formula 0.5 * m * v², with the muzzle velocity scaled by the
        // condition multiplier. Mass and velocity are looked up by the ammo type index.
        tempForce = 0.5f * mainscript.ammoMass[(int)ammo.tipus] * Mathf.Pow(mainscript.ammoVelocity[(int)ammo.tipus] * tempForce, 2);
        // With playSoundEvenIfCantShoot, a pull while the action is out of position still reaches
        // the weapon component, which will usually report failure and so produce the click.
        if (CanShoot() == true || playSoundEvenIfCantShoot == true)
        {
            ShotTime = Time.time;
            bool success = false;

            if (bbgun != null)
            {
                // The third argument marks the last pellet of the volley. If more than one
                // component is assigned, the last one's result decides success.
                success = bbgun.Shot(currentShotCount, _s, _s >= currentShotCount - 1);
            }
            if (revolver != null)
            {
                success = revolver.Shot(currentShotCount, _s, _s >= currentShotCount - 1);
            }
            if (geppityu != null)
            {
                success = geppityu.Shot(currentShotCount, _s, _s >= currentShotCount - 1);
            }

            if (success == true || infinite == true)
            {
                ActuallyShotTime = Time.time;
                if (_s == 0)
                {
                    tempInt = Random.Range(0, OneShotClip.Length);
                    mainscript.PlayClipAtPoint(OneShotClip[tempInt], S.position, audioM, true, mainscript.AudioPriorities[2]).transform.parent = this.transform;
                    if (syncScript.IsConnected() == true)
                    {
                        SShot(0, tempInt);
                    }
                }
            }
            else
            {
                // Without automaticFalseShot, only one click plays per trigger hold; Update
                // re-arms it on release.
                if (automaticFalseShot == true || alreadyShotFalse == false)
                {
                    alreadyShotFalse = true;

                    if (_s == 0)
                    {
                        tempInt = Random.Range(0, FalseShotClip.Length);
                        mainscript.PlayClipAtPoint(FalseShotClip[tempInt], S.position, audioM, true, mainscript.AudioPriorities[2]).transform.parent = this.transform;
                        if (syncScript.IsConnected() == true)
                        {
                            SShot(1, tempInt);
                        }
                    }

                }
                return;
            }
            if (_s == 0)
            {
                PlayFlash();
            }
            

            Vector3 dir = S.forward;

            Vector3 pos = S.position;

            // In the right hand the ray starts from the player's Th transform and follows its aim,
            // but the tracer and impulse still use S.
            if (P.inRightHand == true)
            {
                pos = mainscript.s.player.Th.position;
                dir = mainscript.s.player.Th.forward;
            }

            if (shotCount > 1)
            {
                // Scaling the unit direction by 10 before adding the offset limits the spread.
                // With shotCountSpread 1, the deviation is at most about 5.7 degrees.
                dir = (dir * 10) + (Random.insideUnitSphere * shotCountSpread);
            }
            // RaycastNonAlloc returns hits in no set order, so the bubble sort below orders the
            // first n by distance before any effect is applied.
            int n = Physics.RaycastNonAlloc(pos, dir, hit, Mathf.Infinity, LM);

            for (int j = 0; j < n - 1; j++)
            {
                for (int i = 1; i < n - j; i++)
                {
                    if (hit[i].distance < hit[i - 1].distance)
                    {
                        temp = hit[i];
                        hit[i] = hit[i - 1];
                        hit[i - 1] = temp;
                    }
                }
            }

            // Parallel lists: entry k of each list describes the same tank hit, and they are used
            // together after the ray walk.
            List<tankscript> tankis = new List<tankscript>();
            List<Vector3> pointis = new List<Vector3>();
            List<Vector3> normalis = new List<Vector3>();
            List<Transform> wounds = new List<Transform>();
            List<Transform> hitTransforms = new List<Transform>();
            List<Rigidbody> rigidbodies = new List<Rigidbody>();

            fpscontroller hitPlayer = null;

            for (int i = 0; i < n; i++)
            {

                // This runs for every hit, before the checks that decide whether the hit counts.
                mainscript.s.ShootStart(S.position, hit[i].point - S.position);
                if (!hit[i].collider.CompareTag("Ignore"))
                {
                    if (hit[i].collider.isTrigger == false || hit[i].collider.CompareTag("Flesh") == true)
                    {
                        if (syncScript.IsConnected() == true)
                        {
                            mpplayerscript hittedPlayerscript = hit[i].collider.GetComponentInParent<mpplayerscript>();
                            if (hittedPlayerscript != null)
                            {
                                tosaveitemscript hittedPlayerTists = hit[i].collider.GetComponentInParent<tosaveitemscript>();
                                tosaveitemscript[] ourTists = hittedPlayerscript.GetComponentsInChildren<tosaveitemscript>();
                                // In a connected session, a hit on a collider under another
                                // player's mpplayerscript does damage only if it is on layer 9 and
                                // does not belong to one of that player's items. Other colliders
                                // of that player are skipped, and hits on their items go on unless
                                // they are on layer 9.
                                if ((hittedPlayerTists == null) || (hittedPlayerTists != null && (ourTists == null || ourTists != null && !ourTists.Contains(hittedPlayerTists))))
                                {
                                    if (hit[i].collider.gameObject.layer != 9)
                                    {
                                        continue;
                                    }
                                    syncScript.s.SendDmgPlayer(hittedPlayerscript, tempForce * mainscript.s.jouleToHp);
                                }
                                else
                                    if (hit[i].collider.gameObject.layer == 9)
                                {
                                    continue;
                                }
                            }
                            else if (hit[i].collider.gameObject.layer == 9)
                            {
                                continue;
                            }
                        }
                        else if (hit[i].collider.gameObject.layer == 9)
                        {
                            continue;
                        }
                        
                        mainscript.s.ShootEnd(hit[i].point, hit[i].point - S.position);
                        // Layers 17 and 19 get sand particles and no decal. Every other surface
                        // gets a decal chosen by GetDecal and an impact sound chosen by layer or
                        // tag.
                        if (hit[i].collider.gameObject.layer == 17 || hit[i].collider.gameObject.layer == 19)
                        {
                            mainscript.s.Particle(mainscript.particle.sand, hit[i].point, hit[i].normal, Random.Range(10, 20));
                            currentBulletHole = null;
                            mainscript.PlayClipAtPoint(ShotHitSand[Random.Range(0, ShotHitSand.Length)], hit[i].point, 1, mainscript.AudioPriorities[7]);
                        }
                        else
                        {
                            currentBulletHole = mainscript.s.ShootDecals[mainscript.GetDecal(hit[i].collider)];
                            if (hit[i].collider.gameObject.layer == 23)
                            {
                                mainscript.PlayClipAtPoint(ShotHitGlass[Random.Range(0, ShotHitGlass.Length)], hit[i].point, 1, mainscript.AudioPriorities[7]);
                            }
                            else if (hit[i].collider.gameObject.tag == "Flesh")
                            {
                                mainscript.PlayClipAtPoint(ShotHitFlesh[Random.Range(0, ShotHitFlesh.Length)], hit[i].point, 1, mainscript.AudioPriorities[7]);
                            }
                            else if (hit[i].collider.gameObject.tag == "Plant")
                            {
                                mainscript.PlayClipAtPoint(ShotHitFlesh[Random.Range(0, ShotHitFlesh.Length)], hit[i].point, 1, mainscript.AudioPriorities[7]);
                            }
                            else if (hit[i].collider.gameObject.tag == "Wood")
                            {
                                mainscript.PlayClipAtPoint(ShotHitConcrete[Random.Range(0, ShotHitConcrete.Length)], hit[i].point, 1, mainscript.AudioPriorities[7]);
                            }
                            else
                            {
                                mainscript.s.Particle(mainscript.particle.spark, hit[i].point, hit[i].normal, Random.Range(10, 20));
                                mainscript.PlayClipAtPoint(ShotHitConcrete[Random.Range(0, ShotHitConcrete.Length)], hit[i].point, 1, mainscript.AudioPriorities[7]);
                            }
                        }
                        GameObject woundspawn = null;
                        // The decal sits 1 cm above the surface, faces along the normal with a
                        // random roll and a scale between 0.18 and 0.36, and is parented to the
                        // hit collider so it moves with it.
                        if (currentBulletHole != null)
                        {
                            woundspawn = Instantiate(currentBulletHole, Vector3.zero, Quaternion.Euler(0, 0, 0));
                            woundspawn.transform.localScale = Vector3.one * 0.3f * Random.Range(0.6f, 1.2f);
                            woundspawn.transform.position = hit[i].point + hit[i].normal * 0.01f;
                            woundspawn.transform.rotation = Quaternion.LookRotation(hit[i].normal);
                            woundspawn.transform.Rotate(woundspawn.transform.forward, Random.Range(0, 360f));
                            woundspawn.transform.SetParent(hit[i].collider.transform, true);
                        }

                        // A breakchilds parent takes priority, so a breakablescript parent is
                        // tried only when there is none.
                        if (hit[i].collider.GetComponentInParent<breakchilds>() != null)
                        {
                            hit[i].collider.GetComponentInParent<breakchilds>().TryBreakShoot(tempForce, dir);
                        }
                        else if (hit[i].collider.GetComponentInParent<breakablescript>() != null)
                        {
                            hit[i].collider.GetComponentInParent<breakablescript>().TryBreakShoot(tempForce, dir);
                        }

                        washtriggerscript wsT = hit[i].collider.GetComponent<washtriggerscript>();
                        if (wsT != null)
                        {
                            wsT.Wash(true, 0, 1, null);
                        }

                        // Edibles are reacted to only when they have no attachablescript parent.
                        if (hit[i].collider.GetComponentInParent<attachablescript>() == null)
                        {
                            ediblescript ediblie = hit[i].collider.GetComponentInParent<ediblescript>();
                            if (ediblie!=null)
                            {
                                ediblie.Shot(false);
                            }
                        }

                        // hitPlayer keeps the last player found during the ray walk, and the
                        // tank-hole step after the loop adds wound entries to that player.
                        hitPlayer = hit[i].collider.GetComponentInParent<fpscontroller>();
                        if (hitPlayer != null)
                        {
                            if (hitPlayer.died == true)
                            {
                                hitPlayer.Death();

                            }
                            hitPlayer.survival.Damage(tempForce * mainscript.s.jouleToHp, true);

                        }
                        // A tank counts when it is on the hit collider itself or on its direct
                        // parent.
                        if (hit[i].collider.GetComponent<tankscript>() != null)
                        {
                            tankis.Add(hit[i].collider.GetComponent<tankscript>());
                            pointis.Add(hit[i].point);
                            normalis.Add(hit[i].normal);
                            wounds.Add(woundspawn.transform);
                            hitTransforms.Add(hit[i].collider.transform);
                        }
                        else
                            if (hit[i].collider.transform.parent != null)
                        {
                            if (hit[i].collider.transform.parent.GetComponent<tankscript>() != null)
                            {
                                tankis.Add(hit[i].collider.transform.parent.GetComponent<tankscript>());
                                pointis.Add(hit[i].point);
                                normalis.Add(hit[i].normal);
                                wounds.Add(woundspawn.transform);
                                hitTransforms.Add(hit[i].collider.transform);
                            }
                        }
                        else if (hit[i].collider.GetComponent<tankscript>() != null)
                        {
                            tankis.Add(hit[i].collider.GetComponent<tankscript>());
                            pointis.Add(hit[i].point);
                            normalis.Add(hit[i].normal);
                            wounds.Add(woundspawn.transform);
                            hitTransforms.Add(hit[i].collider.transform);
                        }



                        if (hit[i].collider.GetComponent<explosivescript>() != null)
                        {
                            hit[i].collider.GetComponent<explosivescript>().TryExplode(tempForce);
                        }
                        Rigidbody rigidby = hit[i].collider.GetComponentInParent<Rigidbody>();
                        if (rigidby != null)
                        {
                            // Each rigidbody gets one push per ray, however many of its colliders
                            // are hit. Example: an energy of 400 gives an impulse of sqrt(400) * 5
                            // = 100 along the muzzle direction.
                            if (rigidbodies.Contains(rigidby) == false)
                            {
                                rigidbodies.Add(rigidby);
                                rigidby.AddForceAtPosition(S.forward * Mathf.Sqrt(tempForce) * 5, hit[i].point, ForceMode.Impulse);
                            }
                        }

                        // Plants, layer 23 and cobwebs let the ray pass on to the next hit; any
                        // other counted hit ends the walk.
                        if (hit[i].collider.gameObject.tag == "Plant" || hit[i].collider.gameObject.layer == 23 || hit[i].collider.gameObject.tag == "Cobweb")
                        {

                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // With no hits, a tracer is still started along the shot direction.
            if (n <= 0)
            {
                mainscript.s.ShootStart(S.position, dir);
            }

            for (int i = 0; i < tankis.Count; i++)
            {
                // && binds tighter than ||, so alwaysExplode triggers TryExplode by itself, while
                // the random chance applies only with explodeStuffs and without noShootExplode.
                if (explodeStuffs == true && Random.Range(0, 1f) < explodeChance && tankis[i].noShootExplode == false || tankis[i].alwaysExplode == true)
                {
                    tankis[i].TryExplode(tempForce, false);
                }
                if (hithole == true && tankis[i].noShootHole == false)
                {

                    // Spawns a leak hole at the impact, parented to the hit collider and set up as
                    // a fixed, non-adjustable outlet for that tank.
                    GameObject tankcapholeNow = Instantiate(mainscript.s.tankcaphole, pointis[i] + normalis[i] * 0.01f, Quaternion.LookRotation(normalis[i]));
                    tankcapscript TK = tankcapholeNow.GetComponent<tankcapscript>();
                    TK.disableCollider = true;
                    if (hitPlayer != null)
                    {
                        // Adds two wound entries: the second-to-last tracks the bullet decal and
                        // the last tracks the tank hole along with its tankcapscript.
                        hitPlayer.survival.wounds.Add(new());
                        hitPlayer.survival.wounds.Add(new());
                        hitPlayer.survival.wounds[hitPlayer.survival.wounds.Count - 2].T = wounds[i];
                        hitPlayer.survival.wounds[hitPlayer.survival.wounds.Count - 2].startScale = wounds[i].localScale;
                        hitPlayer.survival.wounds[hitPlayer.survival.wounds.Count - 1].T = tankcapholeNow.transform;
                        hitPlayer.survival.wounds[hitPlayer.survival.wounds.Count - 1].startScale = tankcapholeNow.transform.localScale;
                        hitPlayer.survival.wounds[hitPlayer.survival.wounds.Count - 1].TC = TK;
                    }
                    tankcapholeNow.transform.parent = hitTransforms[i];
                    TK.canToggle = false;
                    TK.canTune = false;
                    TK.radius = 1.5f;
                    TK.valve = 1f;
                    TK.noText = true;
                    TK.Tank = tankis[i];
                    TK.defPourAngle = 5;
                    TK.FStart();

                }
            }
        }
    }
    /// <summary>
    /// Applies weapon state received from a peer. Sounds are played against the old lastFRValue
    /// before Refresh(false) updates it, and nothing is sent back.
    /// </summary>
    public void UpdFromMulti(bool _nowReloading, float _fr, bool _hasmag, int _bbgunPower, int _revolverBullets, int _cylinderRotated)
    {
        FRValue = _fr;
        hasMag = _hasmag;
        if (bbgun != null)
        {
            bbgun.power = _bbgunPower;
        }
        if (revolver != null)
        {
            revolver.started = true;
            // The revolver's chambers arrive packed as bits by ConvBoolArrayToInt and are unpacked
            // into an array of the same length.
            revolver.bullets = ConvIntToBoolArray(_revolverBullets, revolver.bullets.Length);
            // tekeres receives how many steps the remote cylinder count is ahead of the local one.
            revolver.tekeres = _cylinderRotated - revolver.CylinderRotated;
        }
        CsoletoresSound();
        if (_nowReloading == true)
        {
            if (SReload != null)
            {
                mainscript.PlayClipAtPoint(SReload, transform.position, reloadVolume, true, mainscript.AudioPriorities[4]);
            }
        }

        Refresh(false);
    }
    tosaveitemscript tosave;
    public void SWeapon()
    {
        SWeapon(false);
    }
    /// <summary>
    /// Sends one state message for each assigned weapon component, keyed by the save id; weapons
    /// without a tosaveitemscript send nothing. Fields a component does not use are sent as 0.
    /// </summary>
    public void SWeapon(bool nowReloading)
    {
        if (tosave == null)
        {
            tosave = GetComponent<tosaveitemscript>();
        }
        if (tosave != null)
        {
            if (bbgun != null)
            {
                syncScript.s.SendWeapon(tosave.idInSave, nowReloading, FRValue, hasMag, bbgun.power, 0, 0);
            }
            if (revolver != null)
            {
                syncScript.s.SendWeapon(tosave.idInSave, nowReloading, FRValue, hasMag, 0, ConvBoolArrayToInt(revolver.bullets), revolver.CylinderRotated);
            }
            if (geppityu != null)
            {
                syncScript.s.SendWeapon(tosave.idInSave, nowReloading, FRValue, hasMag, 0, 0, 0);
            }
        }
    }
    /// <summary>
    /// _soundType is 0 for a real shot and 1 for a misfire, and _sound is the clip index, so peers
    /// can play the same clip.
    /// </summary>
    public void SShot(int _soundType, int _sound)
    {
        if (tosave == null)
        {
            tosave = GetComponent<tosaveitemscript>();
        }
        syncScript.s.SendWeaponShot(tosave.idInSave, _soundType, _sound);
    }
    /// <summary>
    /// Replays a peer's shot. An index outside the clip array is replaced with a random one, and
    /// only real shots (type 0) show the flash and restart the recoil and flash timing.
    /// </summary>
    public void RShot(int _soundType, int _sound)
    {
        if (_soundType == 0)
        {
            if (_sound <0 || _sound >= OneShotClip.Length)
            {
                _sound = Random.Range(0, OneShotClip.Length);
            }
            mainscript.PlayClipAtPoint(OneShotClip[_sound], S.position, audioM, true, mainscript.AudioPriorities[2]).transform.parent = this.transform;
            PlayFlash();
            ActuallyShotTime = Time.time;
        }
        else if (_soundType == 1)
        {
            if (_sound < 0 || _sound >= FalseShotClip.Length)
            {
                _sound = Random.Range(0, FalseShotClip.Length);
            }

            mainscript.PlayClipAtPoint(FalseShotClip[_sound], S.position, audioM, true, mainscript.AudioPriorities[2]).transform.parent = this.transform;
        }
    }
    /// <summary>
    /// Turns the muzzle light on; Update fades it and switches it off after flashTime. The optional
    /// flash2 prefab is spawned at the muzzle as a child of the weapon.
    /// </summary>
    public void PlayFlash()
    {
        if (flash!=null)
        {
            flash.gameObject.SetActive(true);
        }
        if (flash2 !=null)
        {
            GameObject flash2spawn = Instantiate(flash2, S.position, Quaternion.identity, transform);
        }
    }
    /// <summary>
    /// Packs the array into an int with bit i set for each true entry. Example: [true, false, true]
    /// gives 1 + 4 = 5.
    /// </summary>
    public static int ConvBoolArrayToInt(bool[] _array)
    {
        int k = 0;
        for (int i = 0; i < _array.Length; i++)
        {
            if (_array[i] == true)
            {
                k += (int)Mathf.Pow(2, i);
            }
        }
        return k;
    }
    /// <summary>
    /// Unpacks by testing powers of two from the highest down and subtracting each one that fits.
    /// Example: 5 with length 3 takes 4 (entry 2), skips 2 and takes 1 (entry 0), giving [true,
    /// false, true].
    /// </summary>
    public static bool[] ConvIntToBoolArray(int _int, int _length)
    {
        bool[] _array = new bool[_length];

        for (int i = _length - 1; i >= 0; --i)
        {
            int powerOfTwo = (int)Mathf.Pow(2, i);
            if (_int >= powerOfTwo)
            {
                _array[i] = true;
                _int -= powerOfTwo;
            }
        }

        return _array;
    }
}
