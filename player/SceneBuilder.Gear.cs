// Stand-in for Unity's scene file, the gear's part: the sunglasses and the hat (itemdatabase.i.sunglasses, .hat), worn
// from the hand with Tab (fpscontroller.Wear) and taken off with X (TakeOff), the player's places for them and the
// sunglasses' tint; the binoculars; the cars' trunk.
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Gear()
        {
            var fps = playerPrefab.GetComponent<fpscontroller>();
            // one place on the head per wearableType (Head, Nose, Mouth), and the slots the worn items take
            var n = System.Enum.GetNames(typeof(wearableType));
            fps.TWearablePos = new Transform[n.Length];
            fps.weared = new pickupable[n.Length];
            for (int i = 0; i < n.Length; i++)
            {
                fps.TWearablePos[i] = Child(fps.Th.gameObject, "Wear" + n[i]).transform;
                fps.TWearablePos[i].localPosition = new Vector3(0f, i == 0 ? 0.12f : -0.03f * i, i == 0 ? 0f : 0.1f);
            }
            var house = dbPrefabs[typeof(itemdatabase).GetField("bkezdohaz")];
            var glasses = Wearable("sunglasses", wearableType.Nose, new Vector3(0.14f, 0.05f, 0.05f));
            var sg = glasses.AddComponent<szbglasscript>();
            sg.w = glasses.GetComponent<wearable>();
            sg.PP = ScriptableObject.CreateInstance<PostProcessProfile>(); // the tint while worn
            FillTree(glasses);
            FillTree(Wearable("hat", wearableType.Head, new Vector3(0.3f, 0.12f, 0.3f)));
            // ahead on the diagonals: the sunglasses to the front right, the hat to the front left
            Loot(house, "sunglasses", new Vector3(0.85f, 0.1f, 0.85f));
            Loot(house, "hat", new Vector3(-0.85f, 0.1f, 0.85f));
            Binoculars();
            Loot(house, "binoculars", new Vector3(0.85f, 0.1f, -0.85f)); // behind to the right
            foreach (var car in house.GetComponent<poiScript>().fixedSpawn.GetComponent<fixedSpawnScript>().startCars) Trunk(car);
            foreach (var g in dbPrefabs.Values) if (g.GetComponent<carscript>() != null) Trunk(g);
        }

        // The car's trunk at its back: a physics lock (mountStuff) on its space that holds what is left there still (when the
        // settings' physics lock takes in the vehicle's belongings) till it is picked up again.
        static void Trunk(GameObject car)
        {
            var m = Add<mountStuff>(car, "Trunk");
            m.sType = mountStuff.storageType.trunk;
            m.col = m.gameObject.AddComponent<BoxCollider>();
            m.col.enabled = false; // only its space is scanned, not hit
            m.col.transform.localPosition = new Vector3(0f, 0.85f, -1.7f);
            m.col.size = new Vector3(1.2f, 0.4f, 0.8f);
            var floor = Add<BoxCollider>(car, "TrunkFloor"); // what is laid in the trunk lies on its floor
            floor.transform.localPosition = new Vector3(0f, 0.6f, -1.7f);
            floor.size = new Vector3(0.8f, 0.1f, 0.8f); // between the wheels
            m.slot = new partslotscript[0]; m.susable = new usablescript[0];
            m.parentTosave = car.GetComponent<tosaveitemscript>();
            if (m.parentTosave != null) (m.parentTosave.physLocks ??= new System.Collections.Generic.List<mountStuff>()).Add(m);
            Fill(m, m.gameObject);
        }

        // Binoculars (itemdatabase.i.binoculars): held up to the eyes with the mouse button, the view is their camera's, narrowed
        // to 5-10 degrees as they are focused (the wheel) from far to near; the depth of field follows the focus.
        static void Binoculars()
        {
            var g = Item("binoculars", new Vector3(0.18f, 0.07f, 0.15f), 0.8f);
            var t = g.AddComponent<tavcsoscript>();
            t.makeInvisible = Add<makeinvisible>(g, "Invisible");
            t.makeInvisible.R = new System.Collections.Generic.List<Renderer>();
            t.eyeDist = 0.065f;
            t.tavcsoProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
            t.tavcsoProfile.AddSettings<DepthOfField>(); t.tavcsoProfile.AddSettings<Vignette>();
            t.minfocusDistance = 5f; t.maxfocusDistance = 1000f; t.focusDistance = 1000f; t.focusDistanceSens = 100f;
            t.minfov = 5f; t.maxfov = 10f; t.fov = t.currentFov = 10f;
            t.CamR = Add<Camera>(g, "CamR");
            t.CamR.transform.localPosition = new Vector3(0f, 0f, 0.08f);
            t.defRt = new RenderTexture(256, 256, 24);
            t.R = new Renderer[0];
            FillTree(g);
        }

        // mainscript's layers the physics locks scan for things in their space: all but the player's.
        static void CargoLayers(mainscript main) => main.mountLayerMask = NotPlayer;

        // A wearable item: its collider off while worn; held in the left hand only (not equipped in the right), so Tab wears it.
        static GameObject Wearable(string name, wearableType slot, Vector3 size)
        {
            var g = Item(name, size, 0.1f);
            var w = g.AddComponent<wearable>();
            w.tipus = slot;
            w.c = new Collider[] { g.GetComponent<BoxCollider>() };
            w.Renderers = new Renderer[0];
            g.GetComponent<pickupable>().canHoldRightHand = false;
            return g;
        }
    }
}
