// Stand-in for Unity's scene file, the night and ambient part: the map's tumbleweed spawner (mapSettingScript.thumbleweeds)
// with its tumbleweed prefab (also itemdatabase.gthumbleweed, so a saved one comes back), and the player's night spawner
// (fedospawnscript) with the creature it brings (fedoscript), and the player's horror sound.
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
