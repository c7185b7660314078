/*
 * Simulates an engine frame by frame: Update copies the i-prefixed inputs into working fields and
 * clears them, then works out whether the engine can run, how much fuel it is supplied and burns,
 * and a target rpm blended with wheel rpm through the clutch. From the resulting rpm it derives
 * torque and engine-brake output, temperature and the engine sounds. Callers must rewrite the
 * inputs every frame, because each one except iFuel reads as zero, false or null on the next frame
 * otherwise. Upd(carscript) shakes and rotates the visual parts, computes OilWeak from the oil
 * tank or the fuel mix, and burns oil. OilWeak and TempWeak feed back into canRun and scale the
 * output on later frames, and mod events fire after input copy, after the rpm lerp and after
 * torque evaluation.
 */
using UnityEngine;

public class enginescript : MonoBehaviour
{
    public gearstickScript gearstick;

    public float startingPushForce;
    public float ConsumeMore;

    public float defSmokeRate;

    public float autoShiftClutchRpm;
    public float autoShiftClutchRpmRange;

    /// <summary>
    /// canRun requires currentRandomStart &lt;= startChance, and currentRandomStart is rerolled in
    /// 0..1 while cranking, so a startChance of 0.3 gives roughly a 30% chance that each reroll
    /// lets the engine start.
    /// </summary>
    public float startChance;
    public float currentRandomStart;
    public float engineStartTimeModifier;
    /// <summary>
    /// Time of the last start-chance reroll; rerolls happen at most once per
    /// mainscript.engineStartChanceTime * engineStartTimeModifier seconds.
    /// </summary>
    private float lastStartChanceTime;

    public bool kickstart;

    public float motorBrakeModifier;

    public float actualFuel;

    public bool debug;

    public bool canRun;

    //inputs
    public float igas;
    public float iwrpm;
    public float iclutch;
    public bool iFreeRun;
    public bool iIgnition;
    public bool iStart;
    public float iSpeed;
    public float lasticlutch;
    public audioBasedOnInteriorsensscript igroupScript;
    public tankscript iFuel;

    public tankscript Fuel;


    public audioBasedOnInteriorsensscript groupScript;

    //stuff
    public float speed;

    public bool running;
    public bool start;
    public bool freeRun;
    public bool ignition;
    public float gas;
    public float clutch;
    public float wrpm;

    public float rpm;
    public float drpm;
    public float maxRpmDifference;
    public float rpmDifference;

    public float rpmDifference2;
    /// <summary>
    /// Fraction 0..1 of full fuel supply; drpm is maxRpm times this value.
    /// </summary>
    public float suppliedFuel;

    //ertekek, amikkel szamolunk
    public float output;//sima nyomatek
    public float actualOutput;//ezt lehetne Nm-nek hivni u.i. ezzel mozgat, ez a mondhato a tenylegesnek
    public float brakeOutput;//fekezes

    public bool lastRunning;
    public float rpmChangeModifier;

    public float starterRpm;
    public float starterRpmLerp;
    public float alapRpm;

    public float consumptionM;

    //legfontosabbak
    public float modifier;

    public float maxRpm;
    public float maxNm;

    public AnimationCurve torqueCurve;

    /// <summary>
    /// Recomputed every Update as alapRpm / maxRpm, for example 800 / 4000 = 0.2, and used as the
    /// fuel fraction at zero gas.
    /// </summary>
    public float minSuppliedFuel;
    public float shutdownRpm;

    //heat
    public float temp;

    public float engineHeatGainMin;
    public float engineHeatGainMax;
    public float engineHeatLoss;
    public float engineHeatLossSpeedModifier;

    public float minOptimalTemp1;
    public float maxOptimalTemp1;
    public float minOptimalTemp2;
    public float maxOptimalTemp2;

    public float lastCoolTime;
    public float nextCoolTime;
    public float coollerp;

