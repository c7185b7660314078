// Stand-in for NAudioPlayer (the small helper that turns MP3 bytes into a Unity AudioClip through NAudio): decodes the
// MP3 for real with the NLayer package into float samples and hands them over in an AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class NAudioPlayer
{
    public static AudioClip FromMp3Data(byte[] data)
    {
        using (var ms = new MemoryStream(data))
        using (var mp3 = new NLayer.MpegFile(ms))
        {
            int channels = Math.Max(1, mp3.Channels);
            var samples = new List<float>();
            var buf = new float[4096 * channels];
            int n;
            while ((n = mp3.ReadSamples(buf, 0, buf.Length)) > 0)
            {
                for (int i = 0; i < n; i++) samples.Add(buf[i]);
            }
            int frames = samples.Count / channels;
            if (frames == 0)
            {
                Debug.LogError("NAudioPlayer: no MP3 audio in the data");
                return null;
            }
            var clip = AudioClip.Create("mp3", frames, channels, mp3.SampleRate, false);
            clip.SetData(samples.GetRange(0, frames * channels).ToArray(), 0);
            return clip;
        }
    }
}
