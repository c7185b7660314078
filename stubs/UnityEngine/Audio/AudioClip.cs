// Stand-in for UnityEngine.AudioClip (Unity engine): an asset holding real samples (interleaved floats).
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }

    public class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);

        private float[] m_Data = new float[0];
        private int m_Samples;
        private int m_Channels = 1;
        private int m_Frequency = 44100;

        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
        /// <summary>
        /// Fixed values here: every clip reports Loaded and DecompressOnLoad, and LoadAudioData and
        /// UnloadAudioData only return true, while in Unity these follow the clip's import settings
        /// and loading.
        /// </summary>
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;
        public bool preloadAudioData => true;

        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => Create(name, lengthSamples, channels, frequency, stream, null, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
            => Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            if (lengthSamples <= 0) { Debug.LogError("Length of created clip must be larger than 0"); return null; }
            if (channels <= 0) { Debug.LogError("Number of channels in created clip must be greater than 0"); return null; }
            if (frequency <= 0) { Debug.LogError("Frequency in created clip must be greater than 0"); return null; }
            var clip = new AudioClip { name = name ?? "", m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
            clip.m_Data = new float[(long)lengthSamples * channels];
            // The stream flag is ignored: the reader callback fills the whole clip at once in
            // 4096-frame blocks, whereas Unity calls it during playback for a streamed clip.
            if (pcmreadercallback != null)
            {
                pcmsetpositioncallback?.Invoke(0);
                int chunk = 4096 * channels;
                for (int pos = 0; pos < clip.m_Data.Length; pos += chunk)
                {
                    var buf = new float[Math.Min(chunk, clip.m_Data.Length - pos)];
                    pcmreadercallback(buf);
                    Array.Copy(buf, 0, clip.m_Data, pos, buf.Length);
                }
            }
            return clip;
        }

        internal static AudioClip FromSamples(string name, float[] interleaved, int channels, int frequency)
        {
            int n = interleaved.Length / Math.Max(1, channels);
            return new AudioClip { name = name ?? "", m_Data = interleaved, m_Samples = n, m_Channels = Math.Max(1, channels), m_Frequency = frequency };
        }

        // Reads data.Length values from offsetSamples on, wrapping round the clip's end as Unity does.
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0) return false;
            long start = ((long)offsetSamples * m_Channels) % m_Data.Length;
            if (start < 0) start += m_Data.Length;
            for (int i = 0; i < data.Length; i++) data[i] = m_Data[(start + i) % m_Data.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0) return false;
            long start = ((long)offsetSamples * m_Channels) % m_Data.Length;
            if (start < 0) start += m_Data.Length;
            int n = Math.Min(data.Length, m_Data.Length);
            for (int i = 0; i < n; i++) m_Data[(start + i) % m_Data.Length] = data[i];
            return true;
        }
    }
}