    public AudioSource SMotor;
    public AudioSource SAlap;
    public AudioClip SStop;
    public AudioClip SStart;
    public float SStopVolume;
    public float SStartVolume;
    public float minMotorPitch;
    public float maxMotorPitch;
    public float minAlapPitch;
    public float maxAlapPitch;
    public float SMinAlapRpm;
    public float SMaxAlapRpm;
    public float SMinMotorRpm;
    public float SMaxMotorRpm;
    public float SMaxAlapSound;
    public float SMaxMotorSound;
    public float SReverseVolume;

    public bool noOverHeat;
    public bool twostroke;
    public float oilTolerationMin;
    public float oilTolerationMax;

    //visual
    public Transform TMove;

    public Transform[] TRot;


    public float maxEngineVibrate;

    public float maxEngineVibrateSpeed;

    public float maxEngineRotate;

    //Oil
    public tankscript T;

    public float OilWeak;
    public float TempWeak;
    public float OilConsumptionModifier;

    public mainscript.fluidcontainer FuelConsumption;
    public mainscript.fluidenum Oilfluid;

    public float consumedFuel;

    //Privates
    private float dt;

    /// <summary>
    /// lastRunTime is stamped on every frame with ignition and canRun both true; Running() compares
    /// against it.
    /// </summary>
    private float lastStarted;
    private float nextRpm;
    private float lastRunTime;
    private float oilpercent;
    private float oilpercent2;

    private void Start()
    {
        // currentRandomStart starts at 1, so until the first reroll the engine can only run if
        // startChance is at least 1; lastRunTime is moved one second back so Running() starts out
        // false.
        startingPushForce = maxNm * 9;
        currentRandomStart = 1f;
        SAlap.priority = (int)mainscript.AudioPriorities[(int)mainscript.PriorityTypes.EngineSound];
        SMotor.priority = (int)mainscript.AudioPriorities[(int)mainscript.PriorityTypes.EngineSound];

        lastRunTime = Time.time - 1f;
    }

    /// <summary>
    /// Evaluates the same torque curve Update uses for output, at the given rpm.
    /// </summary>
    public float CalcTorque(float _wrpm)
    {
        return torqueCurve.Evaluate(_wrpm);
    }

    /// <summary>
    /// Copies the externally written inputs and then clears them, so an input that no caller sets
    /// again this frame reads as zero, false or null next frame; iFuel is not cleared, so the last
    /// assigned tank stays in Fuel.
    /// </summary>
    private void inputs()
    {
        //set veriables
        gas = igas;
        wrpm = iwrpm;
        clutch = iclutch;
        ignition = iIgnition;
        speed = iSpeed;
        start = iStart;
        groupScript = igroupScript;
        Fuel = iFuel;
        freeRun = iFreeRun;

        lasticlutch = iclutch;

        //reset inputs
        igas = 0f;
        iwrpm = 0f;
        iclutch = 0f;
        iIgnition = false;
        iStart = false;
        iSpeed = 0f;
        igroupScript = null;
        iFreeRun = false;

        mainscript.CallModEvent(this, "EnginePostInputSet");
    }

    /// <summary>
    /// True for 0.2 s after the last frame that met the run conditions, so a single frame without
    /// ignition or canRun does not stop the engine.
    /// </summary>
    private bool Running()
    {
        return Time.time - lastRunTime < 0.2f;
    }

