using System.IO;
using UnityEngine;
using Xunit;

// Jobs that ran only once the start's scene gave them their numbers and wiring (issue 14), each through the start.
public class SceneNumbersTests : GameTest
{
    // An image map picked in the game mode window: the terrain is built from the height image, low in its dark west
    // and high in its light east, and the player stands on it.
    [Fact]
    public void AnImageMapsTerrainFollowsTheImage()
    {
        var tex = new Texture2D(64, 64);
        for (int x = 0; x < 64; x++)
            for (int y = 0; y < 64; y++) tex.SetPixel(x, y, Color.Lerp(Color.black, Color.white, x / 63f));
        Directory.CreateDirectory(Path.Combine(Home, "Documents", "TheLongDrive", "Maps"));
        File.WriteAllBytes(Path.Combine(Home, "Documents", "TheLongDrive", "Maps", "slope_height.png"), tex.EncodeToPNG());
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        menuhandler.s.OpenMenuWindow(2);
        var maps = gamemodesettingsscript.s.dropdrops[0].dropdown;
        maps.value = maps.options.FindIndex(o => o.text == "slope");
        menuhandler.s.PressedStart();
        Engine.Frames(30);

        float Ground(float x) => Physics.Raycast(new Vector3(x, 2000f, 0f), Vector3.down, out var hit, 4000f) ? hit.point.y : float.NaN;
        Assert.InRange(Ground(-50f), 50f, 250f); // 1000 m at white
        Assert.InRange(Ground(50f), 750f, 950f);
        Assert.InRange(mainscript.s.player.transform.position.y, 450f, 550f);
    }

    // Autosave waits its interval: nothing is saved in the first seconds of play; once that long has passed, it saves.
    [Fact]
    public void AutosaveWaitsItsInterval()
    {
        NewGame();
        Engine.Frames(500);
        string saves = Path.Combine(Home, "Documents", "TheLongDrive", "Saves");
        Assert.False(Directory.Exists(saves) && Directory.GetFiles(saves, "*autosave*").Length > 0);
        mainscript.s.lastSaved -= mainscript.s.autoSaveInterval; // as if the interval had passed
        Engine.Frames(3);
        Assert.NotEmpty(Directory.GetFiles(saves, "*autosave*"));
    }

    // The target key puts the marker where the player looks: on the ground before him. (T, its default, also opens the
    // multiplayer window, which takes the keys: the target gets Y as its second key in the controls tab.)
    [Fact]
    public void TheTargetMarkerLandsOnTheGround()
    {
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        OpenSettings(1).keys[(int)inputscript.IN.target].buttons[1].OnPointerClick(null);
        Input.Hold(KeyCode.Y);
        Engine.Frames(1);
        settingsscript.s.PBack();
        var player = NewGame();
        Look("Mouse Y", -30f);
        Key(KeyCode.Y);
        var at = player.currentTarget.transform.position;
        Assert.True(Physics.Raycast(at + Vector3.up * 50f, Vector3.down, out var ground, 100f));
        Assert.InRange(at.y - ground.point.y, -0.01f, 0.01f);
        Assert.InRange(Vector3.Distance(at, player.Cam.transform.position), 1f, 10f);
    }

    // V held: the player falls asleep; the 10 s of sleep pass 10 minutes of the day's clock.
    [Fact]
    public void SleepAdvancesTheClock()
    {
        NewGame();
        var day = napszakvaltakozas.s;
        float before = day.tekeres;
        Key(KeyCode.V, 60);
        Assert.True(mainscript.s.sleeping);
        Engine.Frames(550);
        Assert.False(mainscript.s.sleeping);
        Assert.InRange(day.tekeres - before, 550f, 650f);
    }
}
