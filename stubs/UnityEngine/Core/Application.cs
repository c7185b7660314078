// Stand-in for UnityEngine.Application (Unity engine): paths, version, Quit, OpenURL (recorded) and logMessageReceived.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        internal static readonly List<string> OpenedURLs = new List<string>();

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
        internal static void RaiseQuitting() => quitting?.Invoke();
        internal static void ResetEvents() { logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null; }

        public static string dataPath
        {
            get
            {
                // Reads TLD_DATA_PATH, else Data beside the program, and creates the folder on
                // each read.
                var p = Environment.GetEnvironmentVariable("TLD_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "Data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string persistentDataPath
        {
            get
            {
                var home = Environment.GetEnvironmentVariable("HOME");
                if (string.IsNullOrEmpty(home)) home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                var p = Path.Combine(home, ".config", "unity3d", "TLD");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();

        public static string version { get; internal set; } = "1.0";
        public static string productName => "TLD";
        public static string companyName => "TLD";
        public static string unityVersion => "2020.3.0f1";
        /// <summary>
        /// Fixed values here, whatever the host: not the Editor, focused, not mobile, platform
        /// LinuxPlayer.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static bool isMobilePlatform => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static void Quit() => Engine.Quit();
        public static void Quit(int exitCode) => Engine.Quit();
        /// <summary>
        /// The URL is only added to OpenedURLs; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => OpenedURLs.Add(url);
    }
}
