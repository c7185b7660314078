/*
 * Runs one vehicle every frame. Local player input, remote players' input and push-grip steering
 * are turned into steering, pedal, handbrake and gear state, which is fed to the engine component
 * and the WheelColliders. It also drives the gauges, LEDs, sounds, smoke, the driver's hand and
 * leg targets, and crash damage. In Update the i-prefixed input fields are cleared by ResetInput,
 * filled by GetPlayerInput, rewritten by AutoShift and raised by UpdMulti, and only then copied
 * into steer, throttle, brake and clutch by ControlStuff. Gears are stored with an offset: gear -1
 * lives at gears[0], so every lookup is gears[gear + 1].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Each instance is added to mainscript.s.Cars in Start and removed in OnDestroy, and Paused and
/// UnPaused switch Update off and on through enabled.
/// </summary>
public class carscript : MonoBehaviour
{
    /// <summary>
    /// A group of part slots whose fitted part may carry a meter. Update calls METERUPD once per
    /// string in types for each such meter, passing force as both forcing flags and modifier as the
    /// scale.
    /// </summary>
    [System.Serializable]
    public class kmhslottype
    {
        /// <summary>
        /// When true, METERUPD matches every entry of the meter regardless of its tipus, and
        /// because the second flag is also true, each entry takes the speed branch and shows speed
        /// * modifier.
        /// </summary>
        public bool force;
        /// <summary>
        /// Multiplies the value METERUPD writes, for example speed 50 km/h with modifier 0.62 shows
        /// 31.
        /// </summary>
        public float modifier;
        public partslotscript[] slots;
        public string[] types;
    }
    /// <summary>
    /// Latest input set received from one remote player. UpdMulti merges all entries updated less
    /// than a second ago and removes the rest.
    /// </summary>
    [System.Serializable]
    public class CarSyncValue
    {
        public float msteer;
        public float mhorn;
        public float mgas;
        public float mbrake;
        public float mclutch;
        public float mbikeGas;

        /// <summary>
        /// Time.realtimeSinceStartup of the last UpdMultiValues call for this sender; an entry
        /// whose age reaches 1 s is removed in UpdMulti.
        /// </summary>
        public float lastUpd;
    }

    /// <summary>
    /// A show/hide rule evaluated by UpdObjs on every ControlStuff call, from speed in km/h and the
    /// handbrake value.
    /// </summary>
    [System.Serializable]
    public class enablewhen
    {
        public GameObject[] objs;
        /// <summary>
        /// Both bounds are inclusive; with minSpeed 0 and maxSpeed 10, a speed of 12 hides the
        /// objects whatever the handbrake does.
        /// </summary>
        public float minSpeed;
        public float maxSpeed;
        /// <summary>
        /// The handbrake test passes when only handbrakeOn is set and handbrake is at least 0.5, or
        /// when only handbrakeOff is set and handbrake is below 0.5. When both flags are equal,
        /// whether both true or both false, one of the two comparisons always matches and the test
        /// always passes.
        /// </summary>
        public bool handbrakeOn;
        public bool handbrakeOff;
    }
    /// <summary>
    /// Keyed by the sending player's Steam ID; entries are created by UpdMultiValues and pruned by
    /// UpdMulti.
    /// </summary>
    public Dictionary<Steamworks.CSteamID, CarSyncValue> CarSyncValues = new Dictionary<Steamworks.CSteamID, CarSyncValue>();
    /// <summary>
    /// Scratch list reused by every UpdMulti call: stale keys are collected here and removed after
    /// the loop, because a Dictionary cannot be changed while it is being enumerated.
    /// </summary>
    List<Steamworks.CSteamID> removeFromCarSyncValues = new List<Steamworks.CSteamID>();
    /// <summary>
    /// Length in seconds of the gear stick animation. Shifted sets transMissionLerp to this and
    /// Update counts it down; it is also passed as the move time for the driver's hand or leg.
    /// </summary>
    float TransmissionLerp = 0.25f;
    /// <summary>
    /// Fractions of the animation: before the first the stick heads to the old gear's Path, between
    /// the two to the new gear's Path, and after the second to the new gear's Pos.
    /// </summary>
    float transmissionStage1 = 0.33333f;
    float transmissionStage2 = 0.66666f;
    /// <summary>
    /// Smoothing rate for pedal transforms: each frame covers Time.deltaTime * 20 of the remaining
    /// gap, about a third of it at 60 fps.
    /// </summary>
    float pedalLerp = 20f;

    /// <summary>
    /// Dead zone for autoMovingDirection in AutoShift; values strictly between -0.3 and 0.3 are
    /// treated as standing still.
    /// </summary>
    float autoMoveMin = 0.3f;
    /// <summary>
    /// Seconds a leg or hand stays on a pedal after that pedal was last used; the MovedLegTo
    /// methods reset their timer to this.
    /// </summary>
    float legDelay = 0.2f;
    /// <summary>
    /// True while at least one fresh remote entry exists. UpdMulti clears it when none remain or
    /// when there is no connection or id; while it is set, ControlStuff applies pedals and steer
    /// even with no local driver.
    /// </summary>
    public bool multiControlling;
    /// <summary>
    /// Realtime of the last send, used by UpdMulti to space out sends.
    /// </summary>
    public float lastSentMulti;
    public tosaveitemscript tosave;
    /// <summary>
    /// Network id of this car; neither UpdMultiSendAll nor UpdMulti sends anything until setid is
    /// true.
    /// </summary>
    public uint carid;
    public bool setid;
    /// <summary>
    /// Merged remote inputs, rebuilt by UpdMulti every frame from CarSyncValues. Steer keeps the
    /// value with the largest magnitude, sign included, and the other five keep the maximum.
    /// </summary>
    public float msteer;
    public float mhorn;
    public float mgas;
    public float mbrake;
    public float mclutch;
    public float mbikeGas;
    /// <summary>
    /// Copied from bikepedal.gas at the start of each Update, or 0 without a pedal; it is sent to
    /// peers and compared with the merged remote value.
    /// </summary>
    float bikeGas;
    /// <summary>
    /// Raised by UpdMultiIgnition, forwarded to Engine.iStart and cleared near the end of every
    /// Update, so each received message cranks for one frame.
    /// </summary>
    public bool mstarting;
    bool asdasdasd;
    /// <summary>
    /// True while the WheelColliders are replaced by box colliders; Stuff reports speed as 0 while
    /// it is set.
    /// </summary>
    public bool whlocked;
    /// <summary>
    /// Recomputed from speed in GetPlayerInput when speedBasedKeyboardSens is on.
    /// </summary>
    public float keySteerSensMultiplier;
    public enablewhen[] enableObjs;
    /// <summary>
    /// Shown only while handbrake is at least 0.5 (first list) or below 0.5 (second list);
    /// refreshed in Start and whenever ControlStuff sees the handbrake cross 0.5.
    /// </summary>
    public GameObject[] enableWhenHandbrake;
    public GameObject[] enableWhenNoHandbrake;
    bool enableOnOf;
    public GameObject debugCanvas;
    /// <summary>
    /// A transform spun every Update about axis. Entries in forgo_kerek turn by avgRpm *
    /// differentialRatio * modifier degrees per second, entries in forgo_motor by Engine.rpm *
    /// modifier, and only while an engine is present.
    /// </summary>
    [System.Serializable]
    public class forgocucc
    {
        public Vector3 axis;
        public Transform T;

        public float modifier;
    }
    public forgocucc[] forgo_motor;
    public forgocucc[] forgo_kerek;

    /// <summary>
    /// Next Time.time at which the smoke colour may be refreshed from the tank; refreshes are at
    /// least 2 s apart.
    /// </summary>
    float nextSmokeColorTime;

    Color currentSmokeColor;

    /// <summary>
    /// Activity value and arrival realtime stored by MultiPosUpdate for the most recent remote
    /// position message.
    /// </summary>
    public tosaveitemscript.carWhatDoing lastMultiWhatDoing;
    public float lastMultiWhatDoingTime;
    /// <summary>
    /// Splits the two object lists on the 0.5 handbrake threshold. A null array is skipped, but
    /// every entry inside a non-null array must be set.
    /// </summary>
    private void UpdHandbrakeObjs()
    {
        if (enableWhenHandbrake != null)
        {
            for (int i = 0; i < enableWhenHandbrake.Length; i++)
            {
                enableWhenHandbrake[i].SetActive(handbrake >= 0.5f);
            }
        }

        if (enableWhenNoHandbrake != null)
        {
            for (int i = 0; i < enableWhenNoHandbrake.Length; i++)
            {
                enableWhenNoHandbrake[i].SetActive(handbrake < 0.5f);
            }
        }
    }
    /// <summary>
    /// Applies every enablewhen rule: its objects are active when the handbrake test passes and
    /// speed lies within minSpeed..maxSpeed. enableOnOf is reused for each rule in turn.
    /// </summary>
    private void UpdObjs()
    {
        if (enableObjs != null)
        {
            for (int i = 0; i < enableObjs.Length; i++)
            {
                enableOnOf = ((enableObjs[i].handbrakeOff == (handbrake < 0.5f)) || (enableObjs[i].handbrakeOn == (handbrake >= 0.5f))) && speed >= enableObjs[i].minSpeed && speed <= enableObjs[i].maxSpeed;
                for (int y = 0; y < enableObjs[i].objs.Length; y++)
                {
                    enableObjs[i].objs[y].SetActive(enableOnOf);
                }
            }
        }
    }

    /// <summary>
    /// Automatic mode when the car forces it or the auto-shift setting is on, unless the
    /// force-manual setting is on, which overrides both.
    /// </summary>
    public bool IsAutoShift()
    {
        return (forceAutomaticTransmission || settingsscript.s.S.BAutoShift) && !settingsscript.s.S.BForceManual;
    }
    /// <summary>
    /// Sends the full control state at once, outside the interval check in UpdMulti, plus a
    /// separate handbrake message. Steer is divided by steerAngle, so it goes out on the same -1..1
    /// scale as isteer.
    /// </summary>
    public void UpdMultiSendAll()
    {
        if (setid && syncScript.IsConnected())
        {
            lastSentMulti = Time.realtimeSinceStartup;
            syncScript.s.SendCarValues(
            carid,
            (steer / steerAngle),
            iclutch,
            ibrake,
            ithrottle,
            gear,
            ignition,
            starting,
            Engine != null ? Engine.rpm : 0f,
            currenthorn,
            bikeGas,
            (int)tosave.CarWhatDoing());
            syncScript.s.SendCarHandbrake(carid, handbrake);
        }
    }
    /// <summary>
    /// Stores one remote player's inputs under their ID, creating the entry on first contact, then
    /// stamps the time and marks the car as remotely controlled. UpdMulti merges these values on
    /// the next frame.
    /// </summary>
    public void UpdMultiValues(Steamworks.CSteamID _sid, float _steer, float _horn, float _gas, float _brake, float _clutch, float _bikeGas)
    {
        if (!CarSyncValues.ContainsKey(_sid))
        {
            CarSyncValues.Add(_sid, new CarSyncValue());
        }

        CarSyncValues[_sid].msteer = _steer;
        CarSyncValues[_sid].mhorn = _horn;
        CarSyncValues[_sid].mgas = _gas;
        CarSyncValues[_sid].mbrake = _brake;
        CarSyncValues[_sid].mclutch = _clutch;
        CarSyncValues[_sid].mbikeGas = _bikeGas;
        CarSyncValues[_sid].lastUpd = Time.realtimeSinceStartup;

        multiControlling = true;
    }
    /// <summary>
    /// Applies a received handbrake value directly. BhandBrake uses a strict &gt; 0.5, and
    /// prevHandBrake is updated only after HandbrakeSound, so the click compares against the value
    /// held before this message.
    /// </summary>
    public void UpdMultiHandbrake(float _handbrake)
    {
        handbrake = _handbrake;
        BhandBrake = _handbrake > 0.5f;

        HandbrakeSound();

        prevHandBrake = _handbrake;
    }
    /// <summary>
    /// The click plays only when the value crosses 0.01 in either direction between prevHandBrake
    /// and handbrake: 0 to 0.3 clicks, 0.3 to 0.8 does not. While the local driver sits in the car,
    /// the nearest leg or hand also moves to HandBrakeHandPos.
    /// </summary>
    public void HandbrakeSound()
    {
        if ((prevHandBrake < 0.01f && handbrake > 0.01f) || (prevHandBrake > 0.01f && handbrake < 0.01f))
        {
            SValtoSound.PlayOneShot(handbrakeSound, 1f);

            if (driving && HandBrakeHandPos != null)
            {
                if (VLegHandbrake)
                {
                    player.MoveNearestLeg(HandBrakeHandPos);
                }
                else
                {
                    player.MoveNearestHand(HandBrakeHandPos);
                }
            }
        }
    }
    /// <summary>
    /// Ignores a peer's gear when this car's own CarWhatDoing value, compared as an int, is higher
    /// than the sender's; an equal or higher sender value wins. With _tryanyway false, ShiftTo does
    /// nothing when the gear is unchanged.
    /// </summary>
    public void UpdMultiGear(int _gear, int _carWhatDoing)
    {
        if ((int)tosave.CarWhatDoing() > _carWhatDoing)
        {
            return;
        }

        ShiftTo(_gear, false, true);
    }
    /// <summary>
    /// Uses the same priority rule as UpdMultiGear, then overwrites ignition and Engine.rpm and
    /// raises mstarting for one frame.
    /// </summary>
    public void UpdMultiIgnition(bool _ignition, bool _start, float _rpm, int _carWhatDoing)
    {
        if ((int)tosave.CarWhatDoing() > _carWhatDoing)
        {
            return;
        }

        ignition = _ignition;
        mstarting = _start;

        if (Engine != null)
        {
            Engine.rpm = _rpm;
        }
    }
    /// <summary>
    /// Runs once per Update after local input is read; tolva is true while a push-grip steers the
    /// car. It sends local inputs when due, rebuilds the merged remote inputs, and lets each remote
    /// value replace a local one only when it is larger, so the strongest of all drivers wins per
    /// control.
    /// </summary>
    public void UpdMulti(bool tolva)
    {
        if (!syncScript.IsConnected() || !setid)
        {
            multiControlling = false;
            return;
        }

        // Sends every syncCarValuesInterval while someone drives or pushes this car, and otherwise
        // every 2 s when tosave reports this client in charge. Example: interval 0.1 and last send
        // 0.15 s ago while driving means a send happens now.
        if ((Time.realtimeSinceStartup - lastSentMulti > syncScript.s.syncCarValuesInterval && (driving || driving2 || tolva)) ||
            (Time.realtimeSinceStartup - lastSentMulti > 2f && tosave.ThisOneInCharge()))
        {
            lastSentMulti = Time.realtimeSinceStartup;

            syncScript.s.SendCarValues(
                carid,
                isteer,
                iclutch,
                ibrake,
                ithrottle,
                gear,
                ignition,
                starting,
                Engine != null ? Engine.rpm : 0f,
                currenthorn,
                bikeGas,
                (int)tosave.CarWhatDoing());
        }

        removeFromCarSyncValues.Clear();

        // Cleared before merging so that last frame's values do not survive when every peer now
        // reports zero.
        msteer = 0f;
        mhorn = 0f;
        mgas = 0f;
        mbrake = 0f;
        mclutch = 0f;
        mbikeGas = 0f;

        var enumerator = CarSyncValues.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var entry = enumerator.Current;

            // Peers silent for a second or more are queued for removal and add nothing this frame.
            if (Time.realtimeSinceStartup - entry.Value.lastUpd >= 1f)
            {
                removeFromCarSyncValues.Add(entry.Key);
                continue;
            }

            // Steer keeps the sign of the strongest input, so -0.8 wins over 0.5.
            if (Mathf.Abs(entry.Value.msteer) > Mathf.Abs(msteer))
            {
                msteer = entry.Value.msteer;
            }
            mhorn = Mathf.Max(entry.Value.mhorn, mhorn);
            mgas = Mathf.Max(entry.Value.mgas, mgas);
            mbrake = Mathf.Max(entry.Value.mbrake, mbrake);
            mclutch = Mathf.Max(entry.Value.mclutch, mclutch);
            mbikeGas = Mathf.Max(entry.Value.mbikeGas, mbikeGas);
        }

        for (int i = 0; i < removeFromCarSyncValues.Count; i++)
        {
            CarSyncValues.Remove(removeFromCarSyncValues[i]);
        }

        // With no fresh peers left, the car stops being remote-controlled and all merged values
        // are zeroed before returning.
        if (CarSyncValues.Count <= 0)
        {
            multiControlling = false;
            msteer = 0f;
            mhorn = 0f;
            mgas = 0f;
            mbrake = 0f;
            mclutch = 0f;
            mbikeGas = 0f;
            return;
        }

        // When nobody drives or pushes locally, the remote steer replaces isteer even if it is
        // smaller, so the wheels follow the remote driver back toward centre.
        asdasdasd = !driving && !driving2 && !tolva;
        if (Mathf.Abs(msteer) > Mathf.Abs(isteer) || asdasdasd)
        {
            isteer = msteer;

            steer = isteer * steerAngle;

        }

        if (mhorn > currenthorn)
        {
            currenthorn = mhorn;
        }

        // Remote pedals can only raise a local pedal; both the input field and the applied field
        // are written, and ControlStuff copies the input again later in the frame.
        if (mgas > ithrottle)
        {
            throttle = ithrottle = mgas;
        }

        if (mbrake > ibrake)
        {
            brake = ibrake = mbrake;
        }

        if (mclutch > iclutch)
        {
            clutch = iclutch = mclutch;
        }

        // The merged remote value goes to bikepedal.multiGas only when it exceeds the local pedal
        // reading.
        if (mbikeGas > bikeGas && bikepedal != null)
        {
            bikepedal.multiGas = mbikeGas;
        }
    }
    public void MultiPosUpdate(tosaveitemscript.carWhatDoing _whatDoing)
    {
        lastMultiWhatDoingTime = Time.realtimeSinceStartup;
        lastMultiWhatDoing = _whatDoing;
    }
    /// <summary>
    /// Turns on the PID roll controller in Balance. Update runs it while driving, and also while
    /// the car is not occupied but is remote-controlled or pushed.
    /// </summary>
    public bool balanced;
    /// <summary>
    /// Lean targets grow from balanceLeanMinAngle to balanceLeanMaxAngle as speed goes from
    /// balanceLeanMinSpeed to balanceLeanMaxSpeed; the result is shaped by balanceLeanCurve over
    /// |isteer| and signed by the steer direction.
    /// </summary>
    public bool balanceLean;
    public float balanceLeanMinSpeed;
    public float balanceLeanMaxSpeed;

    public float balanceLeanMinAngle;
    public float balanceLeanMaxAngle;
    public float balanceLeanAngleLerp;
    public AnimationCurve balanceLeanCurve;

    public float balanceLeanCurrentAngle;

    /// <summary>
    /// Steering moves the balance set point by an angle blended between these limits over the speed
    /// range, multiplied by isteer.
    /// </summary>
    public float balanceSteerAngleMin;
    public float balanceSteerAngleMax;
    public float balanceSteerAngleSpeedMin;
    public float balanceSteerAngleSpeedMax;
    public float balanceSteerAngleLerp;

    /// <summary>
    /// When on, keySteerSensMultiplier is blended from keySensMinSens to keySensMaxSens as |speed|
    /// goes from keySensMinSpeed to keySensMaxSpeed; midway in speed gives the midway sensitivity.
    /// </summary>
    public bool speedBasedKeyboardSens;
    public float keySensMinSpeed;
    public float keySensMaxSpeed;
    public float keySensMinSens;
    public float keySensMaxSens;

    /// <summary>
    /// Proportional, integral and derivative gains of the roll controller in Balance.
    /// </summary>
    public float balanceP;

    public float balanceI;

    public float balanceD;

    public float balanceSetAngle;

    /// <summary>
    /// When set, the controller acts only while the measured angle lies strictly between
    /// balanceMinAngle and balanceMaxAngle.
    /// </summary>
    public bool balanceUseAngleLimit;
    public float balanceMinAngle;

    public float balanceMaxAngle;

    public float balanceMaxForce;

    /// <summary>
    /// balanceTargetSetAngle is recomputed each frame, and balanceActualSetAngle follows it by
    /// Time.deltaTime * balanceSteerAngleLerp of the gap.
    /// </summary>
    public float balanceActualSetAngle;
    public float balanceTargetSetAngle;

    public float balanceE;

    public float balanceCurrentAngle;

    public float balanceOutput;

    /// <summary>
    /// Accumulates error times frame time inside the angle window; nothing in this class resets it.
    /// </summary>
    public float BalanceIntegral;

    public float BalanceLastE;

    /// <summary>
    /// Only z is filled; Balance applies it negated as a relative torque, so it acts about the
    /// car's forward axis.
    /// </summary>
    public Vector3 balanceForce;

    public electronicsscript electronics;
    /// <summary>
    /// Driver pose targets; Update moves LLDrivePos and RLDrivePos every frame to the default or
    /// pedal transforms below.
    /// </summary>
    public Transform LHDrivePos;
    public Transform RHDrivePos;
    public Transform LLDrivePos;
    public Transform RLDrivePos;
    public Transform GasLegPos;
    public Transform BrakeLegPos;
    public Transform ClutchLegPos;

    public Transform DefLLPos;
    public Transform DefRLPos;

    /// <summary>
    /// When set, Start inverts VLegShift, VHandGas, VHandBrake, VHandClutch and VLegHandbrake once;
    /// the remaining V flags stay as configured.
    /// </summary>
    public bool Vinv;
    public bool VDontHoldIgnitionWhenStart;
    /// <summary>
    /// These flags choose whether the player's hand or leg is moved to each control, and whether a
    /// clutch pose exists at all.
    /// </summary>
    public bool VLegIgnition;
    public bool VLegShift;
    public bool VHandGas;
    public bool VHandBrake;
    public bool VHandClutch;
    public bool VNoClutch;
    public bool VLegHandbrake;

    public pushgripable[] pushgrip;
    /// <summary>
    /// Its state, read over 0 to 4, lowers the crash fall-off thresholds in DamageStuff.
    /// </summary>
    public partconditionscript condition;

    public bool forceAutomaticTransmission;
    /// <summary>
    /// Scale the per-frame speed change before it is compared with the horn, blood and fall-off
    /// thresholds in DamageStuff.
    /// </summary>
    public float crashMultiplier;
    public float crashBloodMultiplier;
    public float crashHornMultiplier;
    public float crashFallOffMultiplier;

    /// <summary>
    /// The fuel LED lights when the tank amount is below lowFuelValue; the oil LED uses lowOilValue
    /// against the amount in Engine.T.
    /// </summary>
    public float lowFuelValue;
    public float lowOilValue;

    public bool ledOil;
    public bool ledFuel;
    public bool ledBattery;
    public bool ledHeadlight;
    public bool ledHeadlight2;
    /// <summary>
    /// When set, the oil LED follows two-stroke oil weakness above 0.4 instead of the oil amount;
    /// in both modes it also lights below ledOilTestRpm.
    /// </summary>
    public bool ledOilTestTwoStrokeDefault;
    public float ledOilTestRpm;
    public float ledBatteryTestRpm;
    /// <summary>
    /// Multiplies wheel rpm into engine-side rpm, and engine output into wheel torque, together
    /// with the selected gear ratio.
    /// </summary>
    public float differentialRatio;

    public itemdatabase.CarType carType;
    public List<ledkijelzoscript> leds;

    public float autoShiftStopSpeed;
    public float autoShiftMaxRpm;
    public float autoShiftMinRpm;
    public Transform EngineMove;
    public partslotscript EngineSlot;
    public enginescript Engine;

    public audioBasedOnInteriorsensscript groupScript;
    public partslotscript coolantSlot;
    public coolantTankscript coolant;

    public AudioSource CoolantBoil;
    public float coolantBoilMaxSound;

    public ParticleSystem CoolantSteam;
    /// <summary>
    /// Module handles cached in Start; assigning their properties changes the particle system
    /// itself.
    /// </summary>
    public ParticleSystem.MainModule CoolantSteamMain;
    public ParticleSystem.EmissionModule CoolantSteamEmission;
    public float CoolantSteamMaxRate;

    public float HornPitchMin;
    public float HornPitchMax;

    /// <summary>
    /// After a crash hit the horn fades linearly from 1 to 0 over hornTime seconds counted from
    /// hornHitTime, overriding the pressed level.
    /// </summary>
    public bool hornHit;
    public float hornTime;
    public float hornHitTime;
    /// <summary>
    /// Horn level from 0 to 1, used as the horn volume; it moves toward pressed or released at 10
    /// units per second, so it takes 0.1 s to reach full.
    /// </summary>
    public float currenthorn;
    /// <summary>
    /// Per-frame input snapshot: cleared by ResetInput, filled by GetPlayerInput, adjusted by
    /// AutoShift, usable objects and UpdMulti, then applied by ControlStuff and IgnitionStuff.
    /// </summary>
    public bool iLightsBDown;
    public bool ihorn;
    public float isteer;
    public float ithrottle;
    public float iclutch;
    public float ibrake;
    public bool ihandbrakeBDown;
    public float ihandbrake;
    public bool igrDown;
    public bool ignDown;
    public bool ig1Down;
    public bool ig2Down;
    public bool ig3Down;
    public bool ig4Down;
    public bool ig5Down;
    public bool ig6Down;
    public bool iupshiftDown;
    public bool idownshiftDown;
    public bool iignitionDown;
    public bool iignition;

    /// <summary>
    /// The ignition state gated by electronicsFine; meters, LEDs, the reverse sound and
    /// Engine.iIgnition all read this rather than ignition.
    /// </summary>
    public bool localIgnition;
    public bool electronicsFine;

    /// <summary>
    /// Last frame's iignition, used by IgnitionStuff to detect that the ignition control was
    /// released.
    /// </summary>
    public bool lastignition;
    public bool ignition;
    public bool starting;
    /// <summary>
    /// startingValue counts the seconds the ignition input has been held; once it reaches
    /// startingTime, IgnitionStuff switches on and cranks.
    /// </summary>
    public float startingTime;
    public float startingValue;
    public GameObject colIndex;

    public Transform IgnitionHandPos;
    public Transform HornHandPos;
    public Transform LightHandPos;
    public Transform HandBrakeHandPos;
    public Transform TransmissionHandPos;

    public usablescript hornUsable;
    public usablescript ignitionUsable;
    public usablescript handbrakeUsable;
    public usablescript lightUsable;

    public bikepedalscript bikepedal;

    bool playTransmissionSoundsInAutomatic;
    public float lastNM;
    public float lastBrakeNM;
    /// <summary>
    /// In automatic mode, throttle above 0.25 with the engine stopped turns the ignition input on,
    /// unless this is set.
    /// </summary>
    public bool dontIgniteWithThorttleInAutomatic;
    /// <summary>
    /// When set and the bike pedal is active, the applied throttle is forced to 0.
    /// </summary>
    public bool noGasWhilePedaling;
    bool pedaling;

    public List<partslotscript> headlights;
    public AudioClip SBlood01;
    public washtriggerscript blood;
    public Vector3 LV;
    /// <summary>
    /// Counted by DrivenWheelsNum to split engine torque; empty slots are not counted.
    /// </summary>
    public List<partslotscript> DrivenWheelSlots;

    public mainscript.kerekagyTypes kerekagyType;
    /// <summary>
    /// Wheel roles; one collider may sit in several lists, and WheelColliderLockInit removes
    /// duplicates when it builds allWH.
    /// </summary>
    public List<WheelCollider> WHDriven;
    public List<WheelCollider> WHSteer;
    public List<WheelCollider> WHInvSteer;
    public List<WheelCollider> WHBrakeOnly;
    public List<WheelCollider> WHHandBrake;
    public Rigidbody RB;
    public fpscontroller player;
    public AudioSource SSounds;
    public AudioSource SHornSound;
    public AudioSource SValtoSound;
    public AudioSource SReverseSound;
    /// <summary>
    /// One of valtoSounds plays at random on a shift; rosszvaltoSound plays when a manual shift
    /// happens with too little clutch.
    /// </summary>
    public AudioClip[] valtoSounds;
    public AudioClip handbrakeSound;
    public AudioClip rosszvaltoSound;
    public AudioClip turnedRadioSOund;
    public Transform TsteerWheel;
    public ParticleSystem[] psSmoke;
    public ParticleSystem.MainModule[] psSmokeMain;
    public ParticleSystem.EmissionModule[] psSmokeEmission;
    public float groundSoundM;
    public float springSoundM;
    public float springPitchM;
    /// <summary>
    /// Scales steerWheel into the steering wheel transform's local z rotation.
    /// </summary>
    public float FsteerM;
    public float brakePower;
    /// <summary>
    /// Wheel steer angle in degrees, isteer * steerAngle; steerWheel follows it with smoothing for
    /// the visual wheel.
    /// </summary>
    public float steer;
    public float steerWheel;
    public float steerAngle;
    public float steerLerp;
    /// <summary>
    /// driving enables pedals, gears and auto shift, and driving2 enables steering, handbrake,
    /// lights and ignition posing. isPlayerDriving selects the pedal inputs in GetPlayerInput and
    /// isPlayerDriving2 the rest.
    /// </summary>
    public bool driving;
    public bool driving2;
    public bool isPlayerDriving;
    public bool isPlayerDriving2;
    /// <summary>
    /// Forward speed in km/h as an unsigned magnitude, computed in Stuff.
    /// </summary>
    public float speed;
    public float maxHandBrake;
    public float throttle;
    public float brake;
    public float clutch;
    public float handbrake;
    /// <summary>
    /// Gear number from -1 to gears.Length - 2, read from gears[gear + 1]; lastgear is the gear
    /// before the last shift, used for the animation and the stick direction.
    /// </summary>
    public int gear;
    public int lastgear;
    public float selectedgr;
    public bool hasReverse;
    [System.Serializable]
    public class gearc
    {
        public float ratio;
        public bool freeRun;
        public Transform Pos;
        public Transform Path;
    }
    public gearc[] gears;
    public Transform Transmission;
    float transMissionLerp2;
    float transMissionLerp3;
    /// <summary>
    /// Mean rpm of the WHDriven colliders, recomputed in Stuff.
    /// </summary>
    public float avgRpm;
    public float prevHandBrake;
    /// <summary>
    /// Toggled handbrake state; while true, ControlStuff forces handbrake to 1.
    /// </summary>
    public bool BhandBrake;
    /// <summary>
    /// Looped while ignition is on and a negative ratio is selected; stopped otherwise and when the
    /// engine stops.
    /// </summary>
    public AudioSource tolatoHang;
    public AudioClip collideSound;
    public float collisionSoundM;
    public AudioSource SBrake;
    public float brakeSoundM;
    public partslotscript tankslot;
    public tankscript Tank;
    /// <summary>
    /// Accumulated distance in km. lastPos is last frame's position in CustomSpace's local frame.
    /// </summary>
    public float distance;
    public Vector3 lastPos;

    /// <summary>
    /// Separate object created in Start and destroyed with the car. It is the simulation space of
    /// the smoke and steam particles and the frame in which distance is measured.
    /// </summary>
    public Transform CustomSpace;
    [System.Serializable]
    public class Pedal
    {
        public Transform T;
        public bool X;
        public bool Y;
        public bool Z;
        public float Angle;
        public bool lerp;
        public bool push;
        public Vector3 target;
    }
    public Pedal[] PedalsGas;
    public Pedal[] PedalsClutch;
    public Pedal[] PedalsBrake;
    public Pedal[] PedalsHandBrake;

    public bool BILight;
    public float slideAngle;

    public float maxSlideVolumeSpeed;
    public GameObject DebugObj;


    Quaternion handbrakeRotatedForward;

    float ftorque;
    bool shifted;

    bool PlayTransmissionAnimation;
    float transMissionLerp;

    Transform currentTransmissionPos;
    Transform currentIgnitionPos;
    /// <summary>
    /// Signed motion along the car's forward axis, computed in AutoShift; positive means forward.
    /// </summary>
    public float autoMovingDirection;
    bool inReverseGear;
    bool inverseInput;
    float currentTorque;
    float maxTorque;
    /// <summary>
    /// Gear chosen by the last torque search in AutoShift, kept between frames; if no gear matches
    /// the direction, the previous choice is reused.
    /// </summary>
    int autoShiftToGear;

    float oigas;

    bool goForward;
    bool goBackward;
    bool pressedForward;

    /// <summary>
    /// kmhmeters update only their listed types, while meters update each entry by its own tipus.
    /// </summary>
    public kmhslottype[] kmhmeters;
    public meterscript[] meters;

    /// <summary>
    /// Speed of the previous frame; the difference to speed is the crash measure passed to
    /// DamageStuff.
    /// </summary>
    public float lspeed;

    /// <summary>
    /// Parts that passed WouldFallOff in the current crash; DamageStuff refills it for each crash
    /// and removes entries as they drop.
    /// </summary>
    List<partscript> currentParts;
    int numberToFallOff;
    int currentRandomFallOf;

    float crashLerp;
    float maxFalloffSpeed;
    float minFalloffSpeed;
    /// <summary>
    /// PID roll controller. It skips frames with zero deltaTime, which would divide by zero in the
    /// derivative. Example with P 10 and I, D 0: set point 0 and roll -3 give error 3 and output
    /// 30, clamped to ±balanceMaxForce, then applied as -30 torque about local z.
    /// </summary>
    public void Balance()
    {
        if (Time.deltaTime == 0f || RB == null)
        {
            return;
        }

        balanceOutput = 0f;

        balanceTargetSetAngle = balanceSetAngle + Mathf.Lerp(balanceSteerAngleMin, balanceSteerAngleMax, Mathf.InverseLerp(balanceSteerAngleSpeedMin, balanceSteerAngleSpeedMax, speed)) * isteer;
        balanceActualSetAngle = Mathf.Lerp(balanceActualSetAngle, balanceTargetSetAngle, Time.deltaTime * balanceSteerAngleLerp);

        // Signed angle in degrees from the car's up to world up, measured about its forward axis.
        balanceCurrentAngle = Vector3.SignedAngle(transform.up, Vector3.up, transform.forward);

        if (balanceLean)
        {
            float _leanTarget = Mathf.Lerp(balanceLeanMinAngle, balanceLeanMaxAngle, Mathf.InverseLerp(balanceLeanMinSpeed, balanceLeanMaxSpeed, speed)) * Mathf.Sign(isteer) * balanceLeanCurve.Evaluate(Mathf.Abs(isteer));
            balanceLeanCurrentAngle = Mathf.Lerp(balanceLeanCurrentAngle, _leanTarget, balanceLeanAngleLerp * Time.deltaTime);

            // Adding the smoothed lean shifts the measured angle, so the controller holds the car
            // tilted by that amount.
            balanceCurrentAngle += balanceLeanCurrentAngle;
        }

        // Outside the window the output stays 0, the integral does not grow and BalanceLastE keeps
        // its old value.
        if ((balanceCurrentAngle > balanceMinAngle && balanceCurrentAngle < balanceMaxAngle) || !balanceUseAngleLimit)
        {
            balanceE = balanceActualSetAngle - balanceCurrentAngle;

            BalanceIntegral += balanceE * Time.deltaTime;

            float _derivative = (balanceE - BalanceLastE) / Time.deltaTime;

            BalanceLastE = balanceE;

            balanceOutput = balanceE * balanceP + BalanceIntegral * balanceI + _derivative * balanceD;
        }

        balanceForce.x = 0f;
        balanceForce.y = 0f;
        balanceForce.z = Mathf.Clamp(balanceOutput, -balanceMaxForce, balanceMaxForce);

        RB.AddRelativeTorque(-balanceForce);
    }
    /// <summary>
    /// True when there is no electronics component, or when its output is above
    /// mainscript.lightTurnOffValue.
    /// </summary>
    public bool Electronics()
    {
        return electronics == null || electronics.output > mainscript.lightTurnOffValue;
    }
    [System.Obsolete("Does nothing, only there for mod compatibility.")]
    public void RefreshInteriorLight()
    {
    }
    /// <summary>
    /// Plays an impact sound scaled by impact speed; hits from pickupables flagged inInterior are
    /// ignored.
    /// </summary>
    private void OnCollisionEnter(Collision c)
    {
        pickupable _pickup = c.transform.root.GetComponent<pickupable>();
        if (_pickup != null && _pickup.inInterior)
        {
            return;
        }

        // Loudness band from relative speed: 3 m/s with collisionSoundM 1 gives 0.9, which picks
        // collide3; anything at or below 0.05 plays nothing.
        float _volume = c.relativeVelocity.magnitude;
        _volume *= collisionSoundM * 0.3f;

        if (_volume > 0.7f)
        {
            collideSound = mainscript.s.collide3[Random.Range(0, mainscript.s.collide3.Length)];
        }
        else if (_volume > 0.5f)
        {
            collideSound = mainscript.s.collide2[Random.Range(0, mainscript.s.collide2.Length)];
        }
        else if (_volume > 0.2f)
        {
            collideSound = mainscript.s.collide1[Random.Range(0, mainscript.s.collide1.Length)];
        }
        else if (_volume > 0.05f)
        {
            collideSound = mainscript.s.collide0[Random.Range(0, mainscript.s.collide0.Length)];
            // The quietest band plays its clips at full volume.
            _volume = 1f;
        }
        else
        {
            return;
        }

        // The clip is chosen even without groupScript, but it plays only when groupScript is set.
        if (groupScript != null)
        {
            mainscript.PlayClipAtPoint(collideSound, c.GetContact(0).point, _volume, true, groupScript.selectedGroup, mainscript.AudioPriorities[7]);
        }
    }
    /// <summary>
    /// Registers the car, creates CustomSpace, caches the particle modules, applies the Vinv flip,
    /// sets Rigidbody interpolation and builds the wheel-lock colliders.
    /// </summary>
    private void Start()
    {
        mainscript.s.Cars.Add(this);

        GameObject CustomSpaceObj = new GameObject();
        CustomSpace = CustomSpaceObj.transform;
        CustomSpaceObj.AddComponent<visszarako>();

        CustomSpaceObj.name = gameObject.name + " Custom Space";

        // lastPos starts in CustomSpace's frame, so the first distance step in Update is measured
        // from the spawn point.
        lastPos = CustomSpace.InverseTransformPoint(transform.position);

        // The module arrays match psSmoke by index; the smoke loops in Update rely on that.
        psSmokeMain = new ParticleSystem.MainModule[psSmoke.Length];
        psSmokeEmission = new ParticleSystem.EmissionModule[psSmoke.Length];
        for (int i = 0; i < psSmoke.Length; i++)
        {
            psSmokeMain[i] = psSmoke[i].main;
            psSmokeEmission[i] = psSmoke[i].emission;

            psSmokeMain[i].customSimulationSpace = CustomSpace;
        }

        if (CoolantSteam != null)
        {
            CoolantSteamMain = CoolantSteam.main;
            CoolantSteamEmission = CoolantSteam.emission;

            CoolantSteamMain.customSimulationSpace = CustomSpace;
        }

        player = mainscript.s.player;
        currentParts = new List<partscript>();

        // Runs once per Start, so each flip happens only once.
        if (Vinv)
        {
            VLegShift = !VLegShift;
            VHandGas = !VHandGas;
            VHandBrake = !VHandBrake;

            VHandClutch = !VHandClutch;

            VLegHandbrake = !VLegHandbrake;
        }

        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }

        if (RB != null)
        {
            RB.interpolation = mainscript.RBI();
        }

        // Needs the wheel lists already set; it creates one box collider per distinct wheel and
        // leaves the wheels unlocked before the handbrake objects are synced.
        WheelColliderLockInit();
        UpdHandbrakeObjs();
    }
    /// <summary>
    /// CustomSpace is a separate object, so it is destroyed here along with the list entry.
    /// </summary>
    private void OnDestroy()
    {
        if (CustomSpace != null)
        {
            Destroy(CustomSpace.gameObject);
        }

        mainscript.s.Cars.Remove(this);
    }
    /// <summary>
    /// Starts a horn blast lasting a random time between r1 and r2 seconds; Update fades it out.
    /// </summary>
    public void HornHit(float r1, float r2)
    {
        hornTime = Random.Range(r1, r2);
        hornHit = true;
        hornHitTime = Time.time;
    }
    public void Paused()
    {
        enabled = false;
    }
    public void UnPaused()
    {
        enabled = true;
    }
    /// <summary>
    /// Per-frame hub. The order matters: ResetInput, then input reading and AutoShift, then
    /// UpdMulti, then Stuff and ControlStuff, then the engine inputs, Throttle and DamageStuff.
    /// </summary>
    private void Update()
    {
        if (Time.timeScale == 0f)
        {
            return;
        }

        // Read once at the top so the send in UpdMulti and the comparison with remote gas both see
        // this frame's pedal.
        bikeGas = bikepedal != null ? bikepedal.gas : 0f;

        foreach (forgocucc F in forgo_kerek)
        {
            F.T.Rotate(F.axis, avgRpm * differentialRatio * Time.deltaTime * F.modifier, Space.Self);
        }

        if (Engine != null)
        {
            foreach (forgocucc F in forgo_motor)
            {
                F.T.Rotate(F.axis, Engine.rpm * Time.deltaTime * F.modifier, Space.Self);
            }
        }

        electronicsFine = Electronics();

        localIgnition = ignition && electronicsFine;

        // Keeps coolant matched to the slot: it is found when a part with coolantTankscript
        // appears and dropped when the part leaves.
        if (coolantSlot != null)
        {
            if (coolant == null)
            {
                if (coolantSlot.part != null && coolantSlot.part.GetComponent<coolantTankscript>() != null)
                {
                    coolant = coolantSlot.part.GetComponent<coolantTankscript>();
                }
            }
            else
            {
                if (coolantSlot.part == null || coolantSlot.part.GetComponent<coolantTankscript>() == null)
                {
                    coolant = null;
                }
            }
        }

        // Animates the gear stick over TransmissionLerp seconds in three stages. Example: 0.1 s
        // after a shift, transMissionLerp is 0.15 and the progress is 0.4, the second stage, at
        // 0.2 of the way toward the new gear's Path.
        if (Transmission != null)
        {
            if (transMissionLerp > 0f)
            {
                transMissionLerp -= Time.deltaTime;

                transMissionLerp2 = Mathf.InverseLerp(TransmissionLerp, 0f, transMissionLerp);
                if (transMissionLerp2 < transmissionStage1)
                {
                    transMissionLerp3 = Mathf.InverseLerp(0f, transmissionStage1, transMissionLerp2);

                    // Lerping from the current pose each frame gives an eased motion rather than a
                    // straight linear path.
                    Transmission.position = Vector3.Lerp(Transmission.position, gears[lastgear + 1].Path.position, transMissionLerp3);
                    Transmission.rotation = Quaternion.Lerp(Transmission.rotation, gears[lastgear + 1].Path.rotation, transMissionLerp3);
                }
                else if (transMissionLerp2 < transmissionStage2)
                {
                    transMissionLerp3 = Mathf.InverseLerp(transmissionStage1, transmissionStage2, transMissionLerp2);

                    Transmission.position = Vector3.Lerp(Transmission.position, gears[gear + 1].Path.position, transMissionLerp3);
                    Transmission.rotation = Quaternion.Lerp(Transmission.rotation, gears[gear + 1].Path.rotation, transMissionLerp3);
                }
                else
                {
                    transMissionLerp3 = Mathf.InverseLerp(transmissionStage2, 1f, transMissionLerp2);

                    Transmission.position = Vector3.Lerp(Transmission.position, gears[gear + 1].Pos.position, transMissionLerp3);
                    Transmission.rotation = Quaternion.Lerp(Transmission.rotation, gears[gear + 1].Pos.rotation, transMissionLerp3);
                }
            }
            else
            {
                // At rest the stick snaps to the current gear's Pos every frame.
                Transmission.position = gears[gear + 1].Pos.position;
                Transmission.rotation = gears[gear + 1].Pos.rotation;
            }
        }

        // Boiling runs between minSteamTemp and maxCarTemp: halfway between them gives half the
        // steam rate and volume. It needs coolant with an amount above zero; otherwise sound and
        // steam stop.
        if (CoolantBoil != null && Engine != null)
        {
            if (Engine.temp > mainscript.s.minSteamTemp)
            {
                if (coolant != null && coolant.coolant.F.GetAmount() > 0f)
                {
                    float _lerper = Mathf.InverseLerp(mainscript.s.minSteamTemp, mainscript.s.maxCarTemp, Engine.temp);

                    if (settingsscript.s.S.BSmoke)
                    {
                        CoolantSteamEmission.enabled = true;
                        CoolantSteamEmission.rateOverTime = Mathf.Lerp(0f, CoolantSteamMaxRate, _lerper);
                    }
                    else
                    {
                        CoolantSteamEmission.enabled = false;
                        CoolantSteamEmission.rateOverTime = 0f;
                    }

                    CoolantBoil.volume = Mathf.Lerp(0f, coolantBoilMaxSound, _lerper);
                    if (!CoolantBoil.isPlaying)
                    {
                        CoolantBoil.Play();
                    }

                    // coolantEvaporateRate is divided by 60 and scaled by frame time and boil
                    // strength, so the full rate applies only at maxCarTemp.
                    coolant.coolant.F.ChangeWithoutMix(-(mainscript.s.coolantEvaporateRate / 60f) * Time.deltaTime * _lerper);
                }
                else
                {
                    CoolantBoil.Stop();

                    CoolantSteamEmission.enabled = false;
                    CoolantSteamEmission.rateOverTime = 0f;
                }
            }
            else
            {
                CoolantBoil.Stop();

                CoolantSteamEmission.enabled = false;
                CoolantSteamEmission.rateOverTime = 0f;
            }
        }

        // Clears last frame's inputs first, so a control that no one touches this frame reads as
        // released.
        ResetInput();

        bool lock_idk = false;

        if (driving || driving2)
        {
            // Input is read only when the player is not free-looking with the look key, or is
            // leaning, and only while player.mind is set and the game is not sleeping.
            if (!inputscript.i.keyLooking || inputscript.i.lean)
            {
                if (mainscript.s.player.mind && !mainscript.s.sleeping)
                {
                    GetPlayerInput();
                }
            }

            if (driving)
            {
                if (isPlayerDriving)
                {
                    player.Bdriving = true;
                }

                if (balanced)
                {
                    Balance();
                }

                // Runs after input is read, so it can swap throttle and brake and raise clutch
                // before UpdMulti and ControlStuff use them.
                AutoShift();
            }
        }
        else
        {
            if (multiControlling)
            {
                if (balanced)
                {
                    Balance();
                }
            }

            // Only when no one sits in the car, the first push-grip in use sets the steering;
            // lock_idk tells UpdMulti that the car counts as being driven.
            foreach (pushgripable P in pushgrip)
            {
                if (P.inuse)
                {
                    lock_idk = true;

                    isteer = P.steerValue;

                    steer = isteer * steerAngle;

                    if (balanced)
                    {
                        Balance();
                    }

                    break;
                }
            }
        }

        // The usable objects add to the input without clearing it, and turned is reset here so
        // each turn counts once.
        ihorn = ihorn || hornUsable.Holding();
        iignitionDown = iignitionDown || ignitionUsable.turned;
        iignition = iignition || ignitionUsable.Holding();
        ignitionUsable.turned = false;

        IgnitionStuff();

        if (ihorn)
        {
            currenthorn = Mathf.MoveTowards(currenthorn, 1f, Time.deltaTime * 10f);
        }
        else
        {
            currenthorn = Mathf.MoveTowards(currenthorn, 0f, Time.deltaTime * 10f);
        }

        // A crash horn blast overrides the pressed level until hornTime has passed.
        if (hornHit)
        {
            float _hspace = Time.time - hornHitTime;
            if (_hspace < hornTime)
            {
                currenthorn = Mathf.Lerp(1f, 0f, Mathf.InverseLerp(0f, hornTime, _hspace));
            }
        }

        // Remote inputs are merged after local ones, so they can raise but not lower local pedals.
        UpdMulti(lock_idk);

        foreach (Pedal P in PedalsGas)
        {
            UpdPedal(P, throttle);
        }

        foreach (Pedal P in PedalsClutch)
        {
            UpdPedal(P, clutch);
        }

        foreach (Pedal P in PedalsBrake)
        {
            UpdPedal(P, brake);
        }

        foreach (Pedal P in PedalsHandBrake)
        {
            UpdPedal(P, handbrake);
        }

        // An active wheel lock is released once the handbrake drops below 0.5 or 2 s after it was
        // set.
        if (whlocked)
        {
            if (handbrake < 0.5f || (Time.time - whlockedTime) >= 2f)
            {
                Lock(false);
            }
        }

        float addDist = 0f;

        // Distance advances only while speed is above 0, which excludes a locked car; 15 m of
        // movement adds 0.015 km.
        if (speed > 0f)
        {
            addDist = (CustomSpace.InverseTransformPoint(transform.position) - lastPos).magnitude * 0.001f;

            distance += addDist;

            if (isPlayerDriving && driving)
            {
                mainscript.DistanceWrite(addDist);
            }
        }

        // With no tank the amount counts as 0, so the fuel LED lights whenever lowFuelValue is
        // above 0.
        ledFuel = (Tank != null ? Tank.F.GetAmount() : 0f) < lowFuelValue;

        ledHeadlight = false; ledHeadlight2 = false;

        // Light state 1 lights the first headlight LED and state 2 lights both, and only while
        // electronicsFine is true.
        if (electronicsFine)
        {
            switch (lightUsable.currentTurnState)
            {
                case 1:
                    ledHeadlight = true;
                    break;
                case 2:
                    ledHeadlight = true; ledHeadlight2 = true;
                    break;
            }
        }

        foreach (kmhslottype KT in kmhmeters)
        {
            foreach (partslotscript KS in KT.slots)
            {
                if (KS.part != null && KS.part.p.meter != null)
                {
                    foreach (string KTT in KT.types)
                    {
                        METERUPD(KS.part.p.meter, KTT, KT.force, KT.force, KT.modifier);
                    }

                    METERUPD2(KS.part.p.meter, addDist);
                }
            }
        }

        foreach (meterscript M in meters)
        {
            METERUPD(M, "", true, false, 1f);
            METERUPD2(M, addDist);
        }

        // Updated after the meters have used addDist, so the next frame measures from here.
        lastPos = CustomSpace.InverseTransformPoint(transform.position);

        // Tank lookup order: a tankscript on this object, then one on the part in tankslot, then
        // the first of that part's saved tanks. An emptied slot clears Tank first.
        if (tankslot != null && tankslot.part == null)
        {
            Tank = null;
        }

        if (Tank == null)
        {
            Tank = GetComponent<tankscript>();

            if (Tank == null && tankslot != null && tankslot.part != null)
            {
                Tank = tankslot.part.GetComponent<tankscript>();

                if (Tank == null)
                {
                    if (tankslot.part.tosaveitem.tanks != null && tankslot.part.tosaveitem.tanks.Length > 0)
                    {
                        Tank = tankslot.part.tosaveitem.tanks[0];
                    }
                }
            }
        }

        // Without an engine the smoke is switched off and the oil and battery LEDs are set on; the
        // LEDs still show only while localIgnition is true.
        if (Engine == null)
        {
            if (EngineSlot != null && EngineSlot.part != null && EngineSlot.part.GetComponent<enginescript>() != null)
            {
                Engine = EngineSlot.part.GetComponent<enginescript>();
            }

            for (int i = 0; i < psSmokeEmission.Length; i++)
            {
                psSmokeEmission[i].enabled = false;
                psSmokeEmission[i].rateOverTime = 0f;
            }

            ledOil = true;
            ledBattery = true;
        }
        else
        {
            if (EngineSlot.part == null)
            {
                Engine = null;
            }
            else
            {
                if (ledOilTestTwoStrokeDefault)
                {
                    ledOil = (Engine.twostroke && Engine.OilWeak > 0.4f) || Engine.rpm < ledOilTestRpm;
                }
                else
                {
                    if (Engine.T != null)
                    {
                        ledOil = Engine.T.F.GetAmount() < lowOilValue || Engine.rpm < ledOilTestRpm;
                    }
                }

                ledBattery = Engine.rpm < ledBatteryTestRpm;

                // Runs before the engine inputs are written further down, so the engine sees the
                // igas, iclutch and related values set on the previous frame.
                Engine.Upd(this);

                if (Engine.running)
                {
                    if (coolant != null && Engine != null)
                    {
                        coolant.Cool(speed, Engine);
                    }

                    if (settingsscript.s.S.BSmoke)
                    {
                        // The burn colour is read from the tank at most every 2 s and applied to
                        // every smoke system.
                        if (Time.time > nextSmokeColorTime && Tank != null)
                        {
                            nextSmokeColorTime = Time.time + 2f;

                            currentSmokeColor = Tank.F.GetBurnColor();

                            for (int i = 0; i < psSmokeEmission.Length; i++)
                            {
                                psSmokeMain[i].startColor = currentSmokeColor;
                            }
                        }

                        for (int i = 0; i < psSmokeEmission.Length; i++)
                        {
                            psSmokeEmission[i].enabled = true;
                            // Example: 3000 rpm of a 6000 maxRpm with defSmokeRate 20 gives a rate
                            // of 10.
                            psSmokeEmission[i].rateOverTime = Mathf.InverseLerp(0f, Engine.maxRpm, Engine.rpm) * Engine.defSmokeRate;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < psSmokeEmission.Length; i++)
                    {
                        psSmokeEmission[i].enabled = false;
                        psSmokeEmission[i].rateOverTime = 0f;
                    }

                    if (tolatoHang != null)
                    {
                        tolatoHang.Stop();
                    }
                }
            }
        }

        if (localIgnition)
        {
            if (gears[gear + 1].ratio < 0f)
            {
                if (tolatoHang != null)
                {
                    if (!tolatoHang.isPlaying)
                    {
                        tolatoHang.Play();
                    }
                }
            }
            else
            {
                if (tolatoHang != null)
                {
                    tolatoHang.Stop();
                }
            }
        }

        foreach (ledkijelzoscript led in leds)
        {
            LEDUPD(led);
        }

        // Brake noise grows with both pedal and speed, for example brake 0.5 at 40 km/h with
        // brakeSoundM 0.05 gives volume 1.
        SBrake.volume = brake * speed * brakeSoundM;

        if (RB != null)
        {
            if (!RB.isKinematic)
            {
                // Caps the physics speed at mainscript.s.maxCarVelocity; kinematic bodies are left
                // alone.
                RB.velocity = Vector3.ClampMagnitude(RB.velocity, mainscript.s.maxCarVelocity);
            }
        }

        // At 15 per second the visual wheel closes about a quarter of the gap per frame at 60 fps.
        steerWheel = Mathf.Lerp(steerWheel, steer, 15f * Time.deltaTime);

        TsteerWheel.localEulerAngles = new Vector3(TsteerWheel.localEulerAngles.x, TsteerWheel.localEulerAngles.y, steerWheel * FsteerM);

        if (currenthorn > 0f && HornHandPos != null)
        {
            if (driving || driving2)
            {
                if (isPlayerDriving)
                {
                    mainscript.s.player.MoveNearestHand(HornHandPos);
                }
            }
        }

        if (settingsscript.s.S.BSmoke)
        {
            for (int i = 0; i < psSmoke.Length; i++)
            {
                if (!psSmoke[i].IsAlive())
                {
                    psSmoke[i].Play();
                }
            }
        }
        else
        {
            for (int i = 0; i < psSmoke.Length; i++)
            {
                psSmoke[i].Clear();
                psSmoke[i].Stop();
            }
        }

        // Hand and leg posing for ignition and lights applies only in the driving2 role.
        if (driving2)
        {
            if (iLightsBDown)
            {
                InteractSwitchLights();
            }

            if (iignition)
            {
                if (IgnitionHandPos != null)
                {
                    currentIgnitionPos = IgnitionHandPos;
                }
                else if (Engine != null && Engine.gearstick != null && Engine.gearstick.KickNitionHandPos != null)
                {
                    currentIgnitionPos = Engine.gearstick.KickNitionHandPos;
                }
                else
                {
                    currentIgnitionPos = null;
                }

                if (isPlayerDriving)
                {
                    // While cranking, or once the ignition has been held for half of startingTime,
                    // the leg moves to the kick-start position if there is one.
                    if (starting || startingValue > startingTime * 0.5f)
                    {
                        if (Engine != null && Engine.gearstick != null && Engine.gearstick.KickNitionHandPos != null)
                        {
                            mainscript.s.player.MoveNearestLeg(Engine.gearstick.KickNitionHandPos);
                        }
                    }

                    if (currentIgnitionPos != null)
                    {
                        // With VDontHoldIgnitionWhenStart, the hand touches the ignition only on
                        // the first held frame; after release it returns while startingValue is
                        // below startingTime.
                        if (!VDontHoldIgnitionWhenStart || !lastignition)
                        {
                            if (VLegIgnition)
                            {
                                mainscript.s.player.MoveNearestLeg(currentIgnitionPos);
                            }
                            else
                            {
                                mainscript.s.player.MoveNearestHand(currentIgnitionPos);
                            }
                        }
                    }
                }
            }
            else
            {
                if (lastignition && startingValue < startingTime && VDontHoldIgnitionWhenStart)
                {
                    if (isPlayerDriving && currentIgnitionPos != null)
                    {
                        if (VLegIgnition)
                        {
                            mainscript.s.player.MoveNearestLeg(currentIgnitionPos);
                        }
                        else
                        {
                            mainscript.s.player.MoveNearestHand(currentIgnitionPos);
                        }
                    }
                }
            }
        }

        // A part's own headlight reference is used when set; otherwise every headlightscript in
        // its children gets the light state.
        foreach (partslotscript PS in headlights)
        {
            if (PS.part != null)
            {
                if (PS.part.p.headlight != null)
                {
                    PS.part.p.headlight.SwitchState(lightUsable.currentTurnState);
                }
                else
                {
                    headlightscript[] HS = PS.part.p.GetComponentsInChildren<headlightscript>();

                    foreach (headlightscript H in HS)
                    {
                        H.SwitchState(lightUsable.currentTurnState);
                    }
                }
            }
        }

        if (currenthorn > 0f)
        {
            SHornSound.volume = currenthorn;

            if (!SHornSound.isPlaying)
            {
                SHornSound.Play();
            }

            // Horn pitch follows the outside temperature: -5 maps to HornPitchMin, 30 to
            // HornPitchMax, and 12.5 lies halfway.
            SHornSound.pitch = Mathf.Lerp(HornPitchMin, HornPitchMax, Mathf.InverseLerp(-5f, 30f, mainscript.s.GetTemp()));
        }
        else
        {
            SHornSound.Stop();
        }

        // Stuff refreshes speed and avgRpm before ControlStuff uses speed in UpdObjs.
        Stuff();
        ControlStuff();

        // Clears the pedals once more when no local or remote driver is present.
        if (!driving && !multiControlling)
        {
            throttle = 0f;
            clutch = 0f;
            brake = 0f;
        }

        // The left leg starts at DefLLPos, or at the clutch when there is no default and the car
        // has a clutch; recent pedal use then overrides it for legDelay seconds.
        if (LLDrivePos != null)
        {
            if (DefLLPos != null)
            {
                LLDrivePos.position = DefLLPos.position;
                LLDrivePos.rotation = DefLLPos.rotation;
            }
            else if (ClutchLegPos != null && !VNoClutch)
            {
                LLDrivePos.position = ClutchLegPos.position;
                LLDrivePos.rotation = ClutchLegPos.rotation;
            }

            if (clutch > 0f)
            {
                MovedLegToClutch();
            }
            else if (throttle > 0f && brake > 0f)
            {
                MovedLegToBrake2();
            }

            if (lbrakeLeg > 0f && BrakeLegPos != null)
            {
                lbrakeLeg -= Time.deltaTime;

                // With VHandBrake the brake is a hand control: the player's hand moves there and
                // the leg stays put.
                if (VHandBrake)
                {
                    if (isPlayerDriving)
                    {
                        player.MoveNearestHand(BrakeLegPos);
                    }
                }
                else
                {
                    LLDrivePos.position = BrakeLegPos.position;
                    LLDrivePos.rotation = BrakeLegPos.rotation;
                }
            }

            if (clutchLeg > 0f && ClutchLegPos != null)
            {
                clutchLeg -= Time.deltaTime;

                if (!VNoClutch)
                {
                    if (VHandClutch)
                    {
                        if (isPlayerDriving)
                        {
                            player.MoveNearestHand(ClutchLegPos);
                        }
                    }
                    else
                    {
                        LLDrivePos.position = ClutchLegPos.position;
                        LLDrivePos.rotation = ClutchLegPos.rotation;
                    }
                }
            }
        }
        if (RLDrivePos != null)
        {
            if (DefRLPos != null)
            {
                RLDrivePos.position = DefRLPos.position;
                RLDrivePos.rotation = DefRLPos.rotation;
            }
            else if (GasLegPos != null)
            {
                RLDrivePos.position = GasLegPos.position;
                RLDrivePos.rotation = GasLegPos.rotation;
            }

            // The right leg goes to the brake or the gas for legDelay seconds after each use, and
            // gas wins when both timers run, because its pose is written last.
            if (brake > 0f)
            {
                MovedLegToBrake();
            }
            if (throttle > 0f)
            {
                MovedLegToGas();
            }

            if (brakeLeg > 0f)
            {
                brakeLeg -= Time.deltaTime;

                if (BrakeLegPos != null)
                {
                    if (VHandBrake)
                    {
                        if (isPlayerDriving)
                        {
                            player.MoveNearestHand(BrakeLegPos);
                        }
                    }
                    else
                    {
                        RLDrivePos.position = BrakeLegPos.position;
                        RLDrivePos.rotation = BrakeLegPos.rotation;
                    }
                }
            }
            if (gasLeg > 0f)
            {
                gasLeg -= Time.deltaTime;

                if (GasLegPos != null)
                {
                    if (VHandGas)
                    {
                        if (isPlayerDriving)
                        {
                            player.MoveNearestHand(GasLegPos);
                        }
                    }
                    else
                    {
                        RLDrivePos.position = GasLegPos.position;
                        RLDrivePos.rotation = GasLegPos.rotation;
                    }
                }
            }
        }

        // Feeds this frame's controls to the engine; the neutral check forces the engine-side
        // clutch value to 0.
        if (Engine != null)
        {
            Engine.igas = throttle;
            // Engine-side wheel rpm: 100 wheel rpm with differential 4 in a 3.0 gear gives 1200.
            Engine.iwrpm = avgRpm * differentialRatio * gears[gear + 1].ratio;
            // The engine takes engagement, so a fully pressed clutch of 1 becomes 0.
            Engine.iclutch = 1f - clutch;
            if (gears[gear + 1].ratio == 0f)
            {
                Engine.iclutch = 0f;
            }
            Engine.iFreeRun = gears[gear + 1].freeRun;

            Engine.iIgnition = localIgnition;
            Engine.iStart = starting || mstarting;
            Engine.iSpeed = speed;
            Engine.iFuel = Tank;
            Engine.igroupScript = groupScript;
        }

        // Remote cranking lasts one frame per message.
        mstarting = false;

        // Set before Throttle, which reads selectedgr for torque.
        selectedgr = gears[gear + 1].ratio;

        Throttle();

        if (SReverseSound != null)
        {
            if (Engine != null)
            {
                if (gears[gear + 1].ratio < 0f)
                {
                    if (!SReverseSound.isPlaying)
                    {
                        SReverseSound.Play();
                    }

                    // Reverse whine rises with |rpm| over maxRpm, is silenced by the clutch, and
                    // its pitch runs from 0.9 to 1.1.
                    float _lerper = Mathf.InverseLerp(0f, Engine.maxRpm, Mathf.Abs(Engine.rpm));

                    SReverseSound.volume = _lerper * Engine.SReverseVolume * (1f - clutch);
                    SReverseSound.pitch = Mathf.Lerp(0.9f, 1.1f, _lerper);
                }
                else
                {
                    SReverseSound.volume = 0f;
                    SReverseSound.Stop();
                }
            }
            else
            {
                SReverseSound.volume = 0f;
                SReverseSound.Stop();
            }
        }

        // The crash measure is the absolute change in km/h since the previous frame.
        DamageStuff(Mathf.Abs(speed - lspeed));

        lspeed = speed;

        if (RB != null)
        {
            LV = RB.velocity;
        }
        else
        {
            LV = Vector3.zero;
        }
    }
    /// <summary>
    /// Recomputes every wheel list: brake torques are reset to 0, driven wheels get engine torque
    /// and engine braking, the brake and handbrake lists get pedal torque, and every touched wheel
    /// keeps at least minWheelMotorTorque.
    /// </summary>
    public void SetWheel(WheelCollider W)
    {
        foreach (WheelCollider r in WHDriven)
        {
            if (bikepedal == null || bikepedal.disabled)
            {
                // Skipped while a working bike pedal is present, so the pedal's own torque is not
                // overwritten.
                r.motorTorque = mainscript.minWheelMotorTorque;
            }

            r.brakeTorque = 0f;
        }

        foreach (WheelCollider r in WHSteer)
        {
            r.brakeTorque = 0f;
        }

        foreach (WheelCollider r in WHInvSteer)
        {
            r.brakeTorque = 0f;
        }

        foreach (WheelCollider r in WHBrakeOnly)
        {
            r.brakeTorque = 0f;
        }

        foreach (WheelCollider r in WHHandBrake)
        {
            r.brakeTorque = 0f;
        }

        foreach (WheelCollider r in WHDriven)
        {
            float _BT = 0f;

            if (Engine != null)
            {
                // In neutral there is no engine braking, and the motor torque set above stays in
                // place.
                if (selectedgr == 0f)
                {
                    _BT = 0f;
                }
                else
                {
                    // Split across fitted driven wheels: output 100 with ratio 3 and differential
                    // 4 over 2 wheels gives 600 per wheel. Values at or below the minimum in
                    // magnitude are not applied.
                    ftorque = Engine.actualOutput * selectedgr * differentialRatio / (float)DrivenWheelsNum();
                    if (Mathf.Abs(ftorque) > mainscript.minWheelMotorTorque)
                    {
                        r.motorTorque = ftorque;
                    }
                    _BT = Mathf.Abs(Engine.brakeOutput * selectedgr * differentialRatio) / (float)DrivenWheelsNum();
                }
            }

            r.brakeTorque = _BT;
            lastNM = r.motorTorque;
            lastBrakeNM = r.brakeTorque;

            // Keeps a small non-zero motor torque on every wheel, for any sign of the computed
            // value.
            if (Mathf.Abs(r.motorTorque) < mainscript.minWheelMotorTorque)
            {
                r.motorTorque = mainscript.minWheelMotorTorque;
            }
        }

        foreach (WheelCollider r in WHSteer)
        {
            if (Mathf.Abs(r.motorTorque) < mainscript.minWheelMotorTorque)
            {
                r.motorTorque = mainscript.minWheelMotorTorque;
            }
        }
        foreach (WheelCollider r in WHInvSteer)
        {
            if (Mathf.Abs(r.motorTorque) < mainscript.minWheelMotorTorque)
            {
                r.motorTorque = mainscript.minWheelMotorTorque;
            }
        }

        // Added on top of the engine braking set above, which is why brake torques are reset at
        // the start.
        foreach (WheelCollider r in WHBrakeOnly)
        {
            r.brakeTorque += brakePower * brake;

            if (Mathf.Abs(r.motorTorque) < mainscript.minWheelMotorTorque)
            {
                r.motorTorque = mainscript.minWheelMotorTorque;
            }
        }
        foreach (WheelCollider r in WHHandBrake)
        {
            r.brakeTorque += maxHandBrake * handbrake;

            if (Mathf.Abs(r.motorTorque) < mainscript.minWheelMotorTorque)
            {
                r.motorTorque = mainscript.minWheelMotorTorque;
            }
        }
    }
    /// <summary>
    /// Calls SetWheel once for each driven wheel.
    /// </summary>
    public void Throttle()
    {
        foreach (WheelCollider w in WHDriven)
        {
            SetWheel(w);
        }
    }
    /// <summary>
    /// Applies steering to the wheels, copies the inputs into the applied pedals, resolves the
    /// handbrake, syncs it, and handles gear selection for the driver.
    /// </summary>
    public void ControlStuff()
    {
        if (driving2 || multiControlling)
        {
            // Steering is rebuilt from isteer only for the driving2 role or remote control;
            // otherwise steer keeps what Update or UpdMulti set.
            float _stear = isteer * steerAngle;

            steer = _stear;
        }

        foreach (WheelCollider WH in WHSteer)
        {
            WH.steerAngle = steer;
        }

        foreach (WheelCollider WH in WHInvSteer)
        {
            WH.steerAngle = -steer;
        }

        if (driving || multiControlling)
        {
            if (!noGasWhilePedaling || !pedaling)
            {
                throttle = ithrottle;
            }
            else
            {
                throttle = 0f;
            }

            clutch = iclutch;
            brake = ibrake;

            // The bike pedal works only while the engine is not running, or when there is no
            // engine at all.
            if (bikepedal == null)
            {
                pedaling = false;
            }
            else
            {
                if (Engine == null)
                {
                    bikepedal.disabled = false;
                }
                else
                {
                    bikepedal.disabled = Engine.running;
                }

                pedaling = !bikepedal.disabled;
            }
        }
        else
        {
            throttle = 0f;
            clutch = 0f;
            brake = 0f;
            pedaling = false;
        }

        if (driving2)
        {
            // With the analog handbrake setting, the toggle is cleared and the handbrake axis is
            // used directly; otherwise the button toggles BhandBrake.
            if (settingsscript.s.S.CBenableHandBrake)
            {
                BhandBrake = false;
                handbrake = ihandbrake;
            }
            else
            {
                if (ihandbrakeBDown)
                {
                    InteractHandbrake();
                }
            }
        }

        if (BhandBrake)
        {
            handbrake = 1f;
        }
        else if (!settingsscript.s.S.CBenableHandBrake)
        {
            handbrake = 0f;
        }

        // In automatic mode the analog handbrake input can still raise the value.
        if (IsAutoShift())
        {
            handbrake = Mathf.Max(handbrake, ihandbrake);
        }

        HandbrakeSound();

        // Sent only when the value changed since the previous frame.
        if (syncScript.IsConnected())
        {
            if (prevHandBrake != handbrake)
            {
                syncScript.s.SendCarHandbrake(carid, handbrake);
            }
        }

        // The objects are refreshed only when the value crosses 0.5 between frames.
        if (prevHandBrake < 0.5f && handbrake >= 0.5f || prevHandBrake > 0.5f && handbrake <= 0.5f)
        {
            UpdHandbrakeObjs();
        }

        UpdObjs();

        prevHandBrake = handbrake;

        if (driving)
        {
            // Gear input is read only with the clutch down, automatic clutch, or forced automatic
            // that the player has not overridden.
            if (clutch > 0f || settingsscript.s.S.BAutoClutch || (forceAutomaticTransmission && !settingsscript.s.S.BForceManual))
            {
                shifted = false;

                int NG = gear;

                // With an H-shifter the held position is the gear, and no position held means
                // neutral; shifted is set only when the result differs from the current gear.
                if (settingsscript.s.S.CBHShifter)
                {
                    if (igrDown)
                    {
                        NG = -1;
                    }
                    else if (ignDown)
                    {
                        NG = 0;
                    }
                    else if (ig1Down)
                    {
                        NG = 1;
                    }
                    else if (ig2Down)
                    {
                        NG = 2;
                    }
                    else if (ig3Down)
                    {
                        NG = 3;
                    }
                    else if (ig4Down)
                    {
                        NG = 4;
                    }
                    else if (ig5Down)
                    {
                        NG = 5;
                    }
                    else if (ig6Down)
                    {
                        NG = 6;
                    }
                    else
                    {
                        NG = 0;
                    }

                    shifted = NG != gear;
                }
                else
                {
                    // With buttons, several presses in one frame resolve to the last one checked,
                    // so the highest gear wins.
                    if (igrDown)
                    {
                        NG = -1;
                        shifted = true;
                    }

                    if (ignDown)
                    {
                        NG = 0;
                        shifted = true;
                    }

                    if (ig1Down)
                    {
                        NG = 1;
                        shifted = true;
                    }

                    if (ig2Down)
                    {
                        NG = 2;
                        shifted = true;
                    }

                    if (ig3Down)
                    {
                        NG = 3;
                        shifted = true;
                    }

                    if (ig4Down)
                    {
                        NG = 4;
                        shifted = true;
                    }

                    if (ig5Down)
                    {
                        NG = 5;
                        shifted = true;
                    }

                    if (ig6Down)
                    {
                        NG = 6;
                        shifted = true;
                    }
                }

                // Maps button numbers onto the array. If gears[0] is neutral, button 1 gives NG 0,
                // which is gears[1]. If gears[0] is a forward gear, button 1 gives NG -1, which is
                // gears[0], and neutral becomes -2 and is rejected below.
                if (gears[0].ratio == 0f)
                {
                    NG--;
                }
                else if (gears[0].ratio > 0f)
                {
                    NG -= 2;
                }

                // Sequential up and down shifts override any button choice.
                if (iupshiftDown)
                {
                    NG = gear + 1;
                    shifted = true;
                }

                if (idownshiftDown)
                {
                    NG = gear - 1;
                    shifted = true;
                }

                // Out-of-range choices keep the current gear.
                if (NG > gears.Length - 2 || NG < -1)
                {
                    NG = gear;
                }

                if (shifted)
                {
                    // The gear changes only with the clutch past half or with automatic clutch; a
                    // failed attempt still plays the grind sound below.
                    if (clutch > 0.5f || ((settingsscript.s.S.BAutoClutch || forceAutomaticTransmission) && !settingsscript.s.S.BForceManual))
                    {
                        ShiftTo(NG, true);
                    }

                    if (Engine != null)
                    {
                        // Grinding plays when a running engine is shifted with the clutch below
                        // 0.8 in manual mode, louder the less clutch is pressed.
                        if ((clutch < 0.8f && Engine.running && !settingsscript.s.S.BAutoClutch && (!forceAutomaticTransmission || settingsscript.s.S.BForceManual)) || playTransmissionSoundsInAutomatic)
                        {
                            SValtoSound.PlayOneShot(rosszvaltoSound, 1f - clutch);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Changes gear and calls Shifted. When the gear is unchanged it returns unless _tryanyway is
    /// set, in which case Shifted still runs with no sound or animation.
    /// </summary>
    public void ShiftTo(int pg, bool _tryanyway = false, bool multi = false)
    {
        if (gear == pg)
        {
            PlayTransmissionAnimation = false;

            if (!_tryanyway)
            {
                return;
            }
        }
        else
        {
            PlayTransmissionAnimation = true;
        }

        lastgear = gear;
        gear = pg;
        Shifted(PlayTransmissionAnimation);
    }
    /// <summary>
    /// Starts the stick animation and the shift sound, tells the engine gear stick whether the
    /// shift went to neutral, up or down, and moves the driver's hand or leg to the shift position.
    /// </summary>
    public void Shifted(bool playSoundAndAnimation = true)
    {
        if (playSoundAndAnimation)
        {
            transMissionLerp = TransmissionLerp;
            if (!IsAutoShift() || playTransmissionSoundsInAutomatic)
            {
                SValtoSound.PlayOneShot(valtoSounds[Random.Range(0, valtoSounds.Length)], 1f);
            }
        }

        if (Engine != null && Engine.gearstick != null)
        {
            if (gears[gear + 1].ratio == 0f)
            {
                Engine.gearstick.ShiftN();
            }
            else if (gear > lastgear)
            {
                Engine.gearstick.ShiftU();
            }
            else if (gear < lastgear)
            {
                Engine.gearstick.ShiftD();
            }
        }

        if (TransmissionHandPos != null)
        {
            currentTransmissionPos = TransmissionHandPos;
        }
        else if (Engine != null && Engine.gearstick != null && Engine.gearstick.TransmissionHandPos != null)
        {
            currentTransmissionPos = Engine.gearstick.TransmissionHandPos;
        }
        else
        {
            currentTransmissionPos = null;
        }

        // In automatic mode the hand stays put unless shifting is done with the leg.
        if (!IsAutoShift() || VLegShift)
        {
            if (currentTransmissionPos != null)
            {
                if (driving)
                {
                    if (VLegShift)
                    {
                        player.MoveNearestLeg(currentTransmissionPos, TransmissionLerp);
                    }
                    else
                    {
                        player.MoveNearestHand(currentTransmissionPos, TransmissionLerp);
                    }
                }
            }
        }
    }
    /// <summary>
    /// In automatic mode, picks a gear from the inputs and motion, swaps throttle and brake when
    /// reversing, and raises clutch at low rpm. It runs only while driving and needs an engine.
    /// </summary>
    public void AutoShift()
    {
        if (IsAutoShift())
        {
            if (Engine != null)
            {
                inReverseGear = gears[gear + 1].ratio < 0f;

                if (RB != null)
                {
                    // The dot with forward scaled by the speed gives |v|² times the cosine of the
                    // angle, so 0.5 m/s straight ahead gives 0.25, inside the dead zone.
                    autoMovingDirection = Vector3.Dot(RB.velocity, transform.forward * RB.velocity.magnitude);
                }
                else
                {
                    autoMovingDirection = 0f;
                }

                if (autoMovingDirection > -autoMoveMin && autoMovingDirection < autoMoveMin)
                {
                    autoMovingDirection = 0f;
                }

                if (ithrottle > 0f)
                {
                    pressedForward = true;

                    if (autoMovingDirection >= 0f)
                    {
                        goForward = true;
                    }
                }
                else
                {
                    pressedForward = false;
                    goForward = false;
                }

                if (ibrake > 0f && !(ithrottle > 0.25f))
                {
                    if (autoMovingDirection <= 0f)
                    {
                        goBackward = true;
                    }
                }
                else
                {
                    goBackward = false;
                }

                // When reversing, or when not going forward while stopped or rolling back, the
                // throttle pedal drives backward and the brake pedal brakes, provided a reverse
                // exists.
                inverseInput = ((inReverseGear || (!goForward && autoMovingDirection <= 0f)) && hasReverse);

                if (inverseInput)
                {
                    float _tg = ithrottle;
                    ithrottle = ibrake;
                    ibrake = _tg;
                }

                // A torque search over every gear in the pressed direction; the highest array
                // index is checked first and only a strictly larger torque replaces it, so ties
                // keep the higher gear.
                if (ithrottle > 0f || goForward || goBackward)
                {
                    if (!dontIgniteWithThorttleInAutomatic)
                    {
                        if (ithrottle > 0.25f && !Engine.running)
                        {
                            iignition = true;
                        }
                    }

                    maxTorque = 0f;

                    for (int i = gears.Length - 1; i >= 0; i--)
                    {
                        if (gears[i].ratio != 0f)
                        {
                            if (pressedForward ? (gears[i].ratio > 0f) : (gears[i].ratio < 0f))
                            {
                                currentTorque = Engine.CalcTorque(Mathf.Abs(avgRpm) * differentialRatio * Mathf.Abs(gears[i].ratio));
                                if (currentTorque == 0f)
                                {
                                    // If the torque at the current wheel-derived rpm is 0, the
                                    // gear is judged again at half of Engine.maxRpm.
                                    currentTorque = Engine.CalcTorque(Mathf.Abs(Engine.maxRpm) * 0.5f * differentialRatio * Mathf.Abs(gears[i].ratio));
                                }

                                if (currentTorque > maxTorque)
                                {
                                    maxTorque = currentTorque;
                                    // Subtracting one turns the array index into a gear number.
                                    autoShiftToGear = i - 1;
                                }
                            }
                        }
                    }

                    ShiftTo(autoShiftToGear);
                }
                else
                {
                    // With no input, the car shifts to the first gear whose ratio is 0; if there
                    // is none, the gear stays.
                    if (gears[gear + 1].ratio != 0f)
                    {
                        if (!pressedForward)
                        {
                            for (int i = 0; i < gears.Length; i++)
                            {
                                if (gears[i].ratio == 0f)
                                {
                                    ShiftTo(i - 1);
                                    break;
                                }
                            }
                        }
                    }
                }

                // Pressing both pedals uses the brake amount as clutch.
                if (ibrake > 0f && ithrottle > 0f)
                {
                    iclutch = Mathf.Max(ibrake, iclutch);
                }

                // Automatic clutch from rpm: 1 at or below autoShiftClutchRpm minus the range, 0
                // at or above autoShiftClutchRpm. With 1500 and 500, 1250 rpm gives 0.5.
                iclutch = Mathf.Max(Mathf.InverseLerp(Engine.autoShiftClutchRpm, Engine.autoShiftClutchRpm - Engine.autoShiftClutchRpmRange, Engine.rpm), iclutch);

                // With a kick-start engine that is stopped while the wheels spin above shutdownRpm
                // and ignition is on, the clutch is released, leaving the drivetrain engaged.
                if (Engine.kickstart)
                {
                    if (!Engine.running)
                    {
                        if (Engine.wrpm > Engine.shutdownRpm)
                        {
                            if (ignition)
                            {
                                iclutch = 0f;
                            }
                        }
                    }
                }
            }
        }
    }
    void AutoHandBrake()
    {
        ihandbrake = Mathf.Max(Mathf.InverseLerp(Engine.autoShiftClutchRpm, Engine.autoShiftClutchRpm - Engine.autoShiftClutchRpmRange, Engine.rpm), ihandbrake);
    }
    /// <summary>
    /// Zeroes every per-frame input; mods can act before and after through the two named events.
    /// </summary>
    public void ResetInput()
    {
        mainscript.CallModEvent(this, "preCarResetInput");

        iLightsBDown = false;
        ihorn = false;

        isteer = 0f;
        ithrottle = 0f;
        iclutch = 0f;
        ibrake = 0f;

        ihandbrakeBDown = false;
        ihandbrake = 0f;

        igrDown = false;

        ignDown = false;
        ig1Down = false;
        ig2Down = false;
        ig3Down = false;
        ig4Down = false;
        ig5Down = false;
        ig6Down = false;

        iupshiftDown = false;
        idownshiftDown = false;
        iignitionDown = false;
        iignition = false;

        mainscript.CallModEvent(this, "postCarResetInput");
    }
    /// <summary>
    /// Reads inputscript into the car inputs; mods can act before and after through the two named
    /// events.
    /// </summary>
    public void GetPlayerInput()
    {
        mainscript.CallModEvent(this, "preCarGetPlayerInput");

        if (speedBasedKeyboardSens)
        {
            keySteerSensMultiplier = Mathf.Lerp(keySensMinSens, keySensMaxSens, Mathf.InverseLerp(keySensMinSpeed, keySensMaxSpeed, Mathf.Abs(speed)));
        }
        // Pedals and the analog handbrake come only with the isPlayerDriving role; steering and
        // buttons come with either role.
        if (isPlayerDriving)
        {
            ithrottle = inputscript.i.throttle;
            iclutch = inputscript.i.clutch;
            ibrake = inputscript.i.brake;


            ihandbrake = inputscript.i.handbrake;
        }

        if (isPlayerDriving2 || isPlayerDriving)
        {
            iLightsBDown = inputscript.i.lightsDown;
            ihorn = inputscript.i.horn;
            // Clamped so the steer input stays within -1..1 of steerAngle.
            isteer = Mathf.Clamp(inputscript.i.steer, -1f, 1f);

            ihandbrakeBDown = inputscript.i.handbrakeBDown;

            igrDown = inputscript.i.grDown;

            ignDown = inputscript.i.gnDown;
            ig1Down = inputscript.i.g1Down;
            ig2Down = inputscript.i.g2Down;
            ig3Down = inputscript.i.g3Down;
            ig4Down = inputscript.i.g4Down;
            ig5Down = inputscript.i.g5Down;
            ig6Down = inputscript.i.g6Down;

            iupshiftDown = inputscript.i.upshiftDown;
            idownshiftDown = inputscript.i.downshiftDown;
            iignitionDown = inputscript.i.ignitionDown;
            iignition = inputscript.i.ignition;
        }

        mainscript.CallModEvent(this, "postCarGetPlayerInput");
    }
    /// <summary>
    /// A short press toggles ignition, a hold cranks. Example with startingTime 0.5: releasing
    /// after 0.2 s flips ignition and plays the click, while holding 0.5 s switches on and cranks
    /// while electronics work. Cranking ends the frame after release, when starting falls back to
    /// mstarting.
    /// </summary>
    void IgnitionStuff()
    {
        if (iignition)
        {
            if (IgnitionHandPos != null)
            {
                currentIgnitionPos = IgnitionHandPos;
            }
            else if (Engine != null && Engine.gearstick != null && Engine.gearstick.KickNitionHandPos != null)
            {
                currentIgnitionPos = Engine.gearstick.KickNitionHandPos;
            }
            else
            {
                currentIgnitionPos = null;
            }

            if (startingValue < startingTime)
            {
                startingValue += Time.deltaTime;
            }
            else
            {
                ignition = true;
                starting = electronicsFine;
            }
        }
        else
        {
            if (lastignition)
            {
                if (startingValue < startingTime)
                {
                    ignition = !ignition;
                    SSounds.PlayOneShot(turnedRadioSOund, 1f);
                    startingValue = 0f;
                }
            }
            else
            {
                starting = mstarting;
                startingValue = 0f;
            }
        }

        lastignition = iignition;
    }
    /// <summary>
    /// Refreshes avgRpm and speed and shows the debug canvas per the km/h setting.
    /// </summary>
    public void Stuff()
    {
        float avgV = 0f;
        foreach (WheelCollider W in WHDriven)
        {
            avgV += W.rpm;
        }

        // DrivenWheelsNum is at least 1, so with no fitted driven wheel the sum is divided by 1.
        avgRpm = avgV / (float)DrivenWheelsNum();


        if (RB != null && !whlocked)
        {
            // Forward component of velocity in m/s times 3.6, so 10 m/s gives 36 km/h; sideways
            // motion is excluded.
            speed = Vector3.Project(RB.velocity, transform.forward).magnitude * 3.6f;
        }
        else
        {
            speed = 0f;
        }

        if (debugCanvas != null)
        {
            debugCanvas.SetActive(kaposztaleves.s.settings.kmh);
        }
    }
    /// <summary>
    /// Crash effects from v, the km/h change since the last frame: a horn blast, blood, player
    /// death, and parts falling off. Random thresholds make each effect probabilistic.
    /// </summary>
    public void DamageStuff(float v)
    {
        if (condition == null)
        {
            maxFalloffSpeed = mainscript.s.crashSpeedMaxFallOff;
            minFalloffSpeed = mainscript.s.crashSpeedMinFallOff;
        }
        else
        {
            // A worse condition lowers the thresholds: state 2 scales them by 0.6, and state 4 or
            // more by 0.2.
            maxFalloffSpeed = mainscript.s.crashSpeedMaxFallOff * Mathf.Lerp(1f, 0.2f, Mathf.InverseLerp(0f, 4f, (float)condition.state));
            minFalloffSpeed = mainscript.s.crashSpeedMinFallOff * Mathf.Lerp(1f, 0.2f, Mathf.InverseLerp(0f, 4f, (float)condition.state));
        }

        v *= crashMultiplier;

        if (driving)
        {
            // The horn blast lasts 2 to 5 s when blood.ON is set, else 0.3 to 1 s.
            if (v * crashHornMultiplier > Random.Range(mainscript.s.crashSpeedMinHorn, mainscript.s.crashSpeedMaxHorn) && Random.Range(0f, 1f) < mainscript.s.crashHornChance)
            {
                if (blood != null && blood.ON)
                {
                    HornHit(2f, 5f);
                }
                else
                {
                    HornHit(0.3f, 1f);
                }
            }
            // Blood and death apply only while mainscript.s.crsrLocked is true, and death only
            // with blood.ON set and the local player at the wheel.
            if (v * crashBloodMultiplier > Random.Range(mainscript.s.crashSpeedMinBlood, mainscript.s.crashSpeedMaxBlood) && blood != null)
            {
                if (mainscript.s.crsrLocked)
                {
                    if (blood.ON && isPlayerDriving)
                    {
                        mainscript.s.player.Death();
                    }

                    blood.GotDirty();
                    mainscript.PlayClipAtPoint(SBlood01, blood.transform.position, 1f, true, mainscript.AudioPriorities[6]);
                }
            }
        }

        // v kmh
        if (syncScript.IsHostOrSingle() && v * crashFallOffMultiplier > Random.Range(minFalloffSpeed, maxFalloffSpeed))
        {
            // Crash strength 0..1 between the unscaled base minimum and crashSpeedMaxFallOffMax;
            // it sets both how many parts drop and which parts are allowed to.
            crashLerp = Mathf.InverseLerp(mainscript.s.crashSpeedMinFallOff, mainscript.s.crashSpeedMaxFallOffMax, v);

            // Random.Range(0, 2) returns 0 or 1, so each crash uses either range with even odds.
            numberToFallOff = Random.Range(0, 2) == 0 ?
                (int)Mathf.Lerp((float)mainscript.s.minNumFallOff, (float)mainscript.s.maxNumFallOff, crashLerp) :
                (int)Mathf.Lerp((float)mainscript.s.minNumFallOff2, (float)mainscript.s.maxNumFallOff2, crashLerp);

            currentParts.Clear();

            foreach (partscript P in transform.root.GetComponentsInChildren<partscript>())
            {
                if (P.WouldFallOff(crashLerp))
                {
                    currentParts.Add(P);
                }
            }

            // Picks distinct random candidates; if fewer remain than requested, the rest of the
            // loop does nothing.
            for (int i = 0; i < numberToFallOff; i++)
            {
                if (currentParts.Count > 0)
                {
                    currentRandomFallOf = Random.Range(0, currentParts.Count);

                    currentParts[currentRandomFallOf].FallOFf();

                    currentParts.RemoveAt(currentRandomFallOf);
                }
            }
        }
    }
    /// <summary>
    /// Countdown timers, in seconds, holding the leg or hand on a pedal after use.
    /// </summary>
    float clutchLeg;
    float brakeLeg;
    float gasLeg;
    float lbrakeLeg;
    public void MovedLegToClutch()
    {
        clutchLeg = legDelay;
    }
    public void MovedLegToBrake()
    {
        brakeLeg = legDelay;
    }
    public void MovedLegToGas()
    {
        gasLeg = legDelay;
    }
    public void MovedLegToBrake2()
    {
        lbrakeLeg = legDelay;
    }
    /// <summary>
    /// Fitted driven wheels, at least 1, so the torque and rpm divisions never use zero.
    /// </summary>
    public int DrivenWheelsNum()
    {
        int _n = DrivenWheelsNum2();

        if (_n < 1) _n = 1;

        return _n;
    }
    int DrivenWheelsNum2()
    {
        int _n = 0;

        foreach (partslotscript K in DrivenWheelSlots)
        {
            if (K.part != null)
            {
                _n++;
            }
        }

        return _n;
    }
    /// <summary>
    /// Sets the pedal target from the input and moves it there, smoothed or at once. If none of X,
    /// Y or Z is set, the previous target is kept.
    /// </summary>
    public void UpdPedal(Pedal _p, float _input)
    {
        if (_p.X)
        {
            _p.target = new Vector3(_input * _p.Angle, 0f, 0f);
        }
        else
        {
            if (_p.Y)
            {
                _p.target = new Vector3(0f, _input * _p.Angle, 0f);
            }
            else
            {
                if (_p.Z)
                {
                    _p.target = new Vector3(0f, 0f, _input * _p.Angle);
                }
            }
        }

        if (_p.lerp)
        {
            if (_p.push)
            {
                _p.T.localPosition = Vector3.Lerp(_p.T.localPosition, _p.target, Time.deltaTime * pedalLerp);
            }
            else
            {
                _p.T.localRotation = Quaternion.Lerp(_p.T.localRotation, Quaternion.Euler(_p.target), Time.deltaTime * pedalLerp);
            }
        }
        else
        {
            if (_p.push)
            {
                _p.T.localPosition = _p.target;
            }
            else
            {
                _p.T.localRotation = Quaternion.Euler(_p.target);
            }
        }
    }
    /// <summary>
    /// Moves the hand to the light switch if there is one, then advances lightUsable.
    /// </summary>
    public void InteractSwitchLights()
    {
        if (LightHandPos != null)
        {
            mainscript.s.player.MoveNearestHand(LightHandPos);
        }

        lightUsable.Turn();
    }
    public void InteractHandbrake()
    {
        BhandBrake = !BhandBrake;
    }
    /// <summary>
    /// Sets the LED value from its vname; names that match no case are left unchanged and Upd is
    /// not called.
    /// </summary>
    public void LEDUPD(ledkijelzoscript led)
    {
        if (led.vname == "headlight")
        {
            led.value = ledHeadlight ? 1f : 0f;
            led.Upd();
        }
        else
        {
            if (led.vname == "headlight2")
            {
                led.value = ledHeadlight2 ? 1f : 0f;
                led.Upd();
            }
            else
            {
                if (led.vname == "oil")
                {
                    led.value = localIgnition && ledOil ? 1f : 0f;
                    led.Upd();
                }
                else
                {
                    if (led.vname == "fuel")
                    {
                        led.value = localIgnition && ledFuel ? 1f : 0f;
                        led.Upd();
                    }
                    else
                    {
                        if (led.vname == "tank")
                        {
                            led.value = localIgnition && Tank != null ? Tank.F.GetAmount() : 0f;
                            led.Upd();
                        }
                        else
                        {
                            if (led.vname == "battery")
                            {
                                led.value = localIgnition && ledBattery ? 1f : 0f;
                                led.Upd();
                            }
                            else
                            {
                                if (led.vname == "handbrake")
                                {
                                    led.value = localIgnition ? handbrake : 0f;
                                    led.Upd();
                                }
                                else
                                {
                                    if (led.vname == "temp")
                                    {
                                        // Without an engine or ignition the temperature reads
                                        // -1000.
                                        led.value = Engine != null ? localIgnition ? Engine.temp : -1000f : -1000f;
                                        led.Upd();
                                    }
                                    else
                                    {
                                        if (led.vname == "consumption")
                                        {
                                            // Engine.consumedFuel divided by the frame time and
                                            // scaled by led.multiplier, smoothed by
                                            // debouncegainlerp; without electronics it reads 0.
                                            float _consumption = Engine == null ? 0f : (Engine.consumedFuel * (1f / Time.deltaTime)) * led.multiplier;

                                            if (electronicsFine)
                                            {
                                                led.value = Mathf.Lerp(led.value, _consumption, led.debouncegainlerp * Time.deltaTime);
                                            }
                                            else
                                            {
                                                led.value = 0f;
                                            }
                                            led.Upd();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Writes live values into meter entries whose tipus matches _kt, or into every entry when
    /// _forceKT is set. Fuel and temperature are smoothed at 5 per second, speed and rpm are set
    /// directly, and rpm reads 0 without ignition.
    /// </summary>
    public void METERUPD(meterscript _meter, string _kt, bool _forceKT, bool _oldKTForce, float _modifier)
    {
        foreach (meterscript.meterstuff meterst in _meter.mutatok)
        {
            if (meterst.tipus == _kt || _forceKT)
            {
                if (meterst.tipus == "speed" || _oldKTForce)
                {
                    meterst.value = speed * _modifier;
                    continue;
                }

                if (meterst.tipus == "fuel" || _oldKTForce)
                {
                    float _f = _modifier * ((localIgnition && Tank != null) ? Tank.F.GetAmount() : 0f);
                    meterst.value = Mathf.Lerp(meterst.value, _f, Time.deltaTime * 5f);
                    continue;
                }

                if (meterst.tipus == "temp" || _oldKTForce)
                {
                    float _f = _modifier * ((Engine != null ? localIgnition ? Engine.temp : 0f : 0f));
                    meterst.value = Mathf.Lerp(meterst.value, _f, Time.deltaTime * 5f);
                    continue;
                }

                if (meterst.tipus == "rpm" || _oldKTForce)
                {
                    if (localIgnition && Engine != null)
                    {
                        meterst.value = Engine.rpm * _modifier;
                        continue;
                    }
                    else
                    {
                        meterst.value = 0f;
                        continue;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Updates the meter's LEDs, adds distance to the "kilometerszamlalo" and "napiszamlalo"
    /// entries, and switches the meter on only for light states 1 and 2 while localIgnition is
    /// true.
    /// </summary>
    public void METERUPD2(meterscript _meter, float _addDist)
    {
        foreach (ledkijelzoscript led in _meter.leds)
        {
            LEDUPD(led);
        }

        if (_addDist > 0f)
        {
            foreach (meterscript.szamlap szamlap in _meter.szamlapok)
            {
                if (szamlap.tipus == "kilometerszamlalo")
                {
                    szamlap.ChangeValue(_addDist);
                }

                if (szamlap.tipus == "napiszamlalo")
                {
                    szamlap.ChangeValue(_addDist);
                }
            }
        }

        switch (lightUsable.currentTurnState)
        {
            default:
                break;
            case 0:
                _meter.TurnOff(false);
                break;
            case 1:
                if (localIgnition)
                {
                    _meter.TurnOn();
                }
                else
                {
                    _meter.TurnOff(false);
                }
                break;
            case 2:
                if (localIgnition)
                {
                    _meter.TurnOn();
                }
                else
                {
                    _meter.TurnOff(false);
                }
                break;
        }
    }
    #region sebesseglocks

    /// <summary>
    /// Kept index-aligned by WheelColliderLockInit: allWH[i] uses whColliders[i] and allWG[i].
    /// </summary>
    public List<WheelCollider> allWH = new List<WheelCollider>();
    public List<wheelgraphicsscript> allWG = new List<wheelgraphicsscript>();
    public List<BoxCollider> whColliders = new List<BoxCollider>();
    /// <summary>
    /// Swaps all WheelColliders for box colliders, or back. A lock is refused while the handbrake
    /// is below 0.5, and the boxes are resized only when locking from the unlocked state.
    /// </summary>
    public void Lock(bool _lock)
    {
        if (handbrake < 0.5f)
        {
            _lock = false;
        }

        if (!whlocked)
        {
            if (_lock)
            {
                UpdWheelLockSize();
            }
        }

        whlocked = _lock;

        if (whlocked)
        {
            whlockedTime = Time.time;
        }

        foreach (WheelCollider W in allWH)
        {
            W.gameObject.SetActive(!_lock);
        }

        foreach (BoxCollider W in whColliders)
        {
            W.gameObject.SetActive(_lock);
        }
    }
    /// <summary>
    /// Collects every distinct wheel from the five lists, creates a box collider beside each under
    /// the same parent, and finishes unlocked.
    /// </summary>
    private void WheelColliderLockInit()
    {
        foreach (WheelCollider W in WHDriven)
        {
            if (!allWH.Contains(W))
            {
                allWH.Add(W);
            }
        }
        foreach (WheelCollider W in WHSteer)
        {
            if (!allWH.Contains(W))
            {
                allWH.Add(W);
            }
        }
        foreach (WheelCollider W in WHInvSteer)
        {
            if (!allWH.Contains(W))
            {
                allWH.Add(W);
            }
        }
        foreach (WheelCollider W in WHBrakeOnly)
        {
            if (!allWH.Contains(W))
            {
                allWH.Add(W);
            }
        }
        foreach (WheelCollider W in WHHandBrake)
        {
            if (!allWH.Contains(W))
            {
                allWH.Add(W);
            }
        }

        foreach (WheelCollider W in allWH)
        {
            BoxCollider _collider = new GameObject().AddComponent<BoxCollider>();
            _collider.transform.parent = W.transform.parent;
            whColliders.Add(_collider);

            allWG.Add(W.GetComponent<wheelgraphicsscript>());
        }

        UpdWheelLockSize();
        Lock(false);
    }
    /// <summary>
    /// Places each box at the wheel's resting suspension point and matches the wheel's rotation.
    /// The size is 0.1 wide, the diameter tall and the radius deep: radius 0.3 gives 0.1 × 0.6 ×
    /// 0.3.
    /// </summary>
    public void UpdWheelLockSize()
    {
        for (int i = 0; i < allWH.Count; i++)
        {
            Vector3 position;
            Quaternion rotation;
            allWH[i].GetWorldPose(out position, out rotation);

            // The wheel center lowered by suspensionDistance times the spring's targetPosition:
            // 0.2 and 0.5 put it 0.1 below the center.
            whColliders[i].transform.position = allWH[i].transform.TransformPoint(allWH[i].center + (Vector3.down * ((allWH[i].suspensionDistance) * (allWH[i].suspensionSpring.targetPosition))));
            whColliders[i].transform.rotation = allWH[i].transform.rotation;

            tempWheelRadius = allWG[i].GetRadius();
            whColliders[i].size = new Vector3(0.1f, tempWheelRadius * 2f, tempWheelRadius);
        }
    }

    /// <summary>
    /// Time.time when the lock began; Update releases the lock 2 s later.
    /// </summary>
    float whlockedTime;

    float tempWheelRadius;
    #endregion
}
