using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// VR and displays as the start builds them (Player.SceneBuilder), used through the settings screen and the game's handlers.
public class VrAndDisplayTests : GameTest
{
    static void Start()
    {
        Engine.Reset();
        Player.SceneBuilder.Register();
        Engine.Frames(3);
    }

    // No headset comes up (the XR stand-in): the menu stays usable and its emergency canvas turns VR off again.
    [Fact]
    public void VrTurnedOnWithoutAHeadsetIsTurnedOffByTheEmergencyCanvas()
    {
        var exceptions = new List<string>();
        // Only messages logged as exceptions are kept; errors and warnings are not checked.
        Application.LogCallback log = (m, st, t) => { if (t == LogType.Exception) exceptions.Add(m); };
        Application.logMessageReceived += log;
        // The handler is removed in finally, so a failed assert does not leave it on for later
        // tests.
        try
        {
            Start();
            OpenSettings(3);
            // The VR toggle is picked by its index on the Misc tab.
            settingsscript.s.tabMisc.toggles[19].toggle.OnPointerClick(null); // VR
            settingsscript.s.PBack();
            Engine.Frames(2);
            Assert.True(mainscript.IsVR());
            Assert.True(mainscript.s.emergencyCanvas.activeSelf);

            // The first button on the canvas is the one taken as Disable VR.
            mainscript.s.emergencyCanvas.GetComponentsInChildren<Button>()[0].OnPointerClick(null); // Disable VR
            Engine.Frames(2);
            Assert.False(mainscript.IsVR());
            Assert.False(mainscript.s.emergencyCanvas.activeSelf);
            Assert.Empty(exceptions);
        }
        finally { Application.logMessageReceived -= log; }
    }

    // VR turned on in the settings with the stand-in headset attached, back at the main menu.
    static void VrWithTheHeadset()
    {
        // Set before Start, so the headset is there when VR is turned on; Dispose clears it for
        // the next test.
        Environment.SetEnvironmentVariable("TLD_XR_HEADSET", "1");
        Start();
        OpenSettings(3);
        settingsscript.s.tabMisc.toggles[19].toggle.OnPointerClick(null); // VR
        settingsscript.s.PBack();
        Engine.Frames(2);
        Assert.True(UnityEngine.XR.XRSettings.isDeviceActive);
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("TLD_XR_HEADSET", null);
        base.Dispose();
    }

    // The right hand turned 9° left points its laser at the main menu's Start button; the trigger pressed and let go
    // there starts a new game.
    [Fact]
    public void TheRightHandsLaserOnTheStartButtonStartsANewGame()
    {
        VrWithTheHeadset();
        // The trigger is held before the hand turns, so it is down when the laser reaches the
        // button.
        Input.HoldButton("RightHand TriggerButton");
        Engine.Frames(1);
        Input.SetAxis("RightHand DeviceRotation Y", -9f, 3);
        Engine.Frames(5);
        Assert.False(DataFromMenuScript.s.mainmenu);
        Assert.NotNull(mainscript.s.player);
    }

    // The grip held closes the right hand's middle, ring and little fingers; the left hand stays open.
    [Fact]
    public void TheGripClosesTheHandsFingers()
    {
        VrWithTheHeadset();
        Input.SetAxis("RightHand Grip", 1f, 30);
        Engine.Frames(30);
        var right = vrHandsScript.s.RH.fingers;
        // Fingers 2 and 4 close, while finger 1 stays at exactly 0.
        Assert.True(right[2].value > 0.95f && right[4].value > 0.95f);
        Assert.Equal(0f, right[1].value);
        Assert.Equal(0f, vrHandsScript.s.LH.fingers[2].value);
        // The first joint of finger 2 must be near 80° about x, within 5°.
        Assert.True(Quaternion.Angle(right[2].fingerJoints[0].T.localRotation, Quaternion.Euler(80f, 0f, 0f)) < 5f);
    }

    // In a game the hands are in the player's tracking space: the right hand's grip at the music box's crank takes it,
    // and the hand moved in circles before the crank turns it, playing the box.
    [Fact]
    public void TheRightHandsGripTurnsTheMusicBoxsCrank()
    {
        VrWithTheHeadset();
        NewGame();
        var box = Near<musicboxscript>("musicbox");
        var space = vrHandsScript.s.transform.parent;
        Transform crank = box.use.RT1, b = box.transform;
        for (int i = 0; i < 30; i++) // the grip held, the hand in 3 cm circles 5 cm before the crank
        {
            // 0.5 rad a frame: 30 frames make 15 rad, about 2.4 turns.
            var at = crank.position + b.forward * 0.05f + (b.right * Mathf.Cos(i * 0.5f) + b.up * Mathf.Sin(i * 0.5f)) * 0.03f;
            // Device positions are read in the tracking space, so the world point is turned into
            // its local coordinates.
            var p = space.InverseTransformPoint(at);
            Input.SetAxis("RightHand DevicePosition X", p.x);
            Input.SetAxis("RightHand DevicePosition Y", p.y);
            Input.SetAxis("RightHand DevicePosition Z", p.z);
            // The grip is held again in each frame.
            Input.HoldButton("RightHand GripButton");
            Engine.Frames(1);
        }
        Assert.Same(box.use, vrHandsScript.s.vrRH.use);
        Assert.True(box.currentTime > 0.5f);
    }

    // In VR the multiplayer window (T in the main menu) takes the place of the main canvas in the world, just in front.
    [Fact]
    public void InVrTheMultiplayerWindowTakesTheMainCanvassPlace()
    {
        VrWithTheHeadset();
        Key(KeyCode.T);
        var mp = SteamP2PMenuHandlerScript.ss.canv;
        var main = mainScript2.s.canv;
        Assert.Equal(RenderMode.WorldSpace, mp.renderMode);
        Assert.Equal(main.transform.rotation, mp.transform.rotation);
        // The two canvases must be within 5 cm of each other.
        Assert.True(Vector3.Distance(main.transform.position, mp.transform.position) < 0.05f);
    }

    // The small drop camera (its key, F4) on the stand-in's one display: displaySelectMain sends it to the display picked
    // for it, the main one, where it is a corner picture.
    [Fact]
    public void TheDropCameraIsACornerPictureOnTheOneDisplay()
    {
        Start();
        menuhandler.s.PressedStart();
        Engine.Frames(5);
        Input.Hold(KeyCode.F4);
        Engine.Frames(2);
        var drop = mainscript.s.player.hiddenCam.GetComponent<displaycameratestscript>();
        Assert.True(drop.gameObject.activeSelf);
        Assert.Contains(drop, displaySelectMain.s.camDisplays);
        Assert.Equal(drop.MainRect, drop.cam[0].rect);
    }
}
