// Stand-in for UnityEngine.Screen, Resolution, FullScreenMode, Cursor, CursorLockMode and Display (Unity engine): a fixed monitor list; they keep what the code sets.
using System;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        /// <summary>
        /// Two fixed modes stand in for the monitor's mode list, which Unity reads from the
        /// display.
        /// </summary>
        static readonly Resolution[] s_Resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        static Resolution s_Current = s_Resolutions[1];
        static FullScreenMode s_Mode = FullScreenMode.FullScreenWindow;

        public static int width => s_Current.width;
        public static int height => s_Current.height;
        /// <summary>
        /// dpi is fixed at 96 here; Unity reports the display's value.
        /// </summary>
        public static float dpi => 96f;
        public static Resolution currentResolution => s_Current;
        public static Resolution[] resolutions => (Resolution[])s_Resolutions.Clone();
        public static FullScreenMode fullScreenMode { get => s_Mode; set => s_Mode = value; }
        public static bool fullScreen
        {
            get => s_Mode != FullScreenMode.Windowed;
            set => s_Mode = value ? (s_Mode == FullScreenMode.Windowed ? FullScreenMode.FullScreenWindow : s_Mode) : FullScreenMode.Windowed;
        }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static Rect safeArea => new Rect(0f, 0f, width, height);

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate = 0)
        {
            // Width, height and refresh rate change at once here, while Unity applies a resolution
            // switch only when the current frame ends.
            s_Current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : s_Current.refreshRate };
            s_Mode = fullscreenMode;
        }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0) =>
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, preferredRefreshRate);
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }

    public class Display
    {
        public static Display[] displays = { new Display(true) };
        public static Display main => displays[0];

        Display(bool active) { this.active = active; }
        public bool active { get; private set; }
        public int renderingWidth { get; private set; } = Screen.width;
        public int renderingHeight { get; private set; } = Screen.height;
        public int systemWidth => 1920;
        public int systemHeight => 1080;
        public int activatedRefreshRate { get; private set; }

        public void Activate() => active = true;
        public void Activate(int width, int height, int refreshRate)
        {
            active = true; renderingWidth = width; renderingHeight = height; activatedRefreshRate = refreshRate;
        }
        public void SetRenderingResolution(int w, int h) { renderingWidth = w; renderingHeight = h; }
    }
}
