// Stand-in for UnityEngine.Light, LensFlare, LODGroup, ReflectionProbe, RenderSettings, Graphics and Gizmos (Unity
// engine): they hold what the code sets and draw nothing; Graphics.Blit copies pixels when both sides hold some.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public float shadowStrength { get; set; } = 1f;
        public Texture cookie { get; set; }
        public int cullingMask { get; set; } = -1;
    }

    public class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public float fadeSpeed { get; set; } = 3f;
    }

    public class LODGroup : Component
    {
        public bool enabled { get; set; } = true;
        public int lodCount { get; set; } = 1;
        public float size { get; set; } = 1f;
        internal int forcedLOD { get; private set; } = -1;
        /// <summary>
        /// Only records the index, whereas Unity switches the rendered level to that LOD (a
        /// negative index lets it choose again).
        /// </summary>
        public void ForceLOD(int index) => forcedLOD = index;
    }

    public class ReflectionProbe : Behaviour
    {
        [NonSerialized] int m_RenderId;
        internal int renderCount => m_RenderId;

        public ReflectionProbeMode mode { get; set; } = ReflectionProbeMode.Baked;
        public ReflectionProbeRefreshMode refreshMode { get; set; } = ReflectionProbeRefreshMode.OnAwake;
        public ReflectionProbeTimeSlicingMode timeSlicingMode { get; set; } = ReflectionProbeTimeSlicingMode.AllFacesAtOnce;
        public ReflectionProbeClearFlags clearFlags { get; set; } = ReflectionProbeClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public float intensity { get; set; } = 1f;
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public Vector3 center { get; set; }
        public int resolution { get; set; } = 128;
        public int importance { get; set; } = 1;
        public bool boxProjection { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public Texture bakedTexture { get; set; }
        public RenderTexture realtimeTexture { get; set; }

        /// <summary>
        /// Only returns a rising id and draws nothing, whereas Unity starts rendering the probe
        /// into its texture.
        /// </summary>
        public int RenderProbe(RenderTexture targetTexture = null) => ++m_RenderId;
        /// <summary>
        /// Always true here, whereas Unity can answer false while a time-sliced render is still in
        /// progress.
        /// </summary>
        public bool IsFinishedRendering(int renderId) => true;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static float reflectionIntensity { get; set; } = 1f;
        public static int reflectionBounces { get; set; } = 1;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null, -1);
        /// <summary>
        /// mat and pass are ignored and pixels are copied by nearest-neighbour scaling, whereas
        /// Unity draws the source through the material's shader pass.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            if (dest == null || source == null) return;
            Color[] src = source is Texture2D t2 ? t2.pixels : source is RenderTexture rt ? rt.pixels : null;
            if (src == null || source.width <= 0 || source.height <= 0) return;
            int w = dest.width, h = dest.height, sw = source.width, sh = source.height;
            var d = new Color[Math.Max(0, w * h)];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    d[y * w + x] = src[Math.Min(sh - 1, y * sh / h) * sw + Math.Min(sw - 1, x * sw / w)];
            dest.pixels = d;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
