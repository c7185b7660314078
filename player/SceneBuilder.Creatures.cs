// Stand-in for Unity's scene file, the creatures' part: the map's tumbleweed spawner (mapSettingScript.thumbleweeds)
// with its tumbleweed prefab (also itemdatabase.gthumbleweed, so a saved one comes back), the player's night spawner
// (fedospawnscript) with the creature it brings (fedoscript), and the player's horror sound; the NPC (gmunkas01, item
// category humanmonster) and the rabbit (cnyul), which the roadside buildings' spawners hand out, the vulture over the
// map, the bird (mainscript.randomFlyerPrefab), the player's hum as a stimulus the creatures' senses hear, his model's
// bulging eyes and the sky camera's makeskystuffvisible.
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Creatures(GameObject map, GameObject player)
        {
            var tumbleweed = Tumbleweed();
            dbPrefabs[typeof(itemdatabase).GetField(nameof(itemdatabase.gthumbleweed))] = tumbleweed;
            map.GetComponentInChildren<mapSettingScript>(true).thumbleweeds = new System.Collections.Generic.List<thumbleweedMain> { Tumbleweeds(map, tumbleweed) };

            // on random nights, 1 to 4 apart, half the time: a creature 20 to 40 m behind the player, at most 10 m aside
            var fs = Add<fedospawnscript>(player, "FedoSpawn");
            fs.minNight = 1; fs.maxNight = 4; fs.chance = 0.5f; fs.nightsAfterSpawn = 2;
            fs.minDistBack = 20f; fs.maxDistBack = 40f; fs.leftRightDist = 10f; fs.distUp = 0f;
            fs.prefab = Engine.NewPrefab("Fedo");
            fs.prefab.AddComponent<fedoscript>();
            fs.prefab.AddComponent<visszarako>(); // moved back with the world when the floating origin shifts

            // mainscript.RandomHorrorSound's sound, played for 5 to 15 s on some nights: a blank 30 s clip
            player.GetComponent<fpscontroller>().Shorror.clip = AudioClip.Create("Horror", 3000, 1, 100, false);

            // the hum (CapsLock): half of its top volume at first, the mouse's sideways move turns it up or down
            var fps = player.GetComponent<fpscontroller>();
            fps.maxHumVolume = 1f; fps.humVolumeSens = 0.05f; fps.humLerp = 5f;
            Stimulus(fps.humStimul.gameObject);
            fps.skyCamera.gameObject.AddComponent<makeskystuffvisible>(); // the sun and moon drawn around the sky camera
            // the model's eyes swell to 1.8 times their size while the player zooms (in a second), and back
            var eyes = Add<bulgingeyesScript>(fps.outfit.gameObject, "Eyes");
            eyes.T = new[] { Child(eyes.gameObject, "EyeL").transform, Child(eyes.gameObject, "EyeR").transform };
            eyes.startScale = Vector3.one; eyes.endScale = Vector3.one * 1.8f; eyes.speedF = eyes.speedB = 5f;
            eyes.animx = eyes.animy = eyes.animz = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            dbPrefabs[typeof(itemdatabase).GetField(nameof(itemdatabase.gmunkas01))] = Npc();
            dbPrefabs[typeof(itemdatabase).GetField(nameof(itemdatabase.cnyul))] = Rabbit();
            Vulture(map);
            Buildings(map);
        }

        // The layer the senses scan (sensoryscript.stimulMask): only stimulus objects sit on it.
        const int StimulLayer = 9;

        // A stimulus (the hum, a one-shot sound): a small trigger on the stimulus layer, its first stimul's value the
        // volume it sounds at.
        static void Stimulus(GameObject g)
        {
            g.layer = StimulLayer;
            var c = g.AddComponent<SphereCollider>();
            c.radius = 0.05f; c.isTrigger = true;
            g.GetComponent<stimulscript>().maxSoundValue = 1f;
        }

        // Ears at a height: they hear stimuli within _hear metres every half second, the nearer the louder.
        static sensoryscript Senses(GameObject g, float _height, float _hear)
        {
            var s = PrefabChild(g, "Senses").AddComponent<sensoryscript>();
            s.transform.localPosition = new Vector3(0f, _height, 0f);
            s.alive = s.hasEars = true;
            s.scanInterval = 0.5f; s.hearDistance = _hear; s.hearModifier = 1f; s.minHearValue = 0.01f;
            s.stimulMask = 1 << StimulLayer;
            return s;
        }

        // The NPC: a body that walks (newAiScript moves it), its ears, its animation with the look and hand IK and the
        // step event, its smell (a vulture eats a dead one), its saved state and its limbs' poses (ragdollchildpos).
        // A sound of 0.05 makes it look, 0.6 makes it run at the sound; a threat of 0.3 wakes it; it sleeps at night.
        static GameObject Npc()
        {
            var g = Engine.NewPrefab("gmunkas01");
            var rb = g.AddComponent<Rigidbody>();
            rb.mass = 70f; rb.freezeRotation = true;
            var col = g.AddComponent<CapsuleCollider>();
            col.height = 1.8f; col.radius = 0.3f; col.center = new Vector3(0f, 0.9f, 0f);
            g.AddComponent<smellsourcescript>();
            var ai = g.AddComponent<newAiScript>();
            ai.RB = rb; ai.source = g.AddComponent<AudioSource>(); ai.seeValue = 0.05f; ai.chaseValue = 0.6f; ai.wakeValue = 0.3f; ai.sleepsAtNight = true;
            ai.sounds = new newAiScript.soundClass[4]; // idle, notice, attack, die
            for (int i = 0; i < 4; i++) ai.sounds[i] = new newAiScript.soundClass { clips = new[] { AudioClip.Create("Npc" + i, 100, 1, 100, false) } };
            ai.senses = Senses(g, 1.6f, 30f);
            var model = PrefabChild(g, "Model");
            var anim = ai.anim = model.AddComponent<newAiAnim>();
            anim.ai = ai;
            anim.anim = model.AddComponent<Animator>();
            anim.forwardLerp = anim.turnLerp = anim.lookLerp = 5f;
            anim.handWeightUp = anim.handWeightDown = 2f; anim.handWeightDownMinTime = 0.5f;
            var steps = PrefabChild(g, "Steps").AddComponent<stepSoundScript>();
            steps.rayDist = 0.5f; steps.stepSound = 1f;
            model.AddComponent<animStepEventScript>().stepscript = steps; // the walk clip's Step event
            var save = g.AddComponent<tosaveitemscript>();
            save.id = (int)itemdatabase.i.munkas01;
            save.RB = rb;
            save.npc = ai;
            Body(g).newAI = ai;
            save.ragdollPos = g.AddComponent<ragdollchildpos>();
            save.ragdollPos.childs = new[] { model.transform };
            g.AddComponent<visszarako>();
            return g;
        }

        // A creature's body: a hard knock does not hurt it; a shot of 100 kills it (breakablescript calls Die), and the
        // dead body stays where it fell, for a vulture to find.
        static breakablescript Body(GameObject g)
        {
            var b = g.AddComponent<breakablescript>();
            b.health = 10000f; b.shootDifferent = true; b.shootHealth = 100f; b.noDestroy = true;
            return b;
        }

        // The rabbit: a small body that wanders and runs from a sound of 0.3 or more (aiscript), its ears, its smell.
        static GameObject Rabbit()
        {
            var g = Engine.NewPrefab("cnyul");
            var rb = g.AddComponent<Rigidbody>();
            rb.mass = 2f; rb.freezeRotation = true;
            g.AddComponent<SphereCollider>().radius = 0.2f;
            g.AddComponent<smellsourcescript>();
            var ai = g.AddComponent<aiscript>();
            ai.RB = rb; ai.fleeValue = 0.3f;
            ai.senses = Senses(g, 0.2f, 20f);
            var save = g.AddComponent<tosaveitemscript>();
            save.id = (int)itemdatabase.i.nyul;
            save.RB = rb;
            save.nyul = g.AddComponent<nyulscript>();
            Body(g).AI = ai; // its shot health nyulscript sets from its size
            g.AddComponent<visszarako>();
            return g;
        }

        // A vulture 60 m from the start, circling 30 m over the ground: hungry below half its food (after some 8
        // minutes), it flies 20 m ahead, veering right, until its nose finds carrion (a smellsourcescript within 150 m),
        // flies to it and eats (10 a second); full, or at night, it comes down and sits (sleeps at night).
        static void Vulture(GameObject map)
        {
            var nest = PrefabChild(map, "VultureNest").transform; // set on the ground by the map's start (startAlign)
            nest.localPosition = new Vector3(60f, 0f, 60f);
            map.GetComponentInChildren<mapSettingScript>(true).startAlign.Add(nest);
            var g = PrefabChild(nest.gameObject, "Vulture");
            g.transform.localPosition = new Vector3(0f, 30f, 0f);
            var rb = g.AddComponent<Rigidbody>();
            rb.mass = 5f; rb.drag = 1f; rb.useGravity = false; rb.freezeRotation = true;
            g.AddComponent<SphereCollider>().radius = 0.4f;
            var v = g.AddComponent<vultureAI>();
            v.RB = rb; v.AION = v.alive = true;
            v.anim = g.AddComponent<Animator>();
            v.Cam = PrefabChild(g, "Cam"); // its camera when the player steers it (mindControl)
            v.FdefWalkSpeed = 5000f; v.maxSpeed = 8f; v.FturnSpeed = 2f; v.minRotDist = 0.1f; v.Angle = 30f; v.flapSpeed = 5f;
            v.minDist = 1.5f; v.flyDist = 20f; v.flyHeight = 30f; v.dirplusM = 0.3f;
            v.maxFood = 100f; v.food = 100f; v.foodlimitM = 0.5f; v.foodDrain = 0.1f; v.foodGain = 10f;
            v.scanDistance = 150f; v.scanLayer = v.LM = 1; // the ground and what lies on it (layer 0)
            v.groundedsens = PrefabChild(g, "Feet").AddComponent<sens>();
            v.groundedsens.transform.localPosition = new Vector3(0f, -0.5f, 0f);
            v.groundedsens.layers = 1;
            v.groundedsens.ignoreRoot = g.transform;
            g.AddComponent<visszarako>();
        }

        // The bird a tempRandomFlyerSpawnScript sets in the sky: it flies to a new point 5 to 20 m off every 2 to 6 s,
        // at 3 to 8 m/s, never more than 40 m from where it came, and cries every 5 to 20 s.
        static GameObject Bird()
        {
            var g = Engine.NewPrefab("RandomFlyer");
            var rb = g.AddComponent<Rigidbody>();
            rb.mass = 0.5f; rb.useGravity = false;
            g.AddComponent<SphereCollider>().radius = 0.2f;
            var f = g.AddComponent<randomFlyer>();
            f.minTime = 2f; f.maxTime = 6f; f.maxRangeFromStart = 40f; f.minRange = 5f; f.maxRange = 20f;
            f.minSpeed = 3f; f.maxSpeed = 8f; f.velocityLerp = 2f; f.rotLerp = 3f;
            f.soundMinVolume = 0.3f; f.soundMaxVolume = 0.8f; f.soundMinTime = 5f; f.soundMaxTime = 20f;
            f.soundMinPitch = 0.9f; f.soundMaxPitch = 1.1f; f.soundClips = new[] { AudioClip.Create("Bird", 100, 1, 100, false) };
            g.AddComponent<visszarako>();
            return g;
        }

        // A spawner that sets one bird 10 to 30 m around it, 5 to 15 m up, a moment after it starts.
        static void Birds(GameObject parent)
        {
            var b = PrefabChild(parent, "Birds").AddComponent<tempRandomFlyerSpawnScript>();
            b.offsetty = 5f; b.rangeVertical = 10f; b.rangeHorizontalMin = 10f; b.rangeHorizontalMax = 30f;
        }

        // Up to 5 tumbleweeds, one every 5 to 20 s (now and then 30 to 90 s), 40 to 120 m from the player (60 to 150 m when
        // in front of him, within 60°), on the ground (layer 0) where fewer than 3 of 8 rays 3 m long hit a wall; the wind
        // pushes one with 2 to 6 N for 1 to 4 s, every 3 to 10 s.
        static thumbleweedMain Tumbleweeds(GameObject map, GameObject prefab)
        {
            var t = PrefabChild(map, "Tumbleweeds").AddComponent<thumbleweedMain>();
            t.prefab = prefab;
            t.rayCount = 8; t.rayLength = 3f; t.rayCountToStay = 3;
            t.spawnRayLm = t.rayLm = 1;
            t.minWindForce = 2f; t.maxWindForce = 6f; t.minWindTime = 3f; t.maxWindTime = 10f;
            t.minWindLiveTime = 1f; t.maxWindLiveTime = 4f;
            t.minShortSpawnTime = 5f; t.maxShortSpawnTime = 20f; t.minLongSpawnTime = 30f; t.maxLongSpawnTime = 90f;
            t.thumbleweedLimit = 5;
            t.spawnMinDist = 40f; t.spawnMaxDist = 120f; t.fov = 60f; t.spawnMinDistinFov = 60f; t.spawnMaxDistinFov = 150f;
            return t;
        }

        // A tumbleweed: a light ball the wind rolls (its drag stands in for the ground's friction), saved as itemdatabase.i.thumbleweed.
        static GameObject Tumbleweed()
        {
            var g = Engine.NewPrefab("gthumbleweed");
            var rb = g.AddComponent<Rigidbody>();
            rb.mass = 1f; rb.drag = 1f;
            g.AddComponent<SphereCollider>().radius = 0.5f;
            var ts = g.AddComponent<thumbleweedScript>();
            ts.rb = rb;
            var save = g.AddComponent<tosaveitemscript>();
            save.id = (int)itemdatabase.i.thumbleweed;
            save.thumbleweed = ts;
            g.AddComponent<visszarako>();
            return g;
        }
    }
}
