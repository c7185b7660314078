// Stand-in for Unity's scene file, the loose items' part: itemdatabase's item prefabs built from the project's classes
// with the components their code looks up (food, drink, fuel, guns and their ammo, cigarettes, a hook), the player's
// hands and mouth, and the start house's loot spawners (newRandomStuffSpawnScript, as a POI prefab holds them, with one
// or several weighted entries) that poiScript.ItemSpawn runs, so the game's own spawn places them near the start.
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
            Beer(); BBGun(); Geppityu(); Cigarettes(); Attachable();
            Tools();
            WorldItems(house);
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
            // drinking (LMB with a bottle or can in hand, at no cap) pours into the bladder through the mouth's cap, its
            // water into the body: a third of a litre a second
            fps.drink.Tank = fps.bladder;
            fps.drink.radius = 1f; fps.drink.valve = 1f; fps.drinkModifier = 4f;
            fps.bladder.F = Fluids(2f);
        }

        // A loose item: a Rigidbody, a box collider, the save record with its itemdatabase id, the pickup handle (none
        // on what is too big to carry).
        static GameObject Item(string name, Vector3 size, float mass, bool carried = true)
        {
            var g = Engine.NewPrefab(name);
            var rb = g.AddComponent<Rigidbody>();
            rb.mass = mass;
            g.AddComponent<BoxCollider>().size = size;
            var t = g.AddComponent<tosaveitemscript>();
            t.id = (int)System.Enum.Parse(typeof(itemdatabase.i), name);
            t.RB = rb;
            if (carried)
            {
                var p = g.AddComponent<pickupable>();
                p.RB = rb;
                p.disableThisWhenStored = g;
            }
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
            var w = Gun(g, mainscript.ammoType.magnum, 6f, new Vector3(0f, 0.05f, 0.2f));
            w.FRSEqual = true; w.FRREqual = true; // shoots and loads with the cylinder closed (FRValue 0)
            var r = w.revolver = g.AddComponent<revolverScript>();
            r.w = w;
            r.Cylinder = PrefabChild(g, "Cylinder").transform;
            r.Axis = Vector3.forward; r.angle = 60f; r.duration = 0.1f;
            r.Bullets = new GameObject[6];
            r.bullets = new bool[6]; // serialized with the chambers, so a weapon message before Start finds six (Start refills it)
            for (int i = 0; i < 6; i++)
            {
                r.Bullets[i] = PrefabChild(r.Cylinder.gameObject, "Chamber" + i);
                r.Bullets[i].transform.localPosition = Quaternion.Euler(0f, 0f, -60f * i) * new Vector3(0f, 0.015f, 0f);
            }
            r.ShootBulletPos = PrefabChild(g, "ShootBulletPos").transform;
            r.ShootBulletPos.localPosition = new Vector3(0f, 0.015f, 0f);
            FillTree(g);
        }

        // A gun's common parts: its magazine or chambers (ammoscript, empty, of max rounds), the muzzle the shot's ray
        // starts from, the shot layers (all but the player's), the shot's sounds, flash and recoil, a hole in what it hits.
        static weaponscript Gun(GameObject g, mainscript.ammoType type, float max, Vector3 muzzle)
        {
            var w = g.AddComponent<weaponscript>();
            var ammo = g.AddComponent<ammoscript>();
            ammo.tipus = type; ammo.max = max; ammo.w = w;
            w.ammo = ammo;
            w.P = g.GetComponent<pickupable>();
            w.S = PrefabChild(g, "Muzzle").transform;
            w.S.localPosition = muzzle;
            w.LM = NotPlayer;
            w.minShootTime = 0.3f; w.audioM = 1f; w.hithole = true;
            w.Triggers = new weaponscript.OnTriggerPull[0];
            w.Barrels = new System.Collections.Generic.List<weaponscript.Barrel>();
            w.MovingParts = new System.Collections.Generic.List<weaponscript.MovingPart>();
            w.flashTime = 0.05f; w.defIntensity = 1f; w.flashCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            w.recoilDuration = 0.2f; w.recoilCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f); w.recoilRot = new Vector3(-10f, 0f, 0f);
            foreach (var f in new[] { "OneShotClip", "FalseShotClip", "ShotHitSand", "ShotHitConcrete", "ShotHitFlesh", "ShotHitGlass" })
                typeof(weaponscript).GetField(f).SetValue(w, new[] { new AudioClip() });
            var t = g.GetComponent<tosaveitemscript>();
            t.weapon = w; t.ammo = ammo; ammo.tosave = t;
            return w;
        }

        // An air rifle (itemdatabase.i.bbgun), spawned with 5-15 BBs in it: held, R with the mouse moved up breaks its
        // barrel open (weaponscript.Csoletores), which cocks the spring for one shot (bbgunscript.Felhuzva) and lets BBs in
        // from a box (R at the box); moved down, it closes and fires with the mouse button; in the right hand (Tab) the
        // shot goes where the eyes look.
        static void BBGun()
        {
            var g = Item("bbgun", new Vector3(0.05f, 0.15f, 0.9f), 2.5f);
            var w = Gun(g, mainscript.ammoType.bbgun, 20f, new Vector3(0f, 0.05f, 0.45f));
            w.ammo.ammoRmin = 5f; w.ammo.ammoRmax = 15f;
            w.letorhetocso = true; w.useY = true; w.FRSpeed = 0.05f; w.Rtext = ls.w.open;
            w.FRCanShoot = 0f; w.FRSEqual = true; w.FRCanReload = 1f; w.FRREqual = true;
            w.Barrels.Add(new weaponscript.Barrel { TRotBarrel = PrefabChild(g, "Barrel").transform, FBarrelMaxAngle = 45f, x = true });
            var bb = w.bbgun = g.AddComponent<bbgunscript>();
            bb.w = w; bb.powerGain = 1; bb.maxPower = 1; bb.ammoGain = 1; bb.bullet = new GameObject[0];
            g.GetComponent<pickupable>().canHoldRightHand = true;
            FillTree(g);
            var box = Item("bbgunammo", new Vector3(0.06f, 0.04f, 0.03f), 0.1f); // a box of 50-100 BBs
            var a = box.AddComponent<ammoscript>();
            a.tipus = mainscript.ammoType.bbgun; a.max = 100f; a.ammoRmin = 50f; a.ammoRmax = 100f;
            box.GetComponent<tosaveitemscript>().ammo = a; a.tosave = box.GetComponent<tosaveitemscript>();
            FillTree(box);
        }

        // A machine pistol (itemdatabase.i.geppityu), its magazine in, and a loose magazine (geppityuammo, 30 rounds,
        // spawned with 10-30): R at a magazine swaps it into the gun (geppityuscript.Reload); it fires while the button is held.
        static void Geppityu()
        {
            var mag = Item("geppityuammo", new Vector3(0.03f, 0.15f, 0.05f), 0.3f);
            var a = mag.AddComponent<ammoscript>();
            a.tipus = mainscript.ammoType.geppityu; a.max = 30f; a.ammoRmin = 10f; a.ammoRmax = 30f; a.isMag = true;
            mag.GetComponent<tosaveitemscript>().ammo = a; a.tosave = mag.GetComponent<tosaveitemscript>();
            FillTree(mag);
            var g = Item("geppityu", new Vector3(0.05f, 0.2f, 0.35f), 2f);
            var w = Gun(g, mainscript.ammoType.geppityu, 30f, new Vector3(0f, 0.05f, 0.2f));
            w.FRSEqual = w.FRREqual = true; w.automatic = true; w.minShootTime = 0.08f; w.hasMag = true; // spawned with its magazine in
            var gp = w.geppityu = g.AddComponent<geppityuscript>();
            gp.w = w; gp.magPrefab = mag;
            gp.mag = PrefabChild(g, "Mag");
            gp.magPos = gp.mag.transform;
            gp.magPos.localPosition = new Vector3(0f, -0.1f, 0.05f);
            g.GetComponent<pickupable>().canHoldRightHand = true;
            FillTree(g);
        }

        // A bottle of beer (itemdatabase.i.beer) with a half-litre tank of what it holds (randomTypeSelector: beer, a
        // twentieth of it alcohol, three times in four; else water): drunk with the mouse button held (fpscontroller.DrinkFill).
        static void Beer()
        {
            var g = Item("beer", new Vector3(0.07f, 0.25f, 0.07f), 0.6f);
            var tank = g.AddComponent<tankscript>();
            tank.F = Fluids(0.5f);
            tank.randomFluids = new[] { new tankscript.randomfluidclass { type = mainscript.fluidenum.water, chance = 1f } };
            tank.minFluid = tank.maxFluid = 0.5f;
            var rt = g.AddComponent<randomTypeSelector>();
            rt.forceStart = true;
            randomTypeSelector.tipus Holds(float chance, params (mainscript.fluidenum, float)[] f) => new randomTypeSelector.tipus
                { chance = chance, tank = tank, fluid = Fluids(0.5f, f), objects = new GameObject[0], Move = new Transform[0], Target = new Transform[0] };
            rt.tipusok = new[] { Holds(3f, (mainscript.fluidenum.water, 0.475f), (mainscript.fluidenum.alcohol, 0.025f)), Holds(1f, (mainscript.fluidenum.water, 0.5f)) };
            rt.childs = new randomTypeSelector[0];
            var t = g.GetComponent<tosaveitemscript>();
            t.tanks = new[] { tank };
            t.randoms = new[] { rt };
            FillTree(g);
        }

        // A cigarette (itemdatabase.i.szalcigi), worn in the mouth (Tab) and smoked with the smoke key (CapsLock): it
        // burns down in 50 s, its ember glowing as it is drawn on (emberScript); and a pack of them (cigi, 5-20 in it):
        // E with the pack in hand takes one out, into the mouth when it is free (cigiscript).
        static void Cigarettes()
        {
            var c = Item("szalcigi", new Vector3(0.01f, 0.01f, 0.08f), 0.01f);
            var wear = c.AddComponent<wearable>();
            wear.tipus = wearableType.Mouth;
            wear.c = new Collider[] { c.GetComponent<BoxCollider>() };
            wear.Renderers = new Renderer[0];
            var e = c.AddComponent<ediblescript>();
            e.tosave = c.GetComponent<tosaveitemscript>();
            e.tosave.wear = c.GetComponent<pickupable>().wear = wear; // read as soon as the pack hands one out, before its own start
            e.tosave.food = e;
            // its values are handed on every frame it is drawn on: 50 s at 50 frames a second, a few health points a cigarette
            e.isSmoke = e.continous = true; e.eatSpeed = 0.02f; e.hpValue = -0.002f; e.text = ls.w.smoke;
            Transform At(string n, float z, float len) { var t = PrefabChild(c, n).transform; t.localPosition = new Vector3(0f, 0f, z); t.localScale = new Vector3(1f, 1f, len); return t; }
            e.parts = new[] { At("Paper", 0f, 1f).gameObject };
            e.start = new[] { At("Unlit", 0f, 1f) };
            e.end = new[] { At("Butt", -0.03f, 0.25f) };
            var em = e.ember = Add<emberScript>(c, "Ember");
            em.transform.localPosition = new Vector3(0f, 0f, 0.04f);
            em.r = em.gameObject.AddComponent<MeshRenderer>();
            em.material = new Material();
            em.feny = em.gameObject.AddComponent<Light>();
            em.ps = em.gameObject.AddComponent<ParticleSystem>();
            em.startLightIntensity = 0f; em.minLightIntensity = 0.1f; em.maxLightIntensity = 0.5f; em.endLightIntensity = 0f;
            em.startC = Color.black; em.minC = new Color(0.5f, 0.1f, 0f); em.maxC = new Color(2f, 0.5f, 0f); em.endC = Color.black;
            em.minParticle = 1f; em.maxParticle = 10f; em.speedUp = 2f; em.speedDown = 0.5f;
            FillTree(c);
            var pack = Item("cigi", new Vector3(0.06f, 0.09f, 0.02f), 0.05f);
            pack.AddComponent<cigiscript>().prefab = c;
            var a = pack.AddComponent<ammoscript>();
            a.tipus = mainscript.ammoType.cigi; a.max = 20f; a.ammoRmin = 5f; a.ammoRmax = 20f;
            pack.GetComponent<tosaveitemscript>().ammo = a; a.tosave = pack.GetComponent<tosaveitemscript>();
            FillTree(pack);
        }

        // A hook (itemdatabase.i.attachable01): held at a hook plate (attachTargetscript of the same kind), G or F lets it
        // go fixed there; G held at anything else glues it where the eyes meet it (fpscontroller.RayStuff).
        static void Attachable()
        {
            var g = Item("attachable01", new Vector3(0.1f, 0.12f, 0.06f), 0.2f);
            var a = g.AddComponent<attachablescript>();
            a.tipus = new[] { "hook" };
            a.C = new System.Collections.Generic.List<Collider> { g.GetComponent<BoxCollider>() };
            a.offsetback = 0.015f;
            a.removeTargetPos = new Vector3(0f, 0f, -0.05f);
            g.GetComponent<tosaveitemscript>().attachable = a;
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
            for (int i = 0; i < 6; i++) m.ShootDecals[i] = bulletHoles[i] = bulletHoles[i] != null ? bulletHoles[i] : Engine.NewPrefab("BulletHole" + i); // made again after an engine reset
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
            ToolNumbers(m);
        }

        static readonly GameObject[] bulletHoles = new GameObject[6];
        static GameObject tankHole;

        // One of the house's spawners: it hands out this item at one place (local to the house), always.
        static void Loot(GameObject house, string item, Vector3 at) => Loot(house, item, at, 0f, 1f, (item, 1));

        // A spawner with several entries: by its chance it hands out one of them, picked by their weights
        // (newRandomStuffSpawnScript.SelectSpawn), at one place turned by yaw degrees.
        static newRandomStuffSpawnScript Loot(GameObject house, string name, Vector3 at, float yaw, float chance, params (string item, int weight)[] items)
        {
            var sp = PrefabChild(house, "Spawn_" + name).AddComponent<newRandomStuffSpawnScript>();
            var place = PrefabChild(sp.gameObject, "Place").transform;
            place.localPosition = at;
            place.localRotation = Quaternion.Euler(0f, yaw, 0f);
            sp.chanceToSpawn = chance;
            sp.items = System.Array.ConvertAll(items, e => new newRandomStuffSpawnScript.item
                { isitem = true, prefab = e.item, chance = e.weight, places = new[] { new newRandomStuffSpawnScript.place { T = place } } });
            return sp;
        }

        // A place on the house's ground around the player's start: yaw degrees clockwise from ahead, r metres out.
        static Vector3 Around(float yaw, float r, float y = 0.1f) => Quaternion.Euler(0f, yaw, 0f) * new Vector3(0f, y, r);
    }
}
