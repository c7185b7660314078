// Stand-in for Unity's scene file, the radio's part: mainscript's FM and AM stations (their songs and talk as blank clips
// of a length) and each car's radio on the dashboard with its knobs, as radioscript and the player's look ray reach them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        // The stations: three on FM, three on AM, the third AM one (radioChsAM[2]) playing the player's own songs
        // (custommusicscript); a station sounds within 0.5 MHz (FM) or 20 kHz (AM) of the dial. A mouse wheel notch
        // turns the volume one step of ten, the tuning a hundredth of the dial. Each car prefab gets a radio (built once per prefab).
        static void Radio(mainscript m)
        {
            m.scrollSens = 1f; m.scrollWheelMultiplier = 0.1f;
            m.FRTFM = 0.5f; m.FRTAM = 20f;
            m.radioChs = new List<mainscript.radioCH>
            {
                Station("Desert FM", 88.1f, new[] { 180f, 200f, 150f }, new[] { 30f, 45f }, mainscript.holiday.christmass),
                Station("Highway Hits", 94.3f, new[] { 170f, 210f }, new[] { 25f }),
                Station("Night Drive", 101.5f, new[] { 240f, 190f }, new float[0]),
            };
            m.radioChsAM = new List<mainscript.radioCH>
            {
                Station("News AM", 560f, new float[0], new[] { 10f, 12f }),
                Station("Old Tunes", 780f, new[] { 160f, 140f }, new[] { 40f }, mainscript.holiday.halloween),
                Station("Custom", 1020f, new float[0], new float[0]),
            };
            m.radioChsAM[2].custom = true;

            var cars = dbPrefabs.Values.SelectMany(p => p.GetComponentsInChildren<carscript>(true))
                .Concat(dbPrefabs.Values.SelectMany(p => p.GetComponent<poiScript>()?.fixedSpawn?.GetComponentsInChildren<carscript>(true) ?? new carscript[0]));
            foreach (var c in cars.Distinct())
                if (c.GetComponentInChildren<radioscript>(true) == null) CarRadio(c);
        }

        // A station: songs and talk as silent clips of the given seconds; the first song only plays in the given holiday.
        static mainscript.radioCH Station(string name, float fr, float[] songs, float[] talks, mainscript.holiday firstSong = mainscript.holiday.none)
        {
            AudioClip Clip(string n, float seconds) => AudioClip.Create(n, (int)(seconds * 100f), 1, 100, false);
            return new mainscript.radioCH
            {
                name = name, FR = fr,
                music = songs.Select((s, i) => Clip(name + " song " + i, s)).ToList(),
                musicHoliday = songs.Select((s, i) => i == 0 ? firstSong : mainscript.holiday.none).ToList(),
                musicVolume = new List<float>(),
                talk = talks.Select((s, i) => Clip(name + " talk " + i, s)).ToList(),
                talkHoliday = talks.Select(s => mainscript.holiday.none).ToList(),
                talkVolume = new List<float>(),
                avaiableMusic = new List<int>(), avaiableTalk = new List<int>(),
            };
        }

        // The car's radio in the middle of the dashboard, below the driver's line of sight: the volume knob (left; off at
        // 0), the AM/FM button and the tuning knob (right), each a 6 cm box the look ray finds; it runs on the car's
        // electronics. The car's saved state (tosaveitemscript) holds it and its knobs.
        static void CarRadio(carscript c)
        {
            var g = c.gameObject;
            if (c.electronics == null)
            {
                c.electronics = g.AddComponent<electronicsscript>();
                c.electronics.maxOutput = 1f;
            }
            var r = Add<radioscript>(g, "Radio");
            r.transform.localPosition = new Vector3(0f, 2.25f, 0.65f);
            r.electronics = c.electronics;
            r.AMmin = 530f; r.AMmax = 1600f; r.AMStep = 10f;
            r.FMmin = 87.5f; r.FMmax = 108f; r.FMStep = 0.1f;
            r.turnVolume = 0.5f;
            usablescript Knob(string name, float x)
            {
                var u = Add<usablescript>(r.gameObject, name);
                u.transform.localPosition = new Vector3(x, 0f, 0f);
                u.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.06f, 0.06f, 0.06f);
                return u;
            }
            r.Bvolume = Knob("Volume", -0.1f);
            r.Bvolume.tuneAble = true; r.Bvolume.tunedFloatMax = 1f; r.Bvolume.tuneSpeed = 1f; r.Bvolume.tuneStep = 0.1f;
            r.Bvolume.tuneText = ls.w.volumeplusminus;
            r.BChangeAMFM = Knob("AMFM", 0f);
            r.BChangeAMFM.turnable = true; r.BChangeAMFM.maxTurnState = 1; r.BChangeAMFM.turnText = ls.w.changeamfm;
            r.Btune = Knob("Tune", 0.1f);
            r.Btune.tuneAble = true; r.Btune.tunedFloatMax = 1f; r.Btune.tuneSpeed = 0.1f; r.Btune.tuneText = ls.w.tune;
            FillTree(r.gameObject);
            var save = g.GetComponent<tosaveitemscript>();
            if (save != null)
            {
                save.radio = r;
                save.usables = save.usables.Concat(r.GetComponentsInChildren<usablescript>(true)).ToArray();
            }
        }
    }
}
