// Stand-in for UnityEngine.Networking.DownloadHandler and DownloadHandlerAudioClip (Unity engine): they receive the
// bytes of a local file; the audio one decodes .wav and .ogg into an AudioClip.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] m_Data;

        public bool isDone { get; private set; }
        public string error { get; protected set; }
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);

        internal virtual void Receive(byte[] bytes, string path) { m_Data = bytes; isDone = true; }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly AudioType m_Type;
        private AudioClip m_Clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType) { m_Type = audioType; }
        public DownloadHandlerAudioClip(Uri uri, AudioType audioType) { m_Type = audioType; }

        /// <summary>
        /// This stub only stores streamAudio and compressed, and nothing here reads them. In Unity
        /// they change how the clip loads: it can be streamed while the download runs, or kept
        /// compressed in memory.
        /// </summary>
        public bool streamAudio { get; set; }
        public bool compressed { get; set; }
        public AudioClip audioClip => m_Clip;

        internal override void Receive(byte[] bytes, string path)
        {
            base.Receive(bytes, path);
            m_Clip = AudioDecoder.Decode(bytes, m_Type, Path.GetFileNameWithoutExtension(path), out string err);
            error = m_Clip == null ? (err ?? "Failed to decode audio") : null;
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            if (www == null) throw new ArgumentNullException(nameof(www));
            if (!(www.downloadHandler is DownloadHandlerAudioClip h)) throw new InvalidOperationException("The request's download handler is not a DownloadHandlerAudioClip");
            return h.audioClip;
        }
    }
}
