// Stand-in for Unity's scene file: what survival, the body's noises and dying reach. The survival needs' inspector
// numbers, the player's own (drinking, ladders, the target marker, explosions), the turd and the player's ragdoll as
// itemdatabase's saved items, the sounds soundMainScript plays, the HUD's survival bars and inventory slots.
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        // Once, with the prefabs: survivalscript's numbers (per second: food and water lost, the water to piss, half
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
            // The blood's capacity is copied from maxHp as it stands at this point. A later change
            // to maxHp does not move it.
            sv.blood.F.maxC = sv.maxHp;
            fps.piss.noAngle = true; fps.piss.radius = 1f; // pours while P is held: 0.08 l/s (tankcapscript.FStart: flowA from radius)
            sv.carFluidsDamage = 50f; // hp per litre of fuel or oil drunk
            fps.inventorySwapGain = 2f; fps.seatPushForce = 500f; // drinking and the ladder's speed: Items.cs, WorldItems.cs
            fps.targetLayer = NotPlayer; // T: the target marker on what the player looks at
            // explosions reach the player through his body's colliders: deaf for a while (back in 20 s), dead from 30 up
            foreach (var c in fps.C) c.gameObject.AddComponent<fpscontrollerholder>().player = fps;
            fps.minForceToDieFromExplosion = 30f; fps.hearLossModifier = 0.02f; fps.hearRegen = 0.05f;
            fps.earRingingGain = 1f; fps.earRingingRegen = 0.1f;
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
            turd.AddComponent<tosaveitemscript>().id = (int)itemdatabase.i.turd;
            FillTree(turd);

            var ragdoll = fps.prefabRagdol;
            ragdoll.AddComponent<tosaveitemscript>().id = (int)itemdatabase.i.ragdoll;
            // the ragdoll's bones follow the player's (fpscontroller.ragdolPos) when it falls: head and body
            var rp = ragdoll.GetComponent<ragdolPosScript>();
            rp.ragdolT = new[] { rp.head, PrefabChild(ragdoll, "Body").transform };
            fps.ragdolPos.ragdolT = new[] { Child(fps.ragdolPos.gameObject, "Head").transform, Child(fps.ragdolPos.gameObject, "Body").transform };

            // The turd is matched by field name, and fps.GTurd and the database share the one turd
            // prefab.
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
            // the survival bars from 0 to the player's maximums (the bladder's 2 l); the four inventory slots shown for 2 s
            // after a change, the selected one white
            var menu = root.GetComponentInChildren<menuhandler>(true);
            var sv = playerPrefab.GetComponent<survivalscript>();
            (menu.SHp, menu.SFood, menu.SWater, menu.SShit, menu.SPiss) = (Bar(menu, "SHp", sv.maxHp), Bar(menu, "SFood", sv.maxFood),
                Bar(menu, "SWater", sv.maxWater), Bar(menu, "SShit", sv.maxShit), Bar(menu, "SPiss", sv.player.bladder.F.maxC));
            main.InventoryTime = 2f;
            main.InvSelected = Color.white; main.InvUnSelected = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            menu.GInventory = Child(menu.gameObject, "GInventory");
            // Each call appends four more slots to menu.inventory.
            for (int i = 0; i < 4; i++)
            {
                var slot = Child(menu.GInventory, "Slot" + i);
                menu.inventory.Add(new menuhandler.InvImg { B = Add<UnityEngine.UI.Image>(slot, "B"), F = Add<UnityEngine.UI.Image>(slot, "F") });
            }
        }

        /// <summary>
        /// Only maxValue is set; minValue stays at the Slider's default of 0.
        /// </summary>
        static UnityEngine.UI.Slider Bar(menuhandler menu, string name, float max)
        {
            var s = Add<UnityEngine.UI.Slider>(menu.gameObject, name);
            s.maxValue = max;
            return s;
        }
    }
}
