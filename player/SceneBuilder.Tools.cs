// Stand-in for Unity's scene file, the tools' part: itemdatabase's tool prefabs built from the project's classes with the
// numbers their code reads (metal detector, compass, clock, bubble level, lamps, the cleaner spray and the wire brush),
// and the main scene's numbers that pushing, cleaning and the paintings read.
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Tools()
        {
            MetalDetector(); Compass(); Clock(); BubbleLevel(); GinLamp(); Cleaner(); WireBrush();
            Lamp("oldflashlight", new Vector3(0.05f, 0.05f, 0.2f), 0.4f, 2f);
            Lamp("lamp01", new Vector3(0.2f, 0.35f, 0.2f), 1.5f, 1f);
            // the player's own hand rubs (Alt held, the mouse moved: fpscontroller.pointKefe, cleaning type 6, rub) what
            // the ghost head (the eyes' free look, which the brushes' rays start from) looks at
            var fps = playerPrefab.GetComponent<fpscontroller>();
            fps.ghostHead.SetParent(fps.Th, false);
            var hand = fps.pointKefe;
            hand.cleaningType = 6; hand.repairModifier = 1f; hand.washRadius = 0.1f; hand.washMask = NotPlayer;
            fps.pointRange = 1f; fps.pointRange2 = 0.5f; // the pointing hand's reach (its rub's ray) and its rest
            hand.slide.posLerp = hand.slide.rotLerp = 10f;
            hand.slide.minSpeed = 0f; hand.slide.maxSpeed = 0.05f;
        }

        // mainscript's numbers: the push of a hand (times the pushed thing's mass), the push back on a player off the
        // ground, how fast cleaning works, and the pictures the paintings pick from.
        static void ToolNumbers(mainscript m)
        {
            m.pushForce = 600f; m.selfNotGroundedPushForce = 100f;
            m.repairValueIncrease = 2f; // four times the repair's decay (repairValueDecrease): a wire brush at half speed still gains
            m.paintings = new List<Texture> { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
        }

        // A metal detector (itemdatabase.i.metalDetector): held, the mouse button switches it on (its usable's turn calls
        // metalDetectorScript.Turn); its coil then sends 8 rays 3 m down every 0.1 s, and what is tagged Metal that they
        // meet (through the ground: each other thing met takes a fifth off the range) beeps the louder the nearer.
        static void MetalDetector()
        {
            var g = Item("metalDetector", new Vector3(0.25f, 1.1f, 0.1f), 2f);
            var d = g.AddComponent<metalDetectorScript>();
            d.Source = g.AddComponent<AudioSource>();
            d.detectorTransform = PrefabChild(g, "Coil").transform;
            d.detectorTransform.localPosition = new Vector3(0f, -0.5f, 0f);
            d.detectorTransform.localRotation = Quaternion.Euler(90f, 0f, 0f); // scans down
            d.detectorMinRange = 0.1f; d.detectorMaxRange = 3f;
            d.detectorReScale = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            d.detectorRangeCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            d.detectorHitAngleCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            d.detectorLayerMask = NotPlayer; d.detectorTriggerInteraction = QueryTriggerInteraction.Ignore;
            d.detectTags = new[] { "Metal" }; d.hitsArraySize = 16;
            d.ignoreColliders = new Collider[] { g.GetComponent<BoxCollider>() };
            d.rayCount = 8; d.rayStartRadius = 0.05f; d.rayEndRadius = 0.1f; d.rayDistance = 1f;
            d.wallMaxRangeMultiplier = d.wallMinRangeMultiplier = 0.8f; d.scanMinTime = 0.1f;
            d.beepMinPitch = 0.5f; d.beepMaxPitch = 2f; d.beepMinVolume = 0.2f; d.beepMaxVolume = 1f;
            d.beepMinPitchValue = 0f; d.beepMaxPitchValue = 1f; d.beepMinVolumeValue = 0.05f; d.beepMaxVolumeValue = 1f;
            d.valueLerpSpeed = 10f;
            var u = d.onOffButton = g.AddComponent<usablescript>();
            u.turnable = true; u.maxTurnState = 1; u.turnText = ls.w.turnon;
            u.turnedEvent.AddPersistentListener(d, nameof(metalDetectorScript.Turn));
            g.GetComponent<tosaveitemscript>().usables = new[] { u };
            FillTree(g);
        }

        // A meter (meterscript) with one needle (mutatoscript) turning about y: the needle's angle follows the meter's
        // value of this kind one to one, from -180 to 180 degrees.
        static meterscript Needle(GameObject g, string kind)
        {
            var m = g.AddComponent<meterscript>();
            var n = Add<mutatoscript>(g, "Needle");
            n.P = m; n.mutato = n.transform; n.Y = true; n.lerpAngle = true;
            n.minValue = n.minAngle = -180f; n.maxValue = n.maxAngle = 180f;
            m.mutatok = new List<meterscript.meterstuff> { new meterscript.meterstuff { tipus = kind, mutato = n } };
            m.szamlapok = new List<meterscript.szamlap>();
            m.leds = new ledkijelzoscript[0];
            return m;
        }

        // A compass (itemdatabase.i.ww2compass): its needle turns by the angle from the compass's heading to north
        // (mainscript.magneticField's forward), so it points north however the compass lies.
        static void Compass()
        {
            var g = Item("ww2compass", new Vector3(0.06f, 0.02f, 0.06f), 0.1f);
            g.AddComponent<compassscript>().meter = Needle(g, "compassnorth");
            FillTree(g);
        }

        // A clock (itemdatabase.i.clock01): three hands on a 360-step dial (forgoszamlap), set from the game's time of day
        // (clockscript: the hour hand goes round twice a day, the minute hand 24 times, the second hand 1440 times).
        static void Clock()
        {
            var g = Item("clock01", new Vector3(0.25f, 0.25f, 0.06f), 0.8f);
            var c = g.AddComponent<clockscript>();
            var m = c.meter = g.AddComponent<meterscript>();
            var f = Add<forgoszamlap>(g, "Dial");
            f.szamrendszer = 360;
            f.szamok = System.Array.ConvertAll(new[] { "Hour", "Minute", "Second" },
                n => new forgoszamlap.szam { T = PrefabChild(f.gameObject, n).transform, continous = true, z = true, direct = true });
            m.szamlapok = new List<meterscript.szamlap> { new meterscript.szamlap { tipus = "time", forgo = f, usables = new meterscript.usableforszamlap[0] } };
            m.mutatok = new List<meterscript.meterstuff>();
            m.leds = new ledkijelzoscript[0];
            c.hour = c.minute = c.second = true; c.hourindex = 0; c.minuteindex = 1; c.secondindex = 2;
            FillTree(g);
        }

        // A bubble level (itemdatabase.i.waterlevel): its bubble runs between the tube's ends to the higher one.
        static void BubbleLevel()
        {
            var g = Item("waterlevel", new Vector3(0.6f, 0.05f, 0.03f), 0.5f);
            var b = g.AddComponent<bubbleLevelScript>();
            Transform At(string n, float x) { var t = PrefabChild(g, n).transform; t.localPosition = new Vector3(x, 0.02f, 0f); return t; }
            var one = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            b.bubbles = new List<bubbleLevelScript.bubbleClass> { new bubbleLevelScript.bubbleClass
            {
                lerp = 5f, bubbleCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f), bubble = At("Bubble", 0f), t1 = At("End1", -0.1f), t2 = At("End2", 0.1f),
                scaleXYCurve = one, scaleZCurve = one, minScaleXY = 0.01f, maxScaleXY = 0.01f, minScaleZ = 0.02f, maxScaleZ = 0.02f,
                moveXY = 0f, moveXYCurve = one, value = 0.5f,
            } };
            FillTree(g);
        }

        // A lamp (the old flashlight, the lamp): held, the mouse button turns it on and off (usablescript.Turn switches its
        // headlightscript between its two states: dark, and its light at this intensity), the light rising in half a second.
        static void Lamp(string name, Vector3 size, float mass, float intensity)
        {
            var g = Item(name, size, mass);
            var h = g.AddComponent<headlightscript>();
            var light = Add<Light>(g, "Light");
            light.transform.localPosition = new Vector3(0f, 0f, size.z / 2f);
            h.MOFF = new Material();
            h.states = new List<headlightscript.lightState> { new headlightscript.lightState(), new headlightscript.lightState { L = light, intensity = intensity } };
            h.energyMove = 2f;
            var u = g.AddComponent<usablescript>();
            u.turnable = true; u.maxTurnState = 1; u.turnText = ls.w.turnon;
            u.headlightToTurn = new[] { h };
            g.GetComponent<tosaveitemscript>().usables = new[] { u };
            FillTree(g);
        }

        // A genie lamp (itemdatabase.i.ginlamp): rubbed (its wash trigger takes only rubbing, the hand's cleaning type 6),
        // it glows brighter the longer it is rubbed and fades in 10 s when left.
        static void GinLamp()
        {
            var g = Item("ginlamp", new Vector3(0.25f, 0.12f, 0.1f), 0.6f);
            var l = g.AddComponent<ginlampscript>();
            l.light = Add<Light>(g, "Light");
            l.M = new Material();
            l.R = g.AddComponent<MeshRenderer>();
            l.gainValue = 0.5f; l.loseValue = 0.1f;
            l.intensity = AnimationCurve.Linear(0f, 0f, 1f, 2f);
            l.range = AnimationCurve.Linear(0f, 0f, 1f, 5f);
            l.emission = new Gradient();
            l.washTrigger = Add<washtriggerscript>(g, "Rub");
            l.washTrigger.CleanProperty = itemdatabase.cleanProperty.rub;
            l.washTrigger.neverRepair = true;
            l.washTrigger.objects = new GameObject[0];
            var box = l.washTrigger.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true; box.size = new Vector3(0.26f, 0.13f, 0.11f);
            FillTree(g);
        }

        // A spray bottle of window cleaner (itemdatabase.i.jizzonit), spawned with 50-100 squirts: each press of the
        // mouse button pulls its trigger past 30 degrees, which squirts 2 m where it points (where the eyes look when in
        // the right hand, Tab) and cleans what it hits or the dirt within 20 cm of it (cleaning type 2: dust and blood) by
        // a third.
        static void Cleaner()
        {
            var g = Item("jizzonit", new Vector3(0.08f, 0.25f, 0.05f), 0.6f);
            var s = g.AddComponent<spricniscript>();
            s.cleaningType = 2; s.text = ls.w.use;
            s.angleSpeed = 20f; s.triggerMaxAngle = 40f; s.triggerSetAngle = 30f; s.triggerResetAngle = 10f;
            s.trigger = PrefabChild(g, "Trigger").transform;
            s.hole = PrefabChild(g, "Nozzle").transform;
            s.hole.localPosition = new Vector3(0f, 0.1f, 0.03f);
            s.particle = s.particle2 = Engine.NewPrefab("Squirt");
            s.volumeSet = s.volumeReset = 1f;
            s.LM = NotPlayer; s.gain = 0.34f; s.distance = 2f; s.washRadius = 0.2f; s.washMask = NotPlayer;
            s.ammo = g.AddComponent<ammoscript>();
            s.ammo.tipus = mainscript.ammoType.jizzonit; s.ammo.max = 100f; s.ammo.ammoRmin = 50f; s.ammo.ammoRmax = 100f;
            var t = g.GetComponent<tosaveitemscript>();
            t.ammo = s.ammo; s.ammo.tosave = t;
            g.GetComponent<pickupable>().canHoldRightHand = true;
            FillTree(g);
        }

        // A wire brush (itemdatabase.i.drotkefe01): in the right hand (Tab), the mouse button held and moved scrubs what
        // the eyes look at within 1 m: rust off a part (cleaning type 1).
        static void WireBrush()
        {
            var g = Item("drotkefe01", new Vector3(0.05f, 0.04f, 0.25f), 0.3f);
            var d = g.AddComponent<drotkefescript>();
            d.cleaningType = 1; d.text = ls.w.use; d.minForce = 0.1f; d.repairModifier = 0.5f;
            d.washRadius = 0.1f; d.washMask = NotPlayer;
            var s = d.slide = g.AddComponent<objSlideOnColliderScript>();
            s.drotkefe = d; s.LM = NotPlayer; s.distance = 1f; s.posLerp = s.rotLerp = 10f; s.minSpeed = 0f; s.maxSpeed = 0.05f;
            g.GetComponent<pickupable>().canHoldRightHand = true;
            FillTree(g);
        }
    }
}