    // Update is called once per frame
    private void Update()
    {
        // While paused the whole step is skipped, so no fuel, heat or rpm changes happen.
        if (Time.timeScale == 0f)
        {
            return;
        }

        minSuppliedFuel = Mathf.InverseLerp(0, maxRpm, alapRpm);
        // Both outputs start at zero each frame and are only raised by the cases below.
        brakeOutput = 0;//actualOutput
        actualOutput = 0;
        dt = Time.deltaTime;

        inputs();

        //set run veriable
        canRun = (rpm > shutdownRpm
                  && OilWeak < 0.99f
                  && TempWeak < 0.99f
                  && actualFuel > 0.3f
                  && currentRandomStart <= startChance);

        // When the engine can run but has not run for 0.2 s, that is, at the moment it catches,
        // the parent rigidbody gets an upward kick of startingPushForce times 0.85–1.15 at a
        // random point within one unit of the engine.
        if (ignition && canRun && Time.time - lastRunTime > 0.2f && startingPushForce != 0f)
        {
            Rigidbody R = GetComponentInParent<Rigidbody>();
            if (R != null)
            {
                R.AddForceAtPosition(transform.up * startingPushForce * UnityEngine.Random.Range(0.85f, 1.15f), transform.position + UnityEngine.Random.insideUnitSphere);
            }
        }

        running =
            (ignition && canRun);

        if (running)
        {
            // Supply rises from the idle fraction plus ConsumeMore, clamped to 0..1, toward 1 as
            // gas * actualFuel grows; for example 0.2 at idle with gas 0.5 and full fuel gives
            // 0.6.
            suppliedFuel = Mathf.Lerp(Mathf.Clamp(minSuppliedFuel + ConsumeMore, 0f, 1f), 1, gas * actualFuel);
            lastRunTime = Time.time;
        }
        else if (!Running())
        {
            suppliedFuel = 0;
        }

        // From here on running stays true for the 0.2 s grace period, and suppliedFuel keeps its
        // last value during that time.
        running = Running();

        // Extra consumption must be added again by callers every frame.
        ConsumeMore = 0f;

        //consuming fuel
        if (Fuel == null)
        {
            // With no tank, actualFuel is 0, so canRun fails next frame.
            actualFuel = 0;
        }
        else
        {
            actualFuel = Fuel.F.canRun(FuelConsumption, consumptionM * dt * mainscript.s.defConsumption);

            // Burn rate scales from 20% of the FuelConsumption amount at 0 rpm to all of it at
            // maxRpm; at half of maxRpm it is 60%.
            consumedFuel = suppliedFuel * dt * mainscript.s.defConsumption * Mathf.Lerp(
                               FuelConsumption.GetAmount() * 0.2f, FuelConsumption.GetAmount(),
                               Mathf.InverseLerp(0, maxRpm, rpm));

            // Only the host or a single-player game removes fuel, and only while running.
            if (syncScript.IsHostOrSingle() && running)
            {
                Fuel.F.ChangeWithoutMix(-consumedFuel);
                Fuel.Upd(false);
            }
        }

        suppliedFuel *= actualFuel;

        //drpm, this the engine would have if it wasn't connected to the wheels via clutch (yet)
        drpm =
            maxRpm * suppliedFuel;

        //free run
        if (freeRun)
        {
            // In free run the clutch opens whenever the wheels turn faster than the engine would
            // on its own; a kickstart engine with ignition on and not yet running keeps its
            // clutch, so the wheels can still spin it up.
            if (!kickstart || (kickstart && (running || !ignition)))
            {
                if (drpm < wrpm)
                {
                    clutch = 0f;
                }
            }
        }

        //start force
        if (start)
        {
            // The starter only pulls rpm up toward starterRpm, never down.
            if (rpm < starterRpm)
            {
                rpm = Mathf.Lerp(rpm, starterRpm, starterRpmLerp * Time.deltaTime);
            }

            //sound
            if (!kickstart)
            {
                // The start sound repeats once per clip length times engineStartTimeModifier, and
                // the gearstick kick is tied to the same moment.
                if (SStart != null && Time.time - lastStarted > SStart.length * engineStartTimeModifier)
                {
                    if (gearstick != null)
                    {
                        gearstick.Kick();
                    }

                    lastStarted = Time.time;
                    // ReSharper disable once SpecifyACultureInStringConversionExplicitly
                    mainscript.PlayClipAtPoint(SStart, transform.position, SStartVolume,
                        mainscript.AudioPriorities[(int)mainscript.PriorityTypes.NPC]).transform.parent = transform;
                }

                if (!running && Time.time - lastStartChanceTime > mainscript.engineStartChanceTime * engineStartTimeModifier)
                {
                    lastStartChanceTime = Time.time;
                    currentRandomStart = UnityEngine.Random.Range(0f, 1f);
                }
            }
        }

        // A kickstart engine cranks whenever the wheel rpm exceeds shutdownRpm with ignition on;
        // its sound interval is the plain clip length without the time modifier.
        if (kickstart && wrpm > shutdownRpm && !running && ignition)
        {
            if (SStart != null && Time.time - lastStarted > SStart.length)
            {
                lastStarted = Time.time;
                // ReSharper disable once SpecifyACultureInStringConversionExplicitly
                mainscript.PlayClipAtPoint(SStart, transform.position, SStartVolume,
                    mainscript.AudioPriorities[(int)mainscript.PriorityTypes.NPC]).transform.parent = transform;
            }

            if (!running && Time.time - lastStartChanceTime > mainscript.engineStartChanceTime * engineStartTimeModifier)
            {
                lastStartChanceTime = Time.time;
                currentRandomStart = UnityEngine.Random.Range(0f, 1f);
            }
        }

        //connect our engine to the wheels via the clutch (connection strength
        nextRpm = Mathf.Lerp(drpm, wrpm, clutch);

        mainscript.CallModEvent(this, "EnginePostRPMLerp");

        //rpm clamp
        rpmDifference2 = Mathf.Clamp(nextRpm - rpm,
                             -mainscript.rpmChange,
                             mainscript.rpmChange)
                         * rpmChangeModifier
                         * Time.deltaTime;

        rpm += rpmDifference2;

        //rpmDifference == The Difference between rpm and drpm (selfmade value)
        rpmDifference = rpm - drpm;

        //output == base output. This value is used when the engine is running
        output = torqueCurve.Evaluate(rpm);

        mainscript.CallModEvent(this, "EnginePostOutput");

        // Torque is delivered only while running and while fuel supply would push rpm higher than
        // it is now.
        if (drpm > rpm && running)
        {
            actualOutput = output;
        }


        if (start)
        {
            // While cranking below starterRpm, starter torque is capped at half of maxNm, and
            // rpmDifference is replaced so that the engine brake reflects the distance from
            // starterRpm.
            if (drpm <= starterRpm)
            {
                rpmDifference = (rpm - starterRpm) * starterRpmLerp * 100;
                actualOutput = output * starterRpmLerp;

                if (actualOutput > maxNm * 0.5f)
                {
                    actualOutput = maxNm * 0.5f;
                }
            }
        }

        // Negative rpm gives full engine brake; otherwise braking grows linearly with how far rpm
        // exceeds drpm, up to maxRpmDifference, and is 0 when rpm is at or below drpm.
        if (rpm < 0f)
        {
            brakeOutput = maxNm * motorBrakeModifier;
        }
        else
        {
            brakeOutput = maxNm * Mathf.InverseLerp(0f, maxRpmDifference, rpmDifference) * motorBrakeModifier;
        }

        temp = Mathf.Clamp(temp, mainscript.s.minCarTemp, mainscript.s.maxCarTemp);

        // With noOverHeat, temp never exceeds minOptimalTemp2, so TempWeak stays 0.
        if (noOverHeat)
        {
            if (temp > minOptimalTemp2)
            {
                temp = minOptimalTemp2;
            }
        }

        // Cubic ramp from minOptimalTemp2 to maxOptimalTemp2, where halfway gives 0.125; at 0.99
        // or more canRun fails on the next frame.
        TempWeak = Mathf.Pow(Mathf.InverseLerp(minOptimalTemp2, maxOptimalTemp2, temp), 3);
        actualOutput *= (1f - TempWeak);

        actualOutput *= (1f - OilWeak);

        //heat
        if (running)
        {
            // Heat gain is given per minute and divided by 60 to get a per-second rate; it rises
            // from engineHeatGainMin at idle rpm to engineHeatGainMax at maxRpm, plus the global
            // currentTempM.
            temp += dt * ((Mathf.Lerp(engineHeatGainMin, engineHeatGainMax,
                               Mathf.InverseLerp(maxRpm * minSuppliedFuel, maxRpm, rpm)) + mainscript.s.currentTempM) /
                          60f);
        }

        // Heat loss applies every frame, running or not, with vehicle speed scaled by
        // engineHeatLossSpeedModifier.
        temp += mainscript.s.calcTempChange(temp, speed * engineHeatLossSpeedModifier, engineHeatLoss);


        if (running)
        {
            // The alap sound is loudest at SMinAlapRpm and silent at SMaxAlapRpm, while the motor
            // sound fades in from SMinMotorRpm to SMaxMotorRpm.
            SAlap.volume = Mathf.InverseLerp(SMaxAlapRpm, SMinAlapRpm, rpm) * SMaxAlapSound;

            SMotor.volume = Mathf.InverseLerp(SMinMotorRpm, SMaxMotorRpm, rpm) * SMaxMotorSound;

            // Two clamped ramps are summed into a 0..2 parameter, so the unclamped lerp keeps
            // raising pitch past maxAlapPitch up to twice SMaxAlapRpm; at 1.5 × SMaxAlapRpm the
            // pitch is min + 1.5 × (max − min).
            SAlap.pitch = Mathf.LerpUnclamped(minAlapPitch, maxAlapPitch,
                Mathf.InverseLerp(0,
                    SMaxAlapRpm,
                    rpm)
                +
                Mathf.InverseLerp(SMaxAlapRpm,
                    SMaxAlapRpm * 2,
                    rpm));

            SMotor.pitch = Mathf.LerpUnclamped(minMotorPitch, maxMotorPitch,
                Mathf.InverseLerp(SMinMotorRpm,
                    maxRpm,
                    rpm)
                +
                Mathf.InverseLerp(maxRpm,
                    maxRpm * 2,
                    rpm));

            if (!SAlap.isPlaying)
            {
                SAlap.Play();
            }

            if (!SMotor.isPlaying)
            {
                SMotor.Play();
            }
        }
        else
        {
            SAlap.Stop();
            SMotor.Stop();
        }

        // The stop sound plays once, on the first frame running turns false after being true.
        if (SStop != null && lastRunning)
        {
            if (!running)
            {
                // ReSharper disable once SpecifyACultureInStringConversionExplicitly
                mainscript.PlayClipAtPoint(SStop, transform.position, SStopVolume,
                    mainscript.AudioPriorities[(int)mainscript.PriorityTypes.NPC]).transform.parent = transform;
            }
        }

        lastRunning = running;

        //cool sounds
        if (temp > mainscript.s.minCoolSoundTemp && !running)
        {
            if ((Time.time - lastCoolTime >= nextCoolTime))
            {
                coollerp = Mathf.InverseLerp(mainscript.s.minCoolSoundTemp, mainscript.s.maxCoolSoundTemp, temp);

                nextCoolTime = UnityEngine.Random.Range(Mathf.Lerp(mainscript.s.minCoolTimeMin, mainscript.s.maxCoolTimeMin, coollerp),
                    Mathf.Lerp(mainscript.s.minCoolTimeMax, mainscript.s.maxCoolTimeMax, coollerp));
                lastCoolTime = Time.time;


                // ReSharper disable once SpecifyACultureInStringConversionExplicitly
                mainscript.PlayClipAtPoint(mainscript.s.CarCoolingSounds[UnityEngine.Random.Range(0, mainscript.s.CarCoolingSounds.Length)], transform.position,
                    UnityEngine.Random.Range(Mathf.Lerp(mainscript.s.minCoolVolumeMin, mainscript.s.maxCoolVolumeMin, coollerp),
                        Mathf.Lerp(mainscript.s.minCoolVolumeMax, mainscript.s.maxCoolVolumeMax, coollerp)),
                    UnityEngine.Random.Range(Mathf.Lerp(mainscript.s.minCoolPitchMin, mainscript.s.maxCoolPitchMin, coollerp),
                        Mathf.Lerp(mainscript.s.minCoolPitchMax, mainscript.s.maxCoolPitchMax, coollerp)),
                    groupScript == null ? mainscript.s.defGroup : groupScript.selectedGroup, mainscript.AudioPriorities[(int)mainscript.PriorityTypes.NPCheat]).transform.parent =
                    transform;
            }
        }

        // Final outputs are kept non-negative and scaled by modifier and clutch, so an open
        // clutch, including one opened by free run, passes no torque or brake.
        if (actualOutput < 0f)
        {
            actualOutput = 0f;
        }

        actualOutput *= modifier * clutch;

        if (brakeOutput < 0f)
        {
            brakeOutput = 0f;
        }

        brakeOutput *= modifier * clutch;
    }

