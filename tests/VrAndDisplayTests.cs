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
        Application.LogCallback log = (m, st, t) => { if (t == LogType.Exception) exceptions.Add(m); };
        Application.logMessageReceived += log;
        try
        {
            Start();
            OpenSettings(3);
            settingsscript.s.tabMisc.toggles[19].toggle.OnPointerClick(null); // VR
            settingsscript.s.PBack();
            Engine.Frames(2);
            Assert.True(mainscript.IsVR());
            Assert.True(mainscript.s.emergencyCanvas.activeSelf);

            mainscript.s.emergencyCanvas.GetComponentsInChildren<Button>()[0].OnPointerClick(null); // Disable VR
            Engine.Frames(2);
            Assert.False(mainscript.IsVR());
            Assert.False(mainscript.s.emergencyCanvas.activeSelf);
            Assert.Empty(exceptions);
        }
        finally { Application.logMessageReceived -= log; }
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
