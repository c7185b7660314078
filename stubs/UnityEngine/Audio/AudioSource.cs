// Stand-in for UnityEngine.AudioSource and AudioBehaviour (Unity engine): holds its values and a play position that
// the frame loop advances (EngineStep); nothing sounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        [NonSerialized] private bool m_Playing, m_Paused, m_Touched;
        [NonSerialized] private double m_Pos;
        [NonSerialized] private float m_Delay;
        [NonSerialized] private List<float> m_OneShots;

        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        public int priority = 128;
        public float dopplerLevel = 1f;
        public float spread;
        public float panStereo;
        public float reverbZoneMix = 1f;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;
        public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup;

        public AudioClip clip
        {
            get => m_Clip;
            set
            {
                if (ReferenceEquals(value, m_Clip)) return;
                m_Clip = value;
                m_Playing = m_Paused = false;
                m_Pos = 0;
            }
        }

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        public bool isPlaying => !m_Paused && (m_Playing || (m_OneShots != null && m_OneShots.Count > 0));

        public float time
        {
            get => (float)m_Pos;
            set => m_Pos = m_Clip == null ? 0 : Math.Max(0, Math.Min(value, m_Clip.length));
        }

        public int timeSamples
        {
            get => m_Clip == null ? 0 : (int)(m_Pos * m_Clip.frequency);
            set => m_Pos = m_Clip == null || m_Clip.frequency <= 0 ? 0 : Math.Max(0, Math.Min(value, m_Clip.samples)) / (double)m_Clip.frequency;
        }

        public void Play()
        {
            m_Touched = true;
            if (m_Clip == null) return;
            if (m_Playing && !m_Paused) m_Pos = 0;
            m_Playing = true; m_Paused = false; m_Delay = 0f;
        }
        public void Play(ulong delay) { Play(); m_Delay = delay / 44100f; }
        public void PlayDelayed(float delay) { Play(); m_Delay = Math.Max(0f, delay); }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale is ignored, since nothing sounds; the one-shot is kept only as its clip's
        /// length, counted down by Advance.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            m_Touched = true;
            if (clip == null) return;
            (m_OneShots ??= new List<float>()).Add(clip.length);
        }

        public void Stop()
        {
            m_Touched = true;
            m_Playing = m_Paused = false;
            m_Pos = 0; m_Delay = 0f;
            m_OneShots?.Clear();
        }
        public void Pause() { m_Touched = true; if (m_Playing || (m_OneShots != null && m_OneShots.Count > 0)) m_Paused = true; }
        public void UnPause() { m_Paused = false; }

        /// <summary>
        /// Always zeros here; Unity returns the samples the source is playing.
        /// </summary>
        public void GetOutputData(float[] samples, int channel) { if (samples != null) Array.Clear(samples, 0, samples.Length); }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { if (samples != null) Array.Clear(samples, 0, samples.Length); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource s = go.AddComponent<AudioSource>();
            s.clip = clip;
            s.spatialBlend = 1f;
            s.volume = volume;
            s.Play();
            Object.Destroy(go, (clip != null ? clip.length : 0f) * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        // Frame loop hook: advance the play position of the playing sources; non-looping ones stop at the clip's end.
        public static void EngineStep(float dt)
        {
            foreach (AudioSource s in Object.FindObjectsOfType<AudioSource>())
                if (s != null && s.enabled) s.Advance(dt);
        }

        private void Advance(float dt)
        {
            // playOnAwake is honoured at the first EngineStep rather than at Awake, and only if no
            // Play, PlayOneShot, Stop or Pause call came before it; Unity starts the clip when the
            // source awakes.
            if (!m_Touched)
            {
                m_Touched = true;
                if (playOnAwake && m_Clip != null) Play();
            }
            if (m_Paused || (AudioListener.pause && !ignoreListenerPause)) return;
            if (m_OneShots != null)
                for (int i = m_OneShots.Count - 1; i >= 0; i--)
                    if ((m_OneShots[i] -= dt * Math.Abs(pitch)) <= 0f) m_OneShots.RemoveAt(i);
            if (!m_Playing || m_Clip == null) { m_Playing = false; return; }
            if (m_Delay > 0f)
            {
                m_Delay -= dt;
                if (m_Delay > 0f) return;
                dt = -m_Delay; m_Delay = 0f;
            }
            double len = m_Clip.length;
            m_Pos += dt * pitch;
            if (m_Pos >= len || m_Pos < 0)
            {
                if (loop && len > 0) { m_Pos %= len; if (m_Pos < 0) m_Pos += len; }
                else { m_Playing = false; m_Pos = 0; }
            }
        }
    }
}
