// Stand-in for Unity's scene file, the VR parts: the hands' controller transforms and lasers, the UI canvas that
// mainScript2 moves into the world in VR, and the emergency canvas (shown in the pause menu while VR is on) whose
// buttons turn VR off or try it again. The displays: the cameras and the canvas that displaySelectMain sends to the
// displays picked in the settings (the player's view, the small drop camera).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Vr(mainscript main, mainScript2 main2, Canvas canvas, vrHandsScript hands)
        {
            main2.canv = canvas;
            var dc = canvas.gameObject.AddComponent<displaycameratestscript>();
            dc.isCanvas = true;
            dc.canv = new[] { canvas };
            foreach (var h in new[] { hands.LH, hands.RH })
            {
                h.real = Child(h.gameObject, "Real").transform;
                h.laser = Add<laserScript>(h.gameObject, "Laser");
                h.laser.laserStart = h.real;
                h.laserT = h.laser.transform;
            }
            var em = Child(main.gameObject, "EmergencyCanvas");
            em.AddComponent<Canvas>();
            em.SetActive(false);
            foreach (var n in new[] { nameof(mainscript.PressedDisableVR), nameof(mainscript.PressedRefreshVR) })
            {
                var b = Child(em, n.Substring(7)).AddComponent<Button>();
                b.onClick.AddPersistentListener(main, n);
            }
            main.emergencyCanvas = em;
        }

        // The player's view goes to the main display; the small drop camera (off until its key) to its own display,
        // or as a corner picture on the main one.
        static void PlayerDisplays(fpscontroller fps)
        {
            var view = fps.mainCam.gameObject.AddComponent<displaycameratestscript>();
            view.mainCam = true;
            view.cam = new[] { fps.Cam, fps.mainCam };
            fps.hiddenCam = Child(fps.Cam.gameObject, "hiddenCam");
            fps.hiddenCam.SetActive(false);
            var drop = fps.hiddenCam.AddComponent<displaycameratestscript>();
            drop.cam = new[] { fps.hiddenCam.AddComponent<Camera>() };
            drop.useRect = true;
            drop.MainRect = new Rect(0.7f, 0.7f, 0.3f, 0.3f);
            drop.SecondaryRect = new Rect(0f, 0f, 1f, 1f);
        }
    }
}
