// Stand-in for Unity's scene file, the player's body and the start car's driving parts: what fpscontroller's walking,
// looking, sitting and carscript's driving reach, built from the project's classes with the inspector's numbers.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    public static partial class SceneBuilder
    {
        // Layers the player's rays and sensors skip: the sitting player (10), the standing player (12), a picked-up item (20).
        const int NotPlayer = ~((1 << 10) | (1 << 12) | (1 << 20));
        // The player's sensors skip the sounds too (the stimulus layer): the step he just made is no ground to jump from.
        const int PlayerSenses = NotPlayer & ~(1 << StimulLayer);

        // The player's body: its own Rigidbody, a capsule and feet, the ground and head-room sensors, the body's yaw
        // (BodyRot) holding the head positions and the head (Th) that pitches the camera; walking and jumping numbers.
        static void PlayerBody(fpscontroller fps)
        {
            var p = fps.gameObject;
            fps.RB = p.AddComponent<Rigidbody>();
            fps.RB.mass = 80f;
            fps.RB.constraints = RigidbodyConstraints.FreezeRotation;
            typeof(massScript).GetField("mass", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fps.mass, 80f); // set in the inspector
            fps.mind = true;
            fps.inventory = new List<pickupable> { null, null, null, null }; // the four slots, keys 1-4

            var body = Child(p, "BodyRot").transform;
            fps.BodyRot = body;
            Transform At(string name, Transform parent, float y)
            {
                var t = Child(parent.gameObject, name).transform;
                t.localPosition = new Vector3(0f, y, 0f);
                return t;
            }
            fps.TdefStandPos = At("TdefStandPos", body, 1.6f);
            fps.TStandHeadPos = At("TStandHeadPos", body, 1.6f);
            fps.TDuckHeadPos = At("TDuckHeadPos", body, 1.0f);
            fps.TProneHeadPos = At("TProneHeadPos", body, 0.3f);
            fps.THeadDir = At("THeadDir", body, 1.6f);
            fps.THeadLean = At("THeadLean", body, 1.6f);
            fps.THeadBob = At("THeadBob", body, 1.6f);
            fps.Th = At("Th", body, 1.6f);
            fps.CamParent = At("CamParent", fps.Th, 0f);
            fps.Cam = Add<Camera>(fps.CamParent.gameObject, "Cam");
            fps.mainCam = Add<Camera>(fps.CamParent.gameObject, "mainCam");

            fps.CBody = Add<CapsuleCollider>(p, "CBody");
            fps.Feet2 = Add<SphereCollider>(p, "Feet2");
            fps.Feet2.transform.localPosition = new Vector3(0f, 0.3f, 0f); // the feet's ball stands on the ground at the body's origin
            fps.C = new Collider[] { fps.CBody, fps.Feet2 };
            var grip = new PhysicMaterial("Feet") { dynamicFriction = 1.4f, staticFriction = 1.4f }; // stops the player when no key is held
            foreach (var c in fps.C) { c.gameObject.layer = 12; c.sharedMaterial = grip; }
            Sensor(fps.grounded, new Vector3(0f, 0f, 0f), 0.3f);
            Sensor(fps.canwalljump, new Vector3(0f, 1.2f, 0.5f), 0.2f);
            Sensor(fps.canwalljump2, new Vector3(0f, 1.8f, 0.5f), 0.2f);
            fps.sensPrefab = Engine.NewPrefab("HeadSens");
            fps.sensPrefab.layer = 12;
            fps.sensPrefab.AddComponent<sens>().layers = PlayerSenses; // the head-room sensors look for a ceiling over the ducking player
            fps.sensNum = 3;

            fps.FdefMaxSpeed = 3f; fps.FspeedM = 0.5f; fps.FrunM = 2f; fps.FduckM = 0.5f; fps.FProneM = 0.25f; fps.FGripM = 0.5f;
            fps.FairM = 200f; fps.FjumpForce = 16000f; fps.FduckJumpM = 1.2f; fps.FwallJumpM = 1f; fps.FwallJumpM2 = 0.8f; fps.FinverseDuck = 0.5f;
            fps.FmaxFall = 50f; fps.FmaxGripFallSpeed = 5f; fps.FGripLoose = -1f; fps.deathVelocityChange = 20f;
            fps.ctrlDuckValue = 0.5f; fps.duckValue = 1f; fps.duckSens = 1f; fps.FduckLerp = 5f; fps.FHeadLerp = 10f;
            fps.minBodyRadius = 0.2f; fps.maxBodyRadius = 0.3f; fps.FleanDist = 0.5f; fps.FsensLean = 1f;
            fps.walkBobSpeed = 8f; fps.walkBobSpeedRB = 1f; fps.maxWalkBob = 0.05f; fps.walkbobSoundF = 0.04f;
            // a step sounds the floor within 0.5 m under the feet at its kind's volume (mainscript.walkSounds), heard by the other players too
            fps.stepScript.rayDist = 0.5f; fps.stepScript.stepSound = 1f; fps.stepScript.sync = true; fps.stepScript.syncMultiplier = 1f;
            fps.pushgripForce = 150f; fps.pushGripDistance = 2f; // walking a bike by its handlebar: the push, the reach before he lets go
            fps.PedalingRpm = 90f; fps.PedalingNm = 120f; // a bike's pedals: the cadence and the push of the legs
            fps.FrayRange = 2.5f; fps.CanGetOutDist = 1.5f; fps.GetOutStepTimesH = 4; fps.GetOutStepTimesV = 3; fps.GetOutStepH = 1f; fps.GetOutStepV = 0.3f;
            fps.LeftLegWalkWayPoints = new[] { At("LeftLegStep0", body, 0f), At("LeftLegStep1", body, 0.2f) };
            fps.RightLegWalkWayPoints = new[] { At("RightLegStep0", body, 0f), At("RightLegStep1", body, 0.2f) };
            var sv = fps.survival; // full health and stomach (Restart fills from these)
            sv.maxHp = sv.maxFood = sv.maxWater = sv.maxShit = 100f;
            sv.maxHealingSpeed = 1f; sv.healingToiletFullModfiier = 0.5f;
            fps.weightM = fps.weightM2 = 1f; // nothing held
            fps.getOutLayer = 1 | (1 << 10); // where a standing player can't be: the default layer (the ground, bodies, buildings), a seated body
            fps.useLayer = fps.pickupLayer = fps.pushLayer = fps.attachLayer = fps.pointingLayer = NotPlayer;
        }

        // The player's sensors ignore the player they belong to (ignoreRoot unset, not a blank placeholder).
        static void OwnSensors(GameObject player)
        {
            foreach (var s in player.GetComponentsInChildren<sens>(true))
                if (s.ignoreRoot != null && s.ignoreRoot.name == "ignoreRoot")
                {
                    Object.DestroyImmediate(s.ignoreRoot.gameObject);
                    s.ignoreRoot = null;
                }
        }

        // A player's sensor: a trigger sphere on the player's layer that senses what is around it but the player.
        static void Sensor(sens s, Vector3 at, float radius)
        {
            s.transform.localPosition = at;
            s.gameObject.layer = 12;
            var col = s.gameObject.AddComponent<SphereCollider>();
            col.isTrigger = true;
            col.radius = radius;
            s.layers = PlayerSenses;
        }

        // The main scene's numbers that driving, the map view and sleeping read: top speed, engine temperatures and consumption, the
        // wheel hubs' sizes (mainscript.kerekagyTypes: car, bus, bike); hold V 1 s to fall asleep, sleep 10 s while 10 minutes
        // of the day pass (the clock and the survival needs 60 times as fast), then wait 10 s before the next sleep.
        static void MainNumbers(mainscript m)
        {
            m.sleepGain = 1f; m.sleepRealTime = 5f; m.sleepTimeInGame = 600f; m.minTimeBeforeSleep = 10f;
            // the map view (M, seated): the camera rises in 0.5 s to 30-300 m (scroll) over the car, looking down
            m.mapCamViewTimeAdd = 2f; m.mapCamViewMinHeight = 30f; m.mapCamViewMaxHeight = 300f; m.mapCamViewChange = 0.1f;
            m.mapCamViewMinLean = 10f; m.mapCamViewMaxLean = 100f; m.mapCamViewMinLeanSpeed = 5f; m.mapCamViewMaxLeanSpeed = 50f;
            m.mapCamViewLookLerp = 0.5f; m.mapCamViewRotLerp = 5f;
            m.sleepCamRingMin = 5f; m.sleepCamRingMax = 10f; m.sleepCamHeightMin = 2f; m.sleepCamHeightMax = 5f;
            m.maxCarVelocity = 60f;
            m.minCarTemp = -50f; m.maxCarTemp = 150f; m.tempDifferenceModifier = 10f;
            m.minSteamTemp = 120f; m.minCoolSoundTemp = 90f; m.maxCoolSoundTemp = 130f;
            m.defConsumption = 0.01f; m.defOilConsumption = 0.001f;
            m.WheelSlip1 = m.WheelSlip2 = 1f;
            m.coolantEvaporateRate = 0.5f; // litres a minute that a boiling coolant loses
            // crashes (carscript.DamageStuff, in km/h lost in a frame): the horn sounds from 20, blood from 40, parts fall off from 15
            m.crashSpeedMinHorn = 20f; m.crashSpeedMaxHorn = 40f; m.crashHornChance = 0.5f;
            m.crashSpeedMinBlood = 40f; m.crashSpeedMaxBlood = 80f;
            m.crashSpeedMinFallOff = 15f; m.crashSpeedMaxFallOff = 40f; m.crashSpeedMaxFallOffMax = 80f;
            m.minNumFallOff = 1; m.maxNumFallOff = 3; m.minNumFallOff2 = 0; m.maxNumFallOff2 = 2;
            // the one-shot sound that PlayClipAtPoint instantiates (the engine's start and stop): a source and its stimulus
            m.Audio = Engine.NewPrefab("OneShotAudio");
            m.Audio.AddComponent<AudioSource>();
            var st = m.Audio.AddComponent<stimulscript>();
            st.sound = true;
            st.stimuls.Add(new stimul(Vector3.zero, stimulType.threat, 0f));
            // the floors a step finds (stepSoundScript): the ground, buildings and cars (layer 0) and sand (mainscript.sandLayer, sandLayer2);
            // a step's volume and sound on each mainscript.walkSoundType: road, desert, winter, grass, wood
            m.floorLayerMask = 1 | (1 << mainscript.sandLayer) | (1 << mainscript.sandLayer2);
            foreach (float v in new[] { 0.5f, 0.4f, 0.5f, 0.3f, 0.7f })
                m.walkSounds.Add(new mainscript.walkSound { volume = v, clips = new List<AudioClip> { AudioClip.Create("Step", 22050, 1, 44100, false) } });
            m.kerekagyProperties = new[]
            {
                new mainscript.kerekagyProperty { radius = 0.35f, mass = 20f, slip1 = 1f, slip2 = 1f },
                new mainscript.kerekagyProperty { radius = 0.5f, mass = 40f, slip1 = 1f, slip2 = 1f },
                new mainscript.kerekagyProperty { radius = 0.3f, mass = 5f, slip1 = 1f, slip2 = 1f },
            };
        }

        // A car's driving parts: its own Rigidbody, the driver's seat, the engine in its slot with its oil, the fuel tank
        // in its slot, the wheels with their tyres (front steer, rear driven, all brake, rear handbrake), the final drive
        // and the brakes. Its frame (car, bus or bike: VehicleFrame) gives the sizes; the rest of the vehicle, its named
        // parts and its type's own scripts are VehicleBody's (SceneBuilder.Vehicles.cs).
        static void CarParts(GameObject g, carscript c)
        {
            string type = VehicleType(g.name);
            var f = VehicleFrame(type);
            var rb = c.RB = g.GetComponent<Rigidbody>();
            rb.mass = f.mass;
            rb.drag = 0.1f; // stands in for the rolling and air resistance that the stand-in's physics leaves out
            c.BhandBrake = !f.bike; // parked with the handbrake pulled (Space lets it go), or it rolls down the slope it stands on; a bike's is free, to walk it
            c.differentialRatio = 3.5f; c.steerAngle = 30f; c.brakePower = 3000f; c.maxHandBrake = 3000f;
            c.startingTime = 0.5f; c.hasReverse = true; c.lowFuelValue = 5f; c.lowOilValue = 1f;

            // the driver's seat: a trigger the player's look ray finds, where he sits
            var seat = Add<seatscript>(g, "DriverSeat");
            seat.transform.localPosition = f.At(-0.3f, 1f, 0f);
            var box = seat.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = f.bike ? new Vector3(0.5f, 0.8f, 0.7f) : new Vector3(1.2f, 2f, 1.2f); // wide enough for a look from behind with the car on a slope
            seat.driverSeat0 = seat.driverSeat1 = true;
            seat.sitPos = seat.transform; seat.Car = c; seat.RB = rb; seat.parentObj = g.transform;

            // the engine slot; a type that itemdatabase names no engine for has one built in
            var slot = c.EngineSlot = VehicleSlot(g, "EngineSlot", f.At(0f, 0.6f, 1.5f), type, "engine", new Vector3(0.6f, 0.5f, 0.6f));
            if (!NamedParts(type).Exists(p => PartKind(p.role) == "engine")) Mount(slot, EnginePart(Child(slot.gameObject, "Engine"), type));

            // the fuel tank, a part of its own in the tank slot (a blast that sets it off takes only the tank)
            c.tankslot = VehicleSlot(g, "TankSlot", f.At(0f, 0.6f, -1.8f), type, "tank", new Vector3(0.6f, 0.3f, 0.5f));
            var tank = VehiclePart(Child(c.tankslot.gameObject, "FuelTank"), type, "tank", new Vector3(0.66f, 0.33f, 0.55f), 15f,
                mainscript.defFallOffChance.none, itemdatabase.repairProperty.metal, null);
            tank.gameObject.AddComponent<tankscript>().F = Fluids(60f, (mainscript.fluidenum.gas, 40f));
            Mount(c.tankslot, tank);

            // the wheels: a WheelCollider each, holding a slot with a wheel (a rim of the car hub's size) and its tyre
            var places = f.bike ? new[] { ("WheelF", 0f, 1.3f), ("WheelR", 0f, -1.3f) }
                : new[] { ("WheelFL", -0.8f, 1.3f), ("WheelFR", 0.8f, 1.3f), ("WheelRL", -0.8f, -1.3f), ("WheelRR", 0.8f, -1.3f) };
            foreach (var (name, x, z) in places)
            {
                var w = Add<WheelCollider>(g, name);
                w.transform.localPosition = f.At(x, 0.4f, z);
                w.radius = f.radius;
                w.suspensionDistance = f.bike ? 0.4f : 0.3f; // the wheel's box (SceneBuilder.Workshop.cs) clear of the ground
                w.suspensionSpring = new JointSpring { spring = f.spring, damper = f.spring / 8f, targetPosition = 0.5f };
                var wg = w.gameObject.AddComponent<wheelgraphicsscript>();
                wg.W = w; wg.car = c;
                wg.slot = Add<partslotscript>(w.gameObject, "Slot");
                wg.slot.T = wg.slot.transform;
                var wheel = Add<wheelscript>(wg.slot.gameObject, "Wheel");
                wheel.felniRadius = f.radius * 0.7f;
                wheel.data = wheel.gameObject.AddComponent<dataonmountscript>();
                wheel.mass = Mass(wheel.gameObject, 20f);
                wheel.gumi = Add<partslotscript>(wheel.gameObject, "Tyre");
                Part(wheel.gameObject);
                Tyre(wheel.gumi, type, f.radius);
                (z > 0f ? c.WHSteer : c.WHDriven).Add(w);
                if (z < 0f) { c.WHHandBrake.Add(w); c.DrivenWheelSlots.Add(wg.slot); }
                c.WHBrakeOnly.Add(w);
                Ground(w, c);
            }
            c.valtoSounds = new[] { new AudioClip() }; // the gear change sound
            VehicleBody(g, c, type, g.name.StartsWith("g") ? g.name.EndsWith("full") : StartCarType(type));
        }

        // The engine: its numbers, torque curve, fuel and oil (a tank of its own), and the gear stick on it (gearstickScript:
        // the lever that tips at a sequential shift; the kick-start pedal).
        static partscript EnginePart(GameObject g, string type, string field = null)
        {
            var part = VehiclePart(g, type, "engine", new Vector3(0.66f, 0.55f, 0.66f), 150f, mainscript.defFallOffChance.engine, itemdatabase.repairProperty.darkmetal, field);
            var eng = g.AddComponent<enginescript>();
            eng.maxRpm = 5000f; eng.maxNm = 150f; eng.alapRpm = 800f; eng.starterRpm = 1000f; eng.starterRpmLerp = 10f;
            eng.shutdownRpm = 300f; eng.rpmChangeModifier = 1f; eng.modifier = 1f; eng.motorBrakeModifier = 0.3f;
            eng.maxRpmDifference = 1000f; eng.startChance = 1f; eng.engineStartTimeModifier = 1f; eng.consumptionM = 1f;
            eng.autoShiftClutchRpm = 1000f; eng.autoShiftClutchRpmRange = 300f;
            eng.minOptimalTemp1 = 70f; eng.maxOptimalTemp1 = 100f; eng.minOptimalTemp2 = 110f; eng.maxOptimalTemp2 = 140f;
            eng.engineHeatGainMin = 5f; eng.engineHeatGainMax = 20f; eng.engineHeatLoss = 10f; eng.engineHeatLossSpeedModifier = 1f;
            eng.torqueCurve = new AnimationCurve(new Keyframe(0f, 60f), new Keyframe(1000f, 120f), new Keyframe(3000f, 150f), new Keyframe(5000f, 110f), new Keyframe(6000f, 0f));
            eng.FuelConsumption = Fluids(0f, (mainscript.fluidenum.gas, 1f));
            eng.Oilfluid = mainscript.fluidenum.oil;
            eng.T = Add<tankscript>(eng.gameObject, "Oil");
            eng.T.F = Fluids(5f, (mainscript.fluidenum.oil, 4f));
            var stick = eng.gearstick = Add<gearstickScript>(g, "GearStick");
            stick.Transmission = Child(stick.gameObject, "Lever").transform;
            stick.seqCurve = stick.kickNitionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            stick.seqUAngle = 20f; stick.seqDAngle = -20f; stick.seqNAngle = 0f; stick.seqUTime = stick.seqDTime = stick.seqNTime = 0.2f;
            stick.kickNitionAngle = 30f; stick.kickNitionTime = 0.3f;
            var t = g.GetComponent<tosaveitemscript>();
            if (t != null) { t.engine = eng; t.tanks = new[] { eng.T }; }
            return part;
        }

        // An item that mounts in a slot: its pickupable and partscript.
        static partscript Part(GameObject g)
        {
            var part = g.AddComponent<partscript>();
            part.p = g.AddComponent<pickupable>();
            part.p.part = part;
            return part;
        }

        static massScript Mass(GameObject g, float kg)
        {
            var m = g.AddComponent<massScript>();
            typeof(massScript).GetField("mass", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m, kg);
            return m;
        }

        static mainscript.fluidcontainer Fluids(float max, params (mainscript.fluidenum type, float amount)[] fluids)
        {
            var f = new mainscript.fluidcontainer { maxC = max };
            foreach (var (type, amount) in fluids) f.fluids.Add(new mainscript.fluid { type = type, amount = amount });
            return f;
        }
    }
}
