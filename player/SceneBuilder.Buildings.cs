// Stand-in for Unity's scene file, the roadside buildings (itemdatabase.pois but the error one and the start house) that
// poiGenScript sets along the roads: each a poiScript with its loot and creature spawners (newRandomStuffSpawnScript,
// which poiScript.ItemSpawn runs), the ground it levels, its floor, interior, lamp, reflection probes, grass, ambience
// and birds; and the map's maze (mazescript, F4 builds a new one) and airplane spawner. The start house's homesick home
// (homesickscript) that the map's start runs in homesick mode.
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Buildings(GameObject map)
        {
            foreach (var f in typeof(itemdatabase).GetFields())
                if (f.FieldType == typeof(GameObject) && f.Name[0] == 'b' && f.Name != "berror" && f.Name != "bkezdohaz") Building(dbPrefabs[f]);
            BoxOfFood();
            var home = dbPrefabs[typeof(itemdatabase).GetField(nameof(itemdatabase.bkezdohaz))];
            Homesick(map, home);
            Birds(home);
            Maze(map);
            var planes = PrefabChild(map, "AirPlanes").AddComponent<AirPlaneSpawnScript>(); // its own times, height and speed
            planes.planePrefab = Engine.NewPrefab("AirPlane");
            planes.planePrefab.AddComponent<AudioSource>();
        }

        // A building (its origin on the ground, facing the road): 12 m square.
        static void Building(GameObject b)
        {
            var poi = b.AddComponent<poiScript>();
            // the ground poiGenScript levels under it (the marker's scale), 16 m square
            var ground = PrefabChild(b, "Ground");
            ground.transform.localScale = new Vector3(16f, 1f, 16f);
            ground.AddComponent<terrainHeightAlignToBuildingScript>();
            var floor = PrefabChild(b, "Floor");
            floor.AddComponent<BoxCollider>().size = new Vector3(12f, 0.2f, 12f);
            floor.AddComponent<otherStepSoundScript>().tip = mainscript.walkSoundType.wood;
            var inside = PrefabChild(b, "Interior").AddComponent<BoxCollider>();
            inside.isTrigger = true; inside.size = new Vector3(12f, 3f, 12f); inside.center = new Vector3(0f, 1.6f, 0f);
            inside.gameObject.AddComponent<interiorscript>().col = inside;

            // loot: one of bread (3), petrol (2), a revolver (1), its rounds (2), a box of food (1) at one of two places;
            // outside, half the time, an NPC (humanmonster, 1) or a rabbit (2)
            Spawner(b, "Loot", 1f, new[] { new Vector3(3f, 0.3f, 3f), new Vector3(-3f, 0.3f, -2f) },
                ("zsemle", true, 3), ("gascan", true, 2), ("magnum", true, 1), ("revolverammo", true, 2), ("box01", true, 1));
            Spawner(b, "Creature", 0.5f, new[] { new Vector3(0f, 0f, 10f) }, ("humanmonster", false, 1), ("nyul", true, 2));
            Birds(b);

            // a flickering lamp: three noises, 0.5 to 1.2 each, summed
            var lamp = PrefabChild(b, "Lamp");
            lamp.transform.localPosition = new Vector3(0f, 2.8f, 0f);
            var ld = lamp.AddComponent<lightdither>();
            ld.light = lamp.AddComponent<Light>();
            for (int i = 0; i < 3; i++) ld.dithers.Add(new lightdither.dither { speed = 1f + i, speed2 = 1f, minThershold = 0.3f, maxThershold = 0.7f, minValue = 0.15f, maxValue = 0.4f });
            PrefabChild(b, "Reflections").AddComponent<ReflectionProbe>().gameObject.AddComponent<reflectionsscript>();
            var mirror = PrefabChild(b, "MirrorProbe");
            mirror.AddComponent<seeReflections>().probe = mirror.AddComponent<ReflectionProbe>();
            PrefabChild(b, "Lods").AddComponent<LODGroup>().gameObject.AddComponent<lodisablescript>();
            PrefabChild(b, "Grass").AddComponent<grassscript>();
            var yard = PrefabChild(b, "Yard").AddComponent<GrassMaterialRemoveScript>();
            yard.R = yard.gameObject.AddComponent<MeshRenderer>(); yard.manualStart = true;

            // the building's sound: full within 5 m, none from 30 m; heard through the inside's mixer group while the
            // player is in the same interior as its sensor
            var amb = PrefabChild(b, "Ambience");
            var az = amb.AddComponent<ambienceZone>();
            az.Source = amb.AddComponent<AudioSource>();
            az.Source.clip = AudioClip.Create("Ambience", 1000, 1, 100, false);
            az.minDist = 5f; az.maxDist = 30f; az.volume = 1f;
            var ai = amb.AddComponent<audioBasedOnInteriorsensscript>();
            ai.Sources.Add(az.Source);
            ai.interiorSens = Add<sens>(amb, "InteriorSens");
            ai.interiorSens.ignoreRoot = b.transform;
            ai.defInterior = new interiorscript[0];
            FillTree(b);
            poi.fixedSpawn = null; // a building without fixed objects
        }

        // A loot spawner: picks one of the weighted entries (an item, or with false an item category) and one place.
        static void Spawner(GameObject b, string name, float chance, Vector3[] at, params (string prefab, bool item, int chance)[] entries)
        {
            var sp = PrefabChild(b, name).AddComponent<newRandomStuffSpawnScript>();
            sp.chanceToSpawn = chance;
            var places = System.Array.ConvertAll(at, p =>
            {
                var t = PrefabChild(sp.gameObject, "Place").transform;
                t.localPosition = p;
                return new newRandomStuffSpawnScript.place { T = t };
            });
            sp.items = System.Array.ConvertAll(entries, e => new newRandomStuffSpawnScript.item { prefab = e.prefab, isitem = e.item, chance = e.chance, places = places, randomRot = true });
        }

        // A box of food (box01) that spawns its content when it is spawned: a loaf of bread (2) or a revolver's rounds (1).
        static void BoxOfFood()
        {
            var g = Item("box01", new Vector3(0.4f, 0.3f, 0.3f), 2f);
            var box = g.GetComponent<tosaveitemscript>().spawnBox = g.AddComponent<spawnInBoxScript>();
            box.spawnBeforeOpen = true;
            box.spawnPos = g.transform;
            box.spawn = new[] { new spawnInBoxScript.boxspawnclass { itemNameInsteadOfCategory = true, category = "zsemle", chance = 2f },
                new spawnInBoxScript.boxspawnclass { itemNameInsteadOfCategory = true, category = "revolverammo", chance = 1f } };
        }

        // The start house moves along in homesick mode: a new home every 2 km the player goes from the start, the house
        // at the nearest. The map's start hands it the start house (FirstHome, MoveTo), whose save handle it keeps.
        static void Homesick(GameObject map, GameObject house)
        {
            PrefabChild(map, "Homesick").AddComponent<homesickscript>().dist = 2000f;
            house.AddComponent<tosaveitemscript>(); // not an item: never started, so never saved
        }

        // A 6 × 6 maze of 4 m cells 80 m from the start, on the ground (the map's start aligns it): walls 2.5 m high.
        static void Maze(GameObject map)
        {
            var m = PrefabChild(map, "Maze").AddComponent<mazescript>();
            m.transform.localPosition = new Vector3(-80f, 0f, 0f);
            map.GetComponentInChildren<mapSettingScript>(true).startAlign.Add(m.transform);
            m.width = m.height = 6; m.size = 4f;
            m.Gwall = Engine.NewPrefab("MazeWall");
            var w = m.Gwall.AddComponent<BoxCollider>();
            w.size = new Vector3(4f, 2.5f, 0.2f); w.center = new Vector3(0f, 1.25f, 0f);
            m.Gcorner = Engine.NewPrefab("MazeCorner");
            var c = m.Gcorner.AddComponent<BoxCollider>();
            c.size = new Vector3(0.3f, 2.5f, 0.3f); c.center = new Vector3(0f, 1.25f, 0f);
        }
    }
}
