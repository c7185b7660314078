// Stand-in helper for Unity's audio importer: decodes .wav (PCM 8/16/24/32-bit, float) by hand and .ogg through the
// NVorbis package into an AudioClip.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    internal static class AudioDecoder
    {
        public static AudioClip Decode(byte[] bytes, AudioType type, string name, out string error)
        {
            error = null;
            if (bytes == null || bytes.Length < 4) { error = "Audio data is empty"; return null; }
            string magic = Encoding.ASCII.GetString(bytes, 0, 4);
            if (type == AudioType.UNKNOWN) type = magic == "RIFF" ? AudioType.WAV : magic == "OggS" ? AudioType.OGGVORBIS : AudioType.UNKNOWN;
            try
            {
                switch (type)
                {
                    case AudioType.WAV: return ReadWav(bytes, name, out error);
                    case AudioType.OGGVORBIS: return ReadOgg(bytes, name, out error);
                    // Only WAV and Ogg Vorbis are decoded here; Unity also loads other types, such
                    // as MP3 (AudioType.MPEG), which end in this error instead.
                    default: error = "Unsupported audio type " + type; return null;
                }
            }
            catch (Exception e)
            {
                error = "Error decoding audio: " + e.Message;
                return null;
            }
        }

        private static AudioClip ReadWav(byte[] b, string name, out string error)
        {
            error = null;
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
            { error = "Not a RIFF/WAVE file"; return null; }
            int format = -1, channels = 0, rate = 0, blockAlign = 0, bits = 0, dataPos = -1, dataLen = 0;
            int pos = 12;
            while (pos + 8 <= b.Length)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                int body = pos + 8;
                if (size < 0 || size > b.Length - body) size = b.Length - body;
                if (id == "fmt " && size >= 16)
                {
                    format = BitConverter.ToUInt16(b, body);
                    channels = BitConverter.ToUInt16(b, body + 2);
                    rate = BitConverter.ToInt32(b, body + 4);
                    blockAlign = BitConverter.ToUInt16(b, body + 12);
                    bits = BitConverter.ToUInt16(b, body + 14);
                    if (format == 0xFFFE && size >= 26) format = BitConverter.ToUInt16(b, body + 24);
                }
                else if (id == "data") { dataPos = body; dataLen = size; }
                pos = body + size + (size & 1);
            }
            if (format < 0 || dataPos < 0) { error = "WAV file lacks a fmt or data chunk"; return null; }
            if (channels <= 0 || rate <= 0) { error = "WAV file has no channels or sample rate"; return null; }
            int bps = (bits + 7) / 8;
            if (blockAlign < bps * channels) blockAlign = bps * channels;
            int frames = dataLen / blockAlign;
            var data = new float[(long)frames * channels];
            for (int f = 0; f < frames; f++)
            {
                for (int c = 0; c < channels; c++)
                {
                    int p = dataPos + f * blockAlign + c * bps;
                    float v;
                    if (format == 1)
                    {
                        switch (bps)
                        {
                            case 1: v = (b[p] - 128) / 128f; break;
                            case 2: v = BitConverter.ToInt16(b, p) / 32768f; break;
                            case 3: v = ((b[p] | (b[p + 1] << 8) | (b[p + 2] << 16)) << 8 >> 8) / 8388608f; break;
                            case 4: v = BitConverter.ToInt32(b, p) / 2147483648f; break;
                            default: error = "Unsupported WAV bit depth " + bits; return null;
                        }
                    }
                    else if (format == 3)
                    {
                        if (bps == 4) v = BitConverter.ToSingle(b, p);
                        else if (bps == 8) v = (float)BitConverter.ToDouble(b, p);
                        else { error = "Unsupported WAV float bit depth " + bits; return null; }
                    }
                    else { error = "Unsupported WAV format " + format; return null; }
                    data[(long)f * channels + c] = v;
                }
            }
            if (frames == 0) { error = "WAV file has no samples"; return null; }
            return AudioClip.FromSamples(name, data, channels, rate);
        }

        private static AudioClip ReadOgg(byte[] bytes, string name, out string error)
        {
            error = null;
            using var reader = new NVorbis.VorbisReader(new MemoryStream(bytes), true);
            int channels = reader.Channels, rate = reader.SampleRate;
            if (channels <= 0 || rate <= 0) { error = "Ogg Vorbis stream has no channels or sample rate"; return null; }
            long total = Math.Max(0, reader.TotalSamples) * channels;
            var data = new float[Math.Max(total, channels * 4096L)];
            long n = 0;
            var buf = new float[channels * 4096];
            int read;
            while ((read = reader.ReadSamples(buf, 0, buf.Length)) > 0)
            {
                if (n + read > data.Length) Array.Resize(ref data, (int)Math.Max(data.Length * 2L, n + read));
                Array.Copy(buf, 0, data, n, read);
                n += read;
            }
            n -= n % channels;
            if (n == 0) { error = "Ogg Vorbis stream has no samples"; return null; }
            if (n != data.Length) Array.Resize(ref data, (int)n);
            return AudioClip.FromSamples(name, data, channels, rate);
        }
    }
}