    public void Upd(carscript C)
    {
        Upd(C, false);
    }

    /// <summary>
    /// With the ignition flag set, vibration and rotation run at full strength; otherwise both
    /// scale with rpm / maxRpm, and TRot spins by rpmR degrees around local z on every call.
    /// </summary>
    public void Upd(carscript C, bool ignition)
    {
        //small one, just a shake
        float rpmD = 0f;
        float rpmR = 0f;

        if (ignition)
        {
            rpmD = maxEngineVibrate;
            rpmR = maxEngineRotate;
        }
        else
        {
            rpmR = maxEngineRotate * Mathf.InverseLerp(0, maxRpm, rpm);
            rpmD = maxEngineVibrate * Mathf.InverseLerp(0, maxRpm, rpm);
        }

        if (TRot != null)
        {
            foreach (Transform t in TRot)
            {
                t.Rotate(0f, 0f, rpmR);
            }
        }

        Vector3 calcT = Vector3.zero;
        Vector3 origTPos = TMove.localPosition;
        // Each call the moving part is lerped from its current local position toward a random
        // direction sized by deltaTime, by rpmD * maxEngineVibrateSpeed, giving a jitter around
        // the local origin.
        Vector3 newTPos = calcT + UnityEngine.Random.insideUnitSphere.normalized * Time.deltaTime;
        TMove.localPosition = Vector3.Lerp(origTPos, newTPos, rpmD * maxEngineVibrateSpeed);
        if (C.EngineMove != null)
        {
            C.EngineMove.position = TMove.position;
        }

        //oil
        if (twostroke)
        {
            //twostroke
            oilpercent = C.Tank != null ? C.Tank.F.GetPercent(Oilfluid) : 0;
            oilpercent2 = FuelConsumption.GetPercent(Oilfluid);

            float low =
                Mathf.InverseLerp(oilpercent2, oilpercent2 - oilTolerationMin, oilpercent);

            float high =
                Mathf.InverseLerp(oilpercent2, oilpercent2 + oilTolerationMax, oilpercent);

            OilWeak = Mathf.Max(low * low, high);
        }
        else
        {
            // Four-stroke weakness is 0 while the oil amount (tank amount times oil share) is at
            // least 30% of the tank's maxC, rising linearly to 1 when empty.
            oilpercent = T.F.GetPercent(Oilfluid);
            OilWeak = Mathf.InverseLerp(T.F.maxC * 0.3f, 0, T.F.GetAmount() * oilpercent);
        }

        // Cubing leaves mild shortages nearly harmless, for example 0.5 becomes 0.125.
        OilWeak = Mathf.Pow(OilWeak, 3);

        if (T != null)
        {
            // Oil is burned only offline or on the host, above 10 rpm, scaled by rpm / maxRpm.
            if (!syncScript.IsConnected() || (syncScript.IsConnected() && syncScript.IsHost()))
            {
                if (rpm > 10 && T.F.GetAmount() > 0f)
                {
                    T.F.ChangeWithoutMix(-mainscript.s.defOilConsumption * OilConsumptionModifier *
                                         Mathf.InverseLerp(0, maxRpm, rpm) * Time.deltaTime);
                    T.Upd(false);
                }
            }
        }
    }
}
