// Stand-in for UnityEngine.Microphone (Unity engine): one device, "Microphone", that records silence into a clip whose
// write position advances with time.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Microphone
    {
        private class Recording { public AudioClip clip; public bool loop; public float start; }

        private const string DeviceName = "Microphone";
        private static readonly Dictionary<string, Recording> s_Recordings = new Dictionary<string, Recording>();

        /// <summary>
        /// Always this one name, whatever the machine has.
        /// </summary>
        public static string[] devices => new[] { DeviceName };

        private static string Key(string deviceName) => string.IsNullOrEmpty(deviceName) ? DeviceName : deviceName;
        private static bool Known(string deviceName) => Key(deviceName) == DeviceName;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (!Known(deviceName)) { Debug.LogError("Microphone device not found: " + deviceName); return null; }
            if (lengthSec <= 0 || frequency <= 0) { Debug.LogError("Microphone.Start: length and frequency must be greater than 0"); return null; }
            // The clip stays silent, all zeros, while the position advances with real time; Unity
            // writes captured input into it.
            AudioClip clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            s_Recordings[Key(deviceName)] = new Recording { clip = clip, loop = loop, start = Time.realtimeSinceStartup };
            return clip;
        }

        public static void End(string deviceName) { s_Recordings.Remove(Key(deviceName)); }

        public static bool IsRecording(string deviceName)
        {
            if (!s_Recordings.TryGetValue(Key(deviceName), out Recording r)) return false;
            if (!r.loop && Elapsed(r) >= r.clip.samples) { s_Recordings.Remove(Key(deviceName)); return false; }
            return true;
        }

        public static int GetPosition(string deviceName)
        {
            if (!s_Recordings.TryGetValue(Key(deviceName), out Recording r) || r.clip == null) return 0;
            long n = Elapsed(r);
            if (r.loop) return (int)(n % r.clip.samples);
            if (n >= r.clip.samples) { s_Recordings.Remove(Key(deviceName)); return 0; }
            return (int)n;
        }

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }

        private static long Elapsed(Recording r) => (long)((Time.realtimeSinceStartup - r.start) * r.clip.frequency);
    }
}
