// Stand-in for Unity's scene file, the start house's devices: the home computer with its display (fixed in the house:
// itemdatabase has no computer), built from the project's classes with the parts computerscript and displayscript reach.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Devices()
        {
            var house = dbPrefabs[typeof(itemdatabase).GetField("bkezdohaz")];
            // front-left of the player, clear of the loot
            Computer(house, new Vector3(-1.2f, 0f, 1.2f));
        }

        // A home computer on the floor, its display on top: R (looking at it) switches it on and off, the left mouse
        // button sits down at its keyboard. Its screen is 40 x 25 characters, drawn by its own camera into a render
        // texture that the display shows.
        static void Computer(GameObject house, Vector3 at)
        {
            var g = PrefabChild(house, "Computer");
            g.transform.localPosition = at;
            var c = g.AddComponent<computerscript>();
            var box = g.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.05f, 0f); box.size = new Vector3(0.45f, 0.1f, 0.3f);
            var d = PrefabChild(g, "Display").AddComponent<displayscript>();
            d.transform.localPosition = new Vector3(0f, 0.3f, 0.05f);
            var dbox = d.gameObject.AddComponent<BoxCollider>();
            dbox.size = new Vector3(0.4f, 0.35f, 0.3f);
            d.R = d.gameObject.AddComponent<MeshRenderer>();
            c.display = d;
            c.xSize = 40; c.ySize = 25; c.resolution = 100f; c.CursorPosM = new Vector2(8f, 8f);
            c.cam = PrefabChild(g, "ScreenCamera").AddComponent<Camera>();
            var canv = PrefabChild(g, "ScreenCanvas");
            canv.AddComponent<Canvas>();
            c.Canv = canv.transform;
            c.ScreenText = PrefabChild(canv, "Text").AddComponent<Text>();
            c.Cursor = PrefabChild(canv, "Cursor");
            c.CursorRect = c.Cursor.AddComponent<RectTransform>();
            c.musicVolume = 1f;
            FillTree(g);
        }
    }
}
