// Stand-in for Unity's scene file, the VR parts: the hands' controller transforms and lasers, the UI canvas that
// mainScript2 moves into the world in VR, and the emergency canvas (shown in the pause menu while VR is on) whose
// buttons turn VR off or try it again.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Vr(mainscript main, mainScript2 main2, Canvas canvas, vrHandsScript hands)
        {
            main2.canv = canvas;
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
    }
}
