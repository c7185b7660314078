// Stand-in for UnityEngine.Networking.UnityWebRequestMultimedia (Unity engine): builds a request that loads an audio clip.
using System;

namespace UnityEngine.Networking
{
    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
            => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
        public static UnityWebRequest GetAudioClip(Uri uri, AudioType audioType)
            => GetAudioClip(uri?.OriginalString, audioType);
    }
}
