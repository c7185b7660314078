// Stand-in for UnityEngine.QualitySettings and its enums (Unity engine): holds what the code sets.
namespace UnityEngine
{
    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
    public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }

    public static class QualitySettings
    {
        /// <summary>
        /// The six quality level names are a fixed list here; in Unity they come from the project's
        /// quality settings.
        /// </summary>
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int s_Level = 5;
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_Level = System.Math.Clamp(index, 0, names.Length - 1);
        public static int antiAliasing { get; set; } = 2;
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;
        public static float shadowDistance { get; set; } = 150f;
        public static int vSyncCount { get; set; } = 1;
        public static bool realtimeReflectionProbes { get; set; } = true;
        public static float lodBias { get; set; } = 2f;
        public static int pixelLightCount { get; set; } = 4;
        public static int masterTextureLimit { get; set; }
    }
}
