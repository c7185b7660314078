using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The world in a game started as the start builds it (Player.SceneBuilder): day and night, sandstorms, the 360
// screenshot, and the log files of successive starts.
public class WorldJobTests : GameTest
{
    /// <summary>
    /// This is under Home, the same HOME that the started processes are given below, so their logs
    /// land here.
    /// </summary>
    string Dir => Path.Combine(Home, "Documents", "TheLongDrive");

    static void PauseMenu()
    {
        Input.Hold(KeyCode.Escape);
        Engine.Frames(2);
    }

    // Developer mode ticked in the settings; F3 held turns the clock on: the sun goes down, night comes, it gets cold.
    [Fact]
    public void F3InDeveloperModeTurnsTheDayToNight()
    {
        NewGame();
        var n = napszakvaltakozas.s;
        Assert.True(n.nappal);
        float dayTemp = n.temp;
        var daySun = n.Sun.transform.rotation;
        PauseMenu();
        OpenSettings(3);
        // Index 18 follows the order of the misc tab's toggles; reordering them breaks these
        // tests.
        settingsscript.s.tabMisc.toggles[18].toggle.OnPointerClick(null); // developer mode
        settingsscript.s.PBack();
        // Continue closes the menu, so that F3 reaches the game rather than the menu.
        menuhandler.s.PressedContinue();

        Input.Hold(KeyCode.F3, 500);
        Engine.Frames(500);
        Assert.True(n.este);
        Assert.True(n.temp < dayTemp - 5f, $"night {n.temp} °C, day {dayTemp} °C");
        Assert.NotEqual(daySun, n.Sun.transform.rotation);
        // The player's survival temperature must equal the world's exactly, not just follow it.
        Assert.Equal(n.temp, mainscript.s.player.survival.temp);
    }

    // F3 in developer mode turns the clock: the noon heat is gone by the evening, whose cooling goes on without a jump.
    [Fact]
    public void TheNoonHeatFadesBeforeTheEvening()
    {
        NewGame();
        var n = napszakvaltakozas.s;
        PauseMenu();
        OpenSettings(3);
        settingsscript.s.tabMisc.toggles[18].toggle.OnPointerClick(null); // developer mode
        settingsscript.s.PBack();
        menuhandler.s.PressedContinue();

        Input.Hold(KeyCode.F3, 500);
        float last = n.temp;
        // last keeps the temperature from the frame before esteledik turned true; the loop gives
        // up after 500 frames.
        for (int i = 0; i < 500 && !n.esteledik; i++) { last = n.temp; Engine.Frames(1); }
        Assert.True(n.esteledik);
        // A step of more than 1 °C between those two frames counts as a jump.
        Assert.InRange(n.temp - last, -1f, 1f);
    }

    // The spawner's storm appears 500 m from the player, drifts with its wind, and a saved game brings it back there, as old.
    [Fact]
    public void ASandstormDriftsAndComesBackWithTheSavedGame()
    {
        NewGame();
        // With nextTime at 1, the storm appears within the 60 frames that follow.
        mainscript.s.sandStormSpawn.nextTime = 1f; // rather than the 10 to 30 minutes' wait
        Engine.Frames(60);
        var storm = Assert.Single(Object.FindObjectsOfType<sandstormscript>());
        Assert.Contains(storm, napszakvaltakozas.s.sandStorms);
        Assert.InRange((storm.transform.position - mainscript.s.player.transform.position).magnitude, 480f, 520f);
        var was = storm.transform.position;
        Engine.Frames(50);
        Assert.InRange((storm.transform.position - was).magnitude, 5.9f, 6.1f); // a second at 6 m/s

        PauseMenu();
        var save = menuhandler.s.saveScreen;
        menuhandler.s.PressedSaveLoad();
        save.InputFieldSaveName.text = "storm";
        Engine.Frames(1);
        // Position and age are read right before saving, so they are what the save holds.
        var (at, age) = (storm.transform.position, storm.time);
        save.PressedSave();
        save.PressedBack();
        menuhandler.s.PressedMainMenu();
        Engine.Frames(3);
        menuhandler.s.PressedSaveLoad();
        save = menuhandler.s.saveScreen;
        // Slot 0 is the one save just made.
        save.SelectSlot(0);
        save.PressedLoad();
        Engine.Frames(30);

        var back = Assert.Single(Object.FindObjectsOfType<sandstormscript>());
        Assert.InRange(back.time - age, 0f, 1f); // as old as it was: no second fade-in
        // The drift since loading is taken away first. For example, 0.5 s more age at 6 m/s
        // subtracts 3 m, and what is left must lie within 1 cm of the saved spot.
        Assert.InRange((back.transform.position - back.windDir * back.speed * (back.time - age) - at).magnitude, 0f, 0.01f);
    }

    // F6 writes a 4096 px wide 360° JPG into Screenshots; F7 shows the live 360 view.
    [Fact]
    public void F6SavesA360ScreenshotAndF7ShowsThe360View()
    {
        NewGame();
        Input.Hold(KeyCode.F6);
        Engine.Frames(1);
        // Single fails if any other matching shot already sits in the folder.
        var shot = Assert.Single(Directory.GetFiles(Path.Combine(Dir, "Screenshots"), "TLD360scrnsht_*.jpg"));
        // The 2 x 2 size is a placeholder: LoadImage resizes the texture to the file's own size.
        var image = new Texture2D(2, 2);
        Assert.True(image.LoadImage(File.ReadAllBytes(shot)));
        Assert.Equal(4096, image.width);

        Input.Hold(KeyCode.F7);
        Engine.Frames(1);
        Assert.True(mainscript.s.Display360cam.enabled);
        Assert.True(mainscript.s.Canvas360.activeSelf);
    }

    // Each start of the program moves log1.txt to log2.txt and log2.txt to log3.txt, then logs into a new log1.txt.
    [Fact]
    public void EachStartKeepsThePreviousTwoLogs()
    {
        string Start()
        {
            // The program's assembly is started under dotnet as a separate process, so each call
            // is a real start.
            var psi = new ProcessStartInfo("dotnet", Path.ChangeExtension(typeof(Player.SceneBuilder).Assembly.Location, ".dll"))
                { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.Environment["HOME"] = Home;
            using (var p = Process.Start(psi))
            {
                // quit is sent, then stdin is closed so that the program sees the end of its
                // input.
                p.StandardInput.WriteLine("quit");
                p.StandardInput.Close();
                // Both pipes are read to the end before WaitForExit; otherwise a full pipe buffer
                // could block the child and the wait would never end.
                p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                p.WaitForExit();
            }
            return File.ReadAllText(Path.Combine(Dir, "log1.txt"));
        }
        var first = Start();
        Assert.Contains("[Log] ", first);
        var second = Start();
        Assert.Equal(first, File.ReadAllText(Path.Combine(Dir, "log2.txt")));
        Start();
        // After the third start, log2 holds the second run's log and log3 the first's.
        Assert.Equal(second, File.ReadAllText(Path.Combine(Dir, "log2.txt")));
        Assert.Equal(first, File.ReadAllText(Path.Combine(Dir, "log3.txt")));
    }
}
