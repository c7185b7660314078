using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// VR and displays as the start builds them (Player.SceneBuilder), used through the settings screen and the game's handlers.
public class VrAndDisplayTests : GameTest
{
    static settingsscript StartAndOpenSettings(int tab)
    {
        Engine.Reset();
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        menuhandler.s.PressedSettings();
        Engine.Frames(1);
        settingsscript.s.PressedTab(tab);
        Engine.Frames(1);
        return settingsscript.s;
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
            StartAndOpenSettings(3).tabMisc.toggles[19].toggle.OnPointerClick(null); // VR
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
}
