// Stand-in for Unity's scene file, the loose items' part: a few of itemdatabase's item prefabs built from the project's
// classes with the components their code looks up, and the start house's loot spawners (newRandomStuffSpawnScript, as a
// POI prefab holds them) that poiScript.ItemSpawn runs, so the game's own spawn places them near the start.
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Items()
        {
            Hands(playerPrefab.GetComponent<fpscontroller>());
            var house = dbPrefabs[typeof(itemdatabase).GetField("bkezdohaz")];
            Bread(); JerryCan(); Revolver(); RevolverAmmo();
            // before the player (the house's origin, facing +z): the bread ahead, the revolver to the right, its
            // rounds to the left, the jerrycan behind
            Loot(house, "zsemle", new Vector3(0f, 0.1f, 1.2f));
            Loot(house, "magnum", new Vector3(1.2f, 0.1f, 0f));
            Loot(house, "revolverammo", new Vector3(-1.2f, 0.1f, 0f));
            Loot(house, "gascan", new Vector3(0f, 0.2f, -1.2f));
            foreach (var car in house.GetComponent<poiScript>().fixedSpawn.GetComponent<fixedSpawnScript>().startCars) FuelCap(car);
            foreach (var g in dbPrefabs.Values) if (g.GetComponent<carscript>() != null) FuelCap(g);
        }

        // The player's hold on a picked-up item: the hold point 1 m before the eyes, which the item is pulled to
        // (fpscontroller.PickedUpForceAdd) and moves and turns with the head; the right hand below it; the pull, the
        // weights (full speed up to 1 kg, none from 60 kg), the throw (F held: full in a second) and the drop distance.
        static void Hands(fpscontroller fps)
        {
            Transform At(Transform t, Vector3 p) { t.SetParent(fps.Th, false); t.localPosition = p; t.localRotation = Quaternion.identity; return t; }
            At(fps.TpickedUpPos, new Vector3(0f, 0f, 1f));
            At(fps.TpickedUpParent, new Vector3(0f, 0f, 1f));
            At(fps.TpickedUpParent2, new Vector3(0f, 0f, 1f));
            At(fps.RH, new Vector3(0.25f, -0.3f, 0.4f));
            fps.pickupForceM = 10f; fps.maxPickupForce = 10f; fps.maxPickupDist = 0.5f; fps.dropDist = 2f;
            fps.minWeight = 1f; fps.maxWeight = 60f;
            fps.throwForceGain = 1f; fps.minThrowForce = 0.2f; fps.maxThrowForce = 1f; fps.throwForceM = 2f;
            fps.objMoveSens = fps.objRotSens = 1f;
            // drinking (LMB with a bottle or can in hand, at no cap) pours into the bladder through the mouth's cap
            fps.drink.Tank = fps.bladder;
            fps.bladder.F = Fluids(2f);
        }

        // A loose item: a Rigidbody, a box collider, the save record with its itemdatabase id, the pickup handle.
        static GameObject Item(string name, Vector3 size, float mass)
        {
            var g = Engine.NewPrefab(name);
            var rb = g.AddComponent<Rigidbody>();
            rb.mass = mass;
            g.AddComponent<BoxCollider>().size = size;
            var t = g.AddComponent<tosaveitemscript>();
            t.id = (int)System.Enum.Parse(typeof(itemdatabase.i), name);
            t.RB = rb;
            var p = g.AddComponent<pickupable>();
            p.RB = rb;
            p.disableThisWhenStored = g;
            dbPrefabs[typeof(itemdatabase).GetField("g" + name)] = g;
            return g;
        }

        // A bread roll (itemdatabase.i.zsemle): four bites, gone after the last.
        static GameObject Bread()
        {
            var g = Item("zsemle", new Vector3(0.12f, 0.08f, 0.12f), 0.1f);
            var e = g.AddComponent<ediblescript>();
            e.tosave = g.GetComponent<tosaveitemscript>();
            e.tosave.food = e;
            e.parts = new GameObject[4];
            for (int i = 0; i < 4; i++) e.parts[i] = PrefabChild(g, "Bite" + i);
            e.text = ls.w.eat;
            e.destroyOnEnd = true;
            e.foodValue = 20f; e.shitValue = 10f; e.waterValue = -2f;
            FillTree(g);
            return g;
        }

        // A jerrycan (itemdatabase.i.gascan): a 20-litre tank, spawned with 10-20 litres of petrol, and its cap (closed).
        static void JerryCan()
        {
            var g = Item("gascan", new Vector3(0.2f, 0.35f, 0.35f), 2f);
            var tank = g.AddComponent<tankscript>();
            tank.F = Fluids(20f);
            tank.randomFluids = new[] { new tankscript.randomfluidclass { type = mainscript.fluidenum.gas, chance = 1f } };
            tank.minFluid = 10f; tank.maxFluid = 20f;
            var cap = Add<tankcapscript>(g, "Cap");
            cap.transform.localPosition = new Vector3(0f, 0.2f, 0.12f);
            cap.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f); // its forward up: it pours when tipped over
            cap.Tank = tank; cap.radius = 2f; cap.defPourAngle = 90f; cap.maxSpeed = 2f; cap.maxRate = 50f;
            var t = g.GetComponent<tosaveitemscript>();
            t.tanks = new[] { tank };
            t.tankcapscripts = new[] { cap };
            FillTree(g);
        }

        // The car's filler cap on its fuel tank (a part in the tank slot), at the back, open: a jerrycan held at it pours in
        // (fpscontroller.DrinkFill); the particles a can pours that reach it fill the tank too (tankcapparticledetectionscript).
        static void FuelCap(GameObject car)
        {
            var tank = car.GetComponent<carscript>().tankslot.part.gameObject;
            var cap = Add<tankcapscript>(tank, "FuelCap");
            cap.transform.localPosition = new Vector3(0f, 0.3f, -0.4f);
            cap.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            var box = cap.gameObject.AddComponent<BoxCollider>();
            cap.col = box;
            box.isTrigger = true;
            box.size = new Vector3(0.3f, 0.3f, 0.3f);
            cap.Tank = tank.GetComponent<tankscript>();
            cap.valve = 1f; cap.radius = 2f; cap.defPourAngle = 90f; cap.noPour = true; cap.hasName = true; cap.nameText = ls.w.gas;
            Fill(cap, cap.gameObject);
            cap.ps.gameObject.AddComponent<tankcapparticledetectionscript>().T = cap;
        }

        // A .357 revolver (itemdatabase.i.magnum): six chambers, empty, that turn one on at each pull of the trigger;
        // loaded a round at a time (R, looking at a box of rounds) while closed; the shot's ray from the muzzle.
        static void Revolver()
        {
            var g = Item("magnum", new Vector3(0.05f, 0.15f, 0.3f), 1.2f);
            var w = g.AddComponent<weaponscript>();
            var ammo = g.AddComponent<ammoscript>();
            ammo.tipus = mainscript.ammoType.magnum; ammo.max = 6f; ammo.w = w;
            w.ammo = ammo;
            w.P = g.GetComponent<pickupable>();
            w.S = PrefabChild(g, "Muzzle").transform;
            w.S.localPosition = new Vector3(0f, 0.05f, 0.2f);
            w.LM = NotPlayer;
            w.FRSEqual = true; w.FRREqual = true; // shoots and loads with the cylinder closed (FRValue 0)
            w.minShootTime = 0.3f; w.audioM = 1f; w.hithole = true;
            w.Triggers = new weaponscript.OnTriggerPull[0];
            w.Barrels = new System.Collections.Generic.List<weaponscript.Barrel>();
            w.MovingParts = new System.Collections.Generic.List<weaponscript.MovingPart>();
            w.flashTime = 0.05f; w.defIntensity = 1f; w.flashCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            w.recoilDuration = 0.2f; w.recoilCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f); w.recoilRot = new Vector3(-10f, 0f, 0f);
            foreach (var f in new[] { "OneShotClip", "FalseShotClip", "ShotHitSand", "ShotHitConcrete", "ShotHitFlesh", "ShotHitGlass" })
                typeof(weaponscript).GetField(f).SetValue(w, new[] { new AudioClip() });
            var r = w.revolver = g.AddComponent<revolverScript>();
            r.w = w;
            r.Cylinder = PrefabChild(g, "Cylinder").transform;
            r.Axis = Vector3.forward; r.angle = 60f; r.duration = 0.1f;
            r.Bullets = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                r.Bullets[i] = PrefabChild(r.Cylinder.gameObject, "Chamber" + i);
                r.Bullets[i].transform.localPosition = Quaternion.Euler(0f, 0f, -60f * i) * new Vector3(0f, 0.015f, 0f);
            }
            r.ShootBulletPos = PrefabChild(g, "ShootBulletPos").transform;
            r.ShootBulletPos.localPosition = new Vector3(0f, 0.015f, 0f);
            var t = g.GetComponent<tosaveitemscript>();
            t.weapon = w; t.ammo = ammo;
            FillTree(g);
        }

        // A box of .357 rounds (itemdatabase.i.revolverammo): twelve in it.
        static void RevolverAmmo()
        {
            var g = Item("revolverammo", new Vector3(0.08f, 0.05f, 0.1f), 0.3f);
            var a = g.AddComponent<ammoscript>();
            a.tipus = mainscript.ammoType.magnum; a.max = 50f; a.ammoRmin = a.ammoRmax = 12f;
            g.GetComponent<tosaveitemscript>().ammo = a;
            a.tosave = g.GetComponent<tosaveitemscript>();
            FillTree(g);
        }

        // mainscript's parts that eating, pouring and shooting reach: the eating sounds, the particles by kind, the caps a can
        // pours into, the bullet holes by surface (mainscript.GetDecal: 0-5), the pour speed, the fluids' names.
        static void ItemNumbers(mainscript m)
        {
            m.soundEat = m.soundEatCrunchy = new[] { new AudioClip() };
            m.eatVolume = m.eatCrunchyVolume = 1f;
            ParticleSystem[] Ps(string name, int n) { var a = new ParticleSystem[n]; for (int i = 0; i < n; i++) a[i] = Add<ParticleSystem>(m.gameObject, name + i); return a; }
            m.Particles = Ps("Particle", System.Enum.GetNames(typeof(mainscript.particle)).Length);
            m.FoodParticles = Ps("FoodParticle", System.Enum.GetNames(typeof(mainscript.foodParticleType)).Length);
            m.ShootDecals = new GameObject[6];
            for (int i = 0; i < 6; i++) m.ShootDecals[i] = bulletHoles[i] ??= Engine.NewPrefab("BulletHole" + i);
            m.tankLayer = NotPlayer; m.defTankRadius = 0.3f; // the caps near the look point that a held can pours into
            m.pourSpeed = 1f; m.minPourSpeedSound = 0f; m.maxPourSpeedSound = 1f; m.jouleToHp = 0.1f;
            m.fluids = System.Array.ConvertAll(System.Enum.GetNames(typeof(mainscript.fluidenum)), n => new mainscript.fluidtype
                { name = n, lname = System.Enum.TryParse(n, out ls.w w) ? w : ls.w.empty, color = Color.white, burnColor = Color.white });
            if (tankHole == null) // the hole a shot leaves in a tank, which pours from it (weaponscript.Shot)
            {
                tankHole = Engine.NewPrefab("TankCapHole");
                var c = tankHole.AddComponent<tankcapscript>();
                Fill(c, tankHole);
            }
            m.tankcaphole = tankHole;
        }

        static readonly GameObject[] bulletHoles = new GameObject[6];
        static GameObject tankHole;

        // One of the house's spawners: it hands out this item at one place (local to the house), always.
        static void Loot(GameObject house, string item, Vector3 at)
        {
            var sp = PrefabChild(house, "Spawn_" + item).AddComponent<newRandomStuffSpawnScript>();
            var place = PrefabChild(sp.gameObject, "Place").transform;
            place.localPosition = at;
            sp.chanceToSpawn = 1f;
            sp.items = new[] { new newRandomStuffSpawnScript.item { isitem = true, prefab = item, places = new[] { new newRandomStuffSpawnScript.place { T = place } } } };
        }
    }
}
