// Stand-in for Unity's scene file, the start house's yard: the tools and things a player finds around the start (their
// spawners, each with its item at a fixed place, and shelves of weighted loot that vary from game to game), a ladder, a
// wall with a dusty patch, a hook plate and a painting, a barrel to push, the birds' sounds, and the items buried around
// the house (undergroundSpawnScript) for the metal detector. Places are local to the house, whose origin is the
// player's start, facing +z (the start car 10 m ahead).
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void WorldItems(GameObject house)
        {
            Barrel(); Gold();
            // the tools, on a ring 1.9 m out between the start kit's places; the wall's and the ladder's ways kept clear
            Loot(house, "beer", Around(22.5f, 1.9f));
            Loot(house, "bbgun", Around(67.5f, 1.9f));
            Loot(house, "metalDetector", Around(157.5f, 1.9f));
            Loot(house, "ww2compass", Around(202.5f, 1.9f, 0.02f), 135f, 1f, ("ww2compass", 1));
            Loot(house, "clock01", Around(292.5f, 1.9f));
            Loot(house, "oldflashlight", Around(337.5f, 1.9f), 337.5f, 1f, ("oldflashlight", 1));
            Loot(house, "barrel", Around(67.5f, 3.5f, 0.45f));
            // shelves 5 m out: each hands out one of its kinds, mostly
            Loot(house, "Shelf1", Around(135f, 5f), 0f, 0.9f, ("cigi", 3), ("szalcigi", 2), ("ginlamp", 1), ("waterlevel", 2));
            Loot(house, "Shelf2", Around(180f, 5f), 0f, 0.9f, ("lamp01", 2), ("drotkefe01", 2), ("bbgunammo", 3), ("geppityu", 1));
            Loot(house, "Shelf3", Around(315f, 5f), 0f, 0.9f, ("beer", 3), ("geppityuammo", 2), ("gold", 1), ("bbgunammo", 2));
            Wall(house);
            Ladder(house);
            BirdCalls(house);
            var buried = Add<undergroundSpawnScript>(house, "Buried"); // 2-4 gold nuggets 3-6 m around the house, a metre down
            buried.center = buried.transform;
            buried.minOffsetty = -1.2f; buried.maxOffsetty = -0.9f; buried.minRadius = 3f; buried.maxRadius = 6f;
            buried.chance = 1f; buried.minCount = 2; buried.maxCount = 4;
            buried.spawn = new[] { new spawnInBoxScript.boxspawnclass { itemNameInsteadOfCategory = true, category = "gold", chance = 1f } };
            FillTree(house);
        }

        // A barrel (itemdatabase.i.barrel), 40 kg, too big to carry: the push key (F) at it pushes it along the ground
        // (pushablescript: the push's horizontal part, times its mass and mainscript.pushForce).
        static void Barrel()
        {
            var g = Item("barrel", new Vector3(0.6f, 0.9f, 0.6f), 40f, carried: false);
            g.GetComponent<Rigidbody>().drag = 1f; // stands in for the ground's friction
            var p = g.AddComponent<pushablescript>();
            p.modifier = 1f; p.onlyProjected = true;
            FillTree(g);
        }

        // A gold nugget (itemdatabase.i.gold), metal, its size picked when it spawns (randomScaleScript: 0.7-1.5 times).
        static void Gold()
        {
            var g = Item("gold", new Vector3(0.1f, 0.06f, 0.08f), 1f);
            g.tag = "Metal";
            var r = g.AddComponent<randomScaleScript>();
            r.scales = new[] { new randomScaleScript.cscale { one = true, minScale = Vector3.one * 0.7f, maxScale = Vector3.one * 1.5f, objs = new[] { g } } };
            var t = g.GetComponent<tosaveitemscript>();
            t.randomScales = new[] { r }; r.tosave = t;
            FillTree(g);
        }

        // A wall 4 m out to the back left, facing the start: on it a patch of dust (washtriggerscript, dust: the cleaner
        // spray cleans it, and the stain, destroysame, goes with it), a painting (paintingScript: one of mainscript's
        // paintings, picked by the house's paintingMain so no two repeat) and a hook plate (attachTargetscript for hooks);
        // the cleaner spray and a hook lie on the ground before it.
        static void Wall(GameObject house)
        {
            var wall = PrefabChild(house, "Wall");
            wall.transform.localPosition = Around(247.5f, 4.2f, 1f);
            wall.transform.localRotation = Quaternion.Euler(0f, 247.5f, 0f);
            wall.AddComponent<BoxCollider>().size = new Vector3(3f, 2f, 0.2f);
            GameObject OnWall(string name, float x, Vector3 size, bool trigger = false)
            {
                var o = PrefabChild(wall, name);
                o.transform.localPosition = new Vector3(x, 0.6f, -0.11f);
                var b = o.AddComponent<BoxCollider>();
                b.size = size; b.isTrigger = trigger;
                return o;
            }
            var dust = OnWall("Dust", 0.9f, new Vector3(0.8f, 0.6f, 0.05f), true).AddComponent<washtriggerscript>();
            dust.CleanProperty = itemdatabase.cleanProperty.dust;
            dust.destroyOnRepair = true;
            dust.objects = new GameObject[0];
            var stain = PrefabChild(wall, "Stain");
            stain.transform.localPosition = dust.transform.localPosition;
            stain.AddComponent<MeshRenderer>();
            dust.gameObject.AddComponent<destroysame>().same = stain;
            var main = house.AddComponent<paintingMain>();
            main.defindex = new List<int> { 0, 1, 2 };
            main.available = new List<int>();
            var painting = OnWall("Painting", 0f, new Vector3(0.6f, 0.5f, 0.03f)).AddComponent<paintingScript>();
            painting.forceStart = true; painting.main = main;
            painting.r = painting.gameObject.AddComponent<MeshRenderer>();
            painting.defmat = new Material();
            var hook = OnWall("HookPlate", -0.9f, new Vector3(0.3f, 0.3f, 0.05f)).AddComponent<attachTargetscript>();
            hook.tipus = new[] { "hook" };
            hook.target = PrefabChild(hook.gameObject, "Point").transform;
            hook.target.localPosition = new Vector3(0f, 0f, -0.04f);
            hook.target.localRotation = Quaternion.Euler(0f, 180f, 0f); // facing out of the wall
            FillTree(wall);
            Loot(house, "jizzonit", Around(243f, 2.8f), 247.5f, 1f, ("jizzonit", 1));
            Loot(house, "attachable01", Around(252f, 2.8f), 247.5f, 1f, ("attachable01", 1));
        }

        // A ladder 4 m out to the back right, its top leaning 15 degrees away from the start: in its trigger the player
        // climbs (ladderscript, fpscontroller.LadderMove) at 2 m/s along it, looking along it and holding forward.
        static void Ladder(GameObject house)
        {
            var l = Add<ladderscript>(house, "Ladder");
            l.transform.localPosition = Around(112.5f, 4f, 0f);
            l.transform.localRotation = Quaternion.Euler(15f, 112.5f, 0f);
            var box = l.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0f, 1.75f, -0.3f); box.size = new Vector3(0.8f, 3.5f, 1.2f);
            l.T = l.transform; l.Col = box; l.speed = 1f;
            var rails = PrefabChild(l.gameObject, "Rails").AddComponent<BoxCollider>(); // its rails and rungs, solid: the climber stays against them
            rails.center = new Vector3(0f, 1.75f, 0.05f); rails.size = new Vector3(0.5f, 3.5f, 0.1f);
            playerPrefab.GetComponent<fpscontroller>().FladderSpeed = 2f;
        }

        // The birds about the house: every 20-60 s, by chance one in two, a call for the time of day (soundplayscript
        // reading napszakvaltakozas: dawn, day, dusk, night).
        static void BirdCalls(GameObject house)
        {
            var s = Add<soundplayscript>(house, "Birds");
            s.findNap = true; s.reggeledik = s.nappal = s.esteledik = s.este = true;
            s.minTime = 20f; s.maxTime = 60f; s.chance = 0.5f; s.minVolume = 0.5f; s.maxVolume = 1f; s.minPitch = 0.9f; s.maxPitch = 1.1f;
            s.maxLerpReggel = s.maxLerpNappal = s.maxLerpEsteledik = s.maxLerpEste = 1f;
            List<AudioClip> Clips(string n) => new List<AudioClip> { AudioClip.Create(n, 22050, 1, 44100, false) };
            s.clipsReggel = Clips("Dawn"); s.clipsNappal = Clips("Day"); s.clipsEsteledik = Clips("Dusk"); s.clipsEste = Clips("Night");
        }
    }
}
