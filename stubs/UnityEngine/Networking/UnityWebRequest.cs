// Stand-in for UnityEngine.Networking.UnityWebRequest and UnityWebRequestAsyncOperation (Unity engine): reads local files
// only (a path or a file:// URL), at once; any network URL fails with "network unavailable".
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        private bool m_Sent;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(Uri uri) : this(uri?.OriginalString) { }

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone => result != Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        /// <summary>
        /// The request completes before this returns and only reads local files; in Unity the
        /// request runs in the background and finishes only when the returned operation is done.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its URL cannot be changed");
            m_Sent = true;
            Perform();
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        private void Perform()
        {
            if (!ResolveLocalPath(url, out string path, out string err)) { Fail(Result.ConnectionError, err); return; }
            byte[] bytes;
            try
            {
                if (!File.Exists(path)) { Fail(Result.ConnectionError, "Cannot connect to destination host"); return; }
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception) { Fail(Result.ConnectionError, "Cannot connect to destination host"); return; }
            if (downloadHandler != null)
            {
                downloadHandler.Receive(bytes, path);
                if (downloadHandler.error != null) { Fail(Result.DataProcessingError, downloadHandler.error); return; }
            }
            result = Result.Success;
        }

        private void Fail(Result r, string message) { result = r; error = message; }

        private static bool ResolveLocalPath(string url, out string path, out string error)
        {
            path = null; error = null;
            if (string.IsNullOrEmpty(url)) { error = "Cannot resolve destination host"; return false; }
            string lower = url.ToLowerInvariant();
            if (lower.StartsWith("file:"))
            {
                if (Uri.TryCreate(url, UriKind.Absolute, out Uri u) && u.IsFile) path = u.LocalPath;
                else path = Uri.UnescapeDataString(url.Substring(lower.StartsWith("file://") ? 7 : 5));
                return true;
            }
            int scheme = url.IndexOf("://", StringComparison.Ordinal);
            // http, https and any other scheme fail at once with a connection error, where Unity
            // would make the network request.
            if (lower.StartsWith("http:") || lower.StartsWith("https:") || scheme > 0) { error = "network unavailable"; return false; }
            path = url;
            return true;
        }

        public void Abort() { if (result == Result.InProgress) Fail(Result.ConnectionError, "Request aborted"); }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
        }
    }
}
