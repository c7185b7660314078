// Stand-in for Unity's scene file, the workshop's part: what taking a car's wheel off and putting it back reaches
// (fpscontroller: F at a mounted part dismounts it into the hand, F let go at an empty slot mounts the held part), the
// wheels' paint, a can of spray paint in the start house that paints them, and the burst of that can when shot.
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Workshop()
        {
            var house = dbPrefabs[typeof(itemdatabase).GetField("bkezdohaz")];
            foreach (var car in house.GetComponent<poiScript>().fixedSpawn.GetComponent<fixedSpawnScript>().startCars) Wheels(car);
            foreach (var g in dbPrefabs.Values) if (g.GetComponent<carscript>() != null) Wheels(g);
            SprayCan();
            Loot(house, "spraypaint01", new Vector3(-1.2f, 0.1f, -1.2f)); // behind to the left
        }

        // mainscript's part that painting and repairing reach: the condition materials by kind (none: each part keeps its own).
        static void WorkshopNumbers(mainscript m)
        {
            m.conditionmaterials ??= new System.Collections.Generic.List<mainscript.conditionmaterial>();
            m.repairValueDecrease = 0.5f;
            // the explosion an explosive leaves (mainscript.GetExplosionType): its push, 1 m across at a full can's paint
            if (explosion == null)
            {
                explosion = Engine.NewPrefab("ExplosionRed");
                var e = explosion.AddComponent<explosionscript>();
                e.explosionForce = 2f; e.multiplier = 1f;
                e.Source = explosion.AddComponent<AudioSource>();
                e.particle = Add<ParticleSystem>(explosion, "Fire");
            }
            m.ExplosionRed = explosion;
        }

        static GameObject explosion;

        // A can of spray paint (itemdatabase.i.spraypaint01), red, full: held down, the left mouse button sprays what the
        // eyes look at within 3 m (held in the right hand; else where its nozzle points), and the paint's colour creeps
        // onto a part that takes paint.
        static void SprayCan()
        {
            var g = Item("spraypaint01", new Vector3(0.07f, 0.2f, 0.07f), 0.4f);
            var s = g.AddComponent<sprayscript>();
            s.P = g.GetComponent<pickupable>(); s.RB = g.GetComponent<Rigidbody>();
            s.ammo = g.AddComponent<ammoscript>();
            s.ammo.tipus = mainscript.ammoType.paint; s.ammo.max = 100f; s.ammo.floatOrInt = true;
            typeof(ammoscript).GetField("fammo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(s.ammo, 100f);
            s.P.canHoldRightHand = true; // Tab: into the right hand, where it sprays where the eyes look
            s.hole = PrefabChild(g, "Hole").transform;
            s.hole.localPosition = new Vector3(0f, 0.1f, 0.03f);
            s.particle = Add<ParticleSystem>(g, "Mist");
            s.Saudio = g.AddComponent<AudioSource>();
            s.R = g.AddComponent<MeshRenderer>();
            s.R.sharedMaterial = new Material(); // the can, in the paint's colour
            s.color = g.AddComponent<colorscript>();
            s.color.set = true; s.color.color = Color.red;
            s.colorTypes = new string[0]; s.colors = new Color[0];
            s.lm = NotPlayer; s.distance = 3f; s.colorLerp = 2f; s.paintLoss = 1f; s.valveSpeed = 5f; s.rate = 100f; s.maxVolume = 1f;
            s.text = ls.w.paint;
            var t = g.GetComponent<tosaveitemscript>();
            t.ammo = s.ammo; s.ammo.tosave = t; t.colors = new[] { s.color };
            // a shot bursts it, in its paint's colour, the harder the fuller
            var x = g.AddComponent<explosivescript>();
            x.ccolor = s.color; x.ammo = s.ammo; x.minAmmo = 1f; x.forceNeeded = 0f; x.explodeForce = 0.01f;
            FillTree(g);
        }

        // A part's wear and paint (partconditionscript): new, taking paint only, its own material on its own renderer.
        static void Condition(GameObject g)
        {
            var c = g.AddComponent<partconditionscript>();
            c.RepairProperty = itemdatabase.repairProperty.paintOnly;
            c.tipus = "rim"; c.color = Color.gray;
            c.renderers = new System.Collections.Generic.List<Renderer> { g.AddComponent<MeshRenderer>() };
            c.colors = new System.Collections.Generic.List<Color>();
            c.childs = new System.Collections.Generic.List<partconditionscript>();
            c.randomTipusok = new partconditionscript.tipusclass[0]; c.randomChildsSet = new partconditionscript[0];
            c.MatList = new System.Collections.Generic.List<Material>(); c.MesList = new System.Collections.Generic.List<Mesh>();
            c.GoList = new System.Collections.Generic.List<GameObject>();
            c.defNew = c.defUsed = c.defMiddle = c.defOld = c.defRusty = new Material();
        }

        // Each wheel slot: a trigger the look ray finds when it is empty; each wheel: the body it gets back when it comes
        // off (partslotscript.Craft keeps its numbers), a box the look ray and the ground find, and its paint. Both boxes
        // hold the wheel collider's sphere, which the look ray would find first (the wheel's box outside the slot's).
        static void Wheels(GameObject car)
        {
            foreach (var wg in car.GetComponentsInChildren<wheelgraphicsscript>(true))
            {
                var box = wg.slot.gameObject.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(0.72f, 0.72f, 0.72f);
                wg.slot.maintipus = wg.slot.tipus = new[] { "wheel" };
                var wheel = wg.slot.GetComponentInChildren<wheelscript>(true);
                var part = wheel.GetComponent<partscript>();
                part.maintipus = part.tipus = new[] { "wheel" };
                wheel.gameObject.AddComponent<Rigidbody>().mass = 20f;
                wheel.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.76f, 0.76f, 0.76f);
                Condition(wheel.gameObject);
                part.condition = wheel.GetComponent<partconditionscript>();
            }
        }
    }
}
