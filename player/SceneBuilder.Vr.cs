// Stand-in for Unity's scene file, the VR parts: the hands' controllers in the player's and the main menu rig's tracking
// space (left and right, each with its tracked "Real" transform, laser, grab sphere and five fingers that trigger and
// grip close), the UI canvas that mainScript2 moves into the world in VR, the multiplayer window's canvas mimicking it
// there, the main menu's Start button with the collider the lasers hit, the main menu map's camera rig that mainScript2
// finds by name, and the emergency canvas (shown in the pause menu while VR is on) whose buttons turn VR off or try it
// again. The displays: the cameras and the canvas that displaySelectMain sends to the displays picked in the settings
// (the player's view, the small drop camera).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SpatialTracking;
using UnityEngine.UI;
using UnityEngine.XR;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Vr(mainscript main, mainScript2 main2, Canvas canvas)
        {
            main2.canv = canvas;
            var dc = canvas.gameObject.AddComponent<displaycameratestscript>();
            dc.isCanvas = true;
            dc.canv = new[] { canvas };
            // in VR the multiplayer window's canvas takes the main canvas's place, a centimetre in front of it
            main2.mpcanvasmimic = Add<CanvasMimic>(main2.gameObject, "MultiplayerCanvasMimic");
            main2.mpcanvasmimic.sourceCanvas = canvas;
            main2.mpcanvasmimic.sortingOrderOffset = 1;
            main2.mpcanvasmimic.worldPosOffset = -0.01f;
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

        // Made after the placeholders: mainScript2 finds its camera and canvas places itself (the player's in a game, by
        // name in the main menu map), the mimic gets its target canvas when used, and the Start button's collider has no
        // scroll mask.
        static void VrAfterFill(mainscript main, mainScript2 main2)
        {
            (main2.cam, main2.canvPosGame, main2.canvPosMenu, main2.fixcamPos) = (null, null, null, null);
            main2.mpcanvasmimic.targetCanvas = null; // the multiplayer window's, handed on when it opens
            // the main menu's Start button, left of the canvas's middle, with the box the lasers hit sized to its rect
            var list = main.menu.Menu ??= Child(main.menu.gameObject, "Menu");
            var start = Child(list, "Start");
            var rt = start.AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(400f, 80f);
            rt.localPosition = new Vector3(-600f, 0f, 0f);
            start.AddComponent<Button>().onClick.AddPersistentListener(main.menu, nameof(menuhandler.PressedStart));
            start.AddComponent<colliderResizeToRect>();
            main.menu.menuMainMenu.Add(start);
        }

        // The hands in a tracking space (the tracked camera's parent, as the head): vrHandsScript keeps itself at its
        // origin, each hand's "Real" is posed by its controller and holds the laser's start, the graphics and the interact
        // hand's grab sphere (a trigger on the player's layer, 10 cm) and grip point.
        static void VrHands(Transform space)
        {
            var hands = Add<vrHandsScript>(space.gameObject);
            hands.vrLH = Add<vrInteractHandScript>(hands.gameObject, "vrLH");
            hands.vrRH = Add<vrInteractHandScript>(hands.gameObject, "vrRH");
            hands.LH = Add<handControllerInputScript>(hands.gameObject, "LH");
            hands.RH = Add<handControllerInputScript>(hands.gameObject, "RH");
            foreach (var (h, vr) in new[] { (hands.LH, hands.vrLH), (hands.RH, hands.vrRH) })
            {
                bool left = h == hands.LH;
                h.hand = left ? XRNode.LeftHand : XRNode.RightHand;
                h.real = Child(h.gameObject, "Real").transform;
                h.real.gameObject.AddComponent<TrackedPoseDriver>().SetPoseSource(TrackedPoseDriver.DeviceType.GenericXRController,
                    left ? TrackedPoseDriver.TrackedPose.LeftPose : TrackedPoseDriver.TrackedPose.RightPose);
                h.laser = Add<laserScript>(h.gameObject, "Laser");
                h.laser.laserStart = h.real;
                h.laserT = h.laser.transform;
                h.graphics = Child(h.real.gameObject, "Graphics").transform;
                h.fingers = new List<vrFingerScript>(); // thumb (the buttons), index (trigger), middle, ring, little (grip)
                for (int i = 0; i < 5; i++)
                {
                    var f = Add<vrFingerScript>(h.graphics.gameObject, "Finger" + i);
                    f.fingerJoints = new List<vrFingerScript.vrFingerJointClass> { new vrFingerScript.vrFingerJointClass {
                        T = Child(f.gameObject, "Joint").transform, ignorePos = true, closeRot = new Vector3(80f, 0f, 0f),
                        posCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f), rotCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f) } };
                    h.fingers.Add(f);
                }
                vr.input = h;
                vr.interactOffset = h.real;
                vr.col = h.real.gameObject.AddComponent<SphereCollider>();
                vr.col.isTrigger = true;
                vr.col.radius = 0.1f;
                h.real.gameObject.layer = 12;
            }
        }

        // The main menu map's VR rig: the tracked camera ("Main Camera") in its tracking space, which mainScript2 turns
        // and moves onto FixVRCamPos; the menu canvas 1.5 m in front (VRCanvPosMenu), facing away from the camera.
        static void VrMenuRig(GameObject map)
        {
            var rig = Child(map, "VRRig");
            var cam = Child(rig, "Main Camera");
            cam.AddComponent<Camera>();
            cam.AddComponent<TrackedPoseDriver>().SetPoseSource(TrackedPoseDriver.DeviceType.GenericXRDevice, TrackedPoseDriver.TrackedPose.Center);
            Child(map, "FixVRCamPos");
            Child(map, "VRCanvPosMenu").transform.localPosition = new Vector3(0f, 0f, 1.5f);
            VrHands(rig.transform);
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
