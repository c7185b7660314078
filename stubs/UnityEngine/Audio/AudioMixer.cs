// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (Unity engine): assets that keep the exposed
// parameter values the code sets.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [System.NonSerialized] private Dictionary<string, float> m_Values;
        private Dictionary<string, float> Values => m_Values ??= new Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup;

        /// <summary>
        /// Accepts any name; Unity returns false for a name the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            if (name == null) return false;
            Values[name] = value;
            return true;
        }
        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            return name != null && Values.TryGetValue(name, out value);
        }
        public bool ClearFloat(string name) => name != null && Values.Remove(name);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
