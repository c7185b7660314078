// Stand-in for Unity's scene file, the start house's devices: the home computer with its display (fixed in the house:
// itemdatabase has no computer) and the music box (itemdatabase's, from its own spawner, as the loot), built from the
// project's classes with the parts their code reaches.
using System.Collections.Generic;
using System.Linq;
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
            MusicBox();
            Loot(house, "musicbox", new Vector3(1.2f, 0.1f, 1.2f)); // front-right
        }

        // A music box (itemdatabase.i.musicbox): its crank turned with the left mouse button held and the mouse moved in
        // circles plays the note program in Data/musicbox.txt, or its own ("Boci, boci tarka"): a note, its octave and
        // its length in beats.
        static void MusicBox()
        {
            var g = Item("musicbox", new Vector3(0.15f, 0.12f, 0.1f), 0.5f);
            var m = g.AddComponent<musicboxscript>();
            var u = m.use = g.AddComponent<usablescript>();
            u.rotateAble = true; u.rotateText = ls.w.crank;
            // the crank, at its front: a VR hand gripping it turns it by moving in circles before it, as the mouse does
            // (across: about its up axis, the mouse's X; up and down: about its right axis, the mouse's Y)
            u.RT1 = u.RT2 = PrefabChild(g, "Crank").transform;
            u.RT1.localPosition = new Vector3(0f, 0f, 0.06f);
            u.Xto1Y = u.Yto2X = true;
            g.GetComponent<tosaveitemscript>().usables = new[] { u };
            m.notes = new List<musicboxscript.noteinprogram>();
            m.rots = new musicboxscript.rot[0];
            m.readFromFile = true;
            m.sensModifier = 0.05f; m.pauseTime = 0.5f; m.volume = 1f;
            m.clip = Tone("MusicBoxNote");
            m.defprogram = new List<string> { "C41 E41 C41 E41 G42 G42", "C41 E41 C41 E41 G42 G42",
                "C51 B41 A41 G41 F42 A42", "G41 F41 E41 D41 C42 C42" };
            FillTree(g);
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
            c.musicVolume = 1f; c.musicClip = Tone("ComputerNote"); // its music mode plays the clip at each note's pitch
            d.ON = true; // the monitor's own switch is on: it shows what the computer sends it
            FillTree(g);
        }

        // A note's sound: a second of middle C (pitch 1, which the players raise or lower to each note).
        static AudioClip Tone(string name)
        {
            var clip = AudioClip.Create(name, 44100, 1, 44100, false);
            clip.SetData(Enumerable.Range(0, 44100).Select(i => Mathf.Sin(2f * Mathf.PI * 261.63f * i / 44100f) * 0.5f).ToArray(), 0);
            return clip;
        }
    }
}
