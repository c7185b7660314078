// Stand-in for Unity's scene file: what survival, the body's noises and dying reach. The survival needs' inspector
// numbers, the turd and the player's ragdoll as itemdatabase's saved items, the sounds soundMainScript plays.
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        // Once, with the prefabs: survivalscript's numbers (per second: food lost, as much water turned to piss, half
        // the food to shit; faster in the cold and the heat; hunger and thirst hurt), the bladder's pour, the body's noises,
        // the turd (itemdatabase.gturd, item 84) and the ragdoll (itemdatabase.gragdoll, item 294) that Shit and Death
        // leave behind as saved items.
        static void SurvivalPrefabs()
        {
            var fps = playerPrefab.GetComponent<fpscontroller>();
            var sv = fps.survival;
            sv.foodLoss = 0.05f; sv.waterLoss = 0.08f; sv.foodToShitRatio = 0.5f; sv.waterToPissRatio = 0.02f;
            sv.defTemp = 20f; sv.coldTemp = -10f; sv.hotTemp = 45f;
            sv.coldFoodLossModifier = 2f; sv.hotFoodLossModifier = 1f; sv.coldWaterLossModifier = 1f; sv.hotWaterLossModifier = 2f;
            sv.runFoodLossModifier = sv.runWaterLossModifier = 1.5f;
            sv.waterDamage = 2f; sv.foodDamage = 1f; sv.delaySpeed = 1f; sv.sleepModifier = 1f;
            sv.blood.F.maxC = sv.maxHp;
            fps.piss.noAngle = true; fps.piss.radius = 1f; // pours while P is held: 0.08 l/s (tankcapscript.FStart: flowA from radius)
            fps.fartBurpRatio = 0.5f; fps.fartShitRatio = 0.5f;
            fps.minFartVolume = fps.minBurpVolume = 0.5f; fps.maxFartVolume = fps.maxBurpVolume = 1f;
            fps.minFartPitch = fps.minBurpPitch = 0.8f; fps.maxFartPitch = fps.maxBurpPitch = 1.2f;

            var turd = Engine.NewPrefab("gturd");
            turd.AddComponent<Rigidbody>();
            turd.AddComponent<SphereCollider>().radius = 0.05f;
            var ts = turd.AddComponent<turdscript>();
            var shape = PrefabChild(turd, "Shape");
            ts.G = new[] { shape };
            ts.R = new Renderer[] { shape.AddComponent<MeshRenderer>() };
            ts.M = new[] { new Material { name = "turd" } };
            turd.AddComponent<tosaveitemscript>().id = 84;
            FillTree(turd);

            var ragdoll = fps.prefabRagdol;
            ragdoll.AddComponent<tosaveitemscript>().id = 294;
            // the ragdoll's bones follow the player's (fpscontroller.ragdolPos) when it falls: head and body
            var rp = ragdoll.GetComponent<ragdolPosScript>();
            rp.ragdolT = new[] { rp.head, PrefabChild(ragdoll, "Body").transform };
            fps.ragdolPos.ragdolT = new[] { Child(fps.ragdolPos.gameObject, "Head").transform, Child(fps.ragdolPos.gameObject, "Body").transform };

            foreach (var f in typeof(itemdatabase).GetFields())
                if (f.Name == "gturd") dbPrefabs[f] = fps.GTurd = turd;
                else if (f.Name == "gragdoll") dbPrefabs[f] = ragdoll;
        }

        // Each scene: the HUD shown (Backspace hides it, mainscript.Died too), the burp, fart and shit sounds
        // (soundMainScript.clips by soundenum), wounds heal in 30 s.
        static void SurvivalScene(mainscript main)
        {
            main.showcrosshair2 = true;
            var root = main.transform.parent;
            var sounds = root.GetComponentInChildren<soundMainScript>();
            sounds.clips = new soundMainScript.audios[3];
            for (int i = 0; i < 3; i++)
                sounds.clips[i] = new soundMainScript.audios { clips = new[] { AudioClip.Create(((soundenum)i).ToString(), 22050, 1, 44100, false) } };
            main.woundHealTime = 30f;
        }
    }
}
