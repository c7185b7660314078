using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// Jobs that ran only once the start's scene gave them their numbers and wiring, each through the start.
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
        // Listed in the game mode window's map dropdown as "slope", the name without
        // "_height.png".
        File.WriteAllBytes(Path.Combine(Home, "Documents", "TheLongDrive", "Maps", "slope_height.png"), tex.EncodeToPNG());
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        menuhandler.s.OpenMenuWindow(2);
        var maps = gamemodesettingsscript.s.dropdrops[0].dropdown;
        maps.value = maps.options.FindIndex(o => o.text == "slope");
        menuhandler.s.PressedStart();
        Engine.Frames(30);

        // Casts from 2000 m down over 4000 m; a miss gives NaN, which fails every InRange below.
        float Ground(float x) => Physics.Raycast(new Vector3(x, 2000f, 0f), Vector3.down, out var hit, 4000f) ? hit.point.y : float.NaN;
        Assert.InRange(Ground(-50f), 50f, 250f); // 1000 m at white
        Assert.InRange(Ground(50f), 750f, 950f);
        // The player starts near the middle, where the image is mid grey: about half of 1000 m, so
        // 500 m.
        Assert.InRange(mainscript.s.player.transform.position.y, 450f, 550f);
    }

    // Autosave waits its interval: nothing is saved in the first seconds of play; once that long has passed, it saves.
    [Fact]
    public void AutosaveWaitsItsInterval()
    {
        NewGame();
        Engine.Frames(500);
        string saves = Path.Combine(Home, "Documents", "TheLongDrive", "Saves");
        // A save folder that does not exist yet also counts as no autosave.
        Assert.False(Directory.Exists(saves) && Directory.GetFiles(saves, "*autosave*").Length > 0);
        // lastSaved is moved back by one interval instead of running that many frames.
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
        // Controls tab, the target's second key slot; after the click, Y held for one frame is
        // bound to it.
        OpenSettings(1).keys[(int)inputscript.IN.target].buttons[1].OnPointerClick(null);
        Input.Hold(KeyCode.Y);
        Engine.Frames(1);
        settingsscript.s.PBack();
        var player = NewGame();
        // Looking 30 down, so the target ray meets the ground a few metres ahead.
        Look("Mouse Y", -30f);
        Key(KeyCode.Y);
        var at = player.currentTarget.transform.position;
        Assert.True(Physics.Raycast(at + Vector3.up * 50f, Vector3.down, out var ground, 100f));
        // The marker sits within 1 cm of the ground beneath it.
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
        // 10 minutes of clock is 600 in tekeres; 550 to 650 leaves 50 either way.
        Assert.InRange(day.tekeres - before, 550f, 650f);
    }

    // Sitting in the start car: saved so, the loaded game puts the player back in its seat.
    [Fact]
    public void AGameSavedSeatedLoadsSeated()
    {
        var player = NewGame();
        Key(KeyCode.W, 130); // to the car, 10 m ahead
        Engine.Frames(50);
        // E beside the car gets the player in; the next line checks that he sits.
        Key(KeyCode.E);
        Assert.True(player.Bsitting);
        Key(KeyCode.Escape);
        menuhandler.s.PressedSaveLoad();
        menuhandler.s.saveScreen.InputFieldSaveName.text = "seated";
        Engine.Frames(1);
        menuhandler.s.saveScreen.PressedSave();
        menuhandler.s.saveScreen.PressedBack();
        menuhandler.s.PressedMainMenu();
        Engine.Frames(3);
        menuhandler.s.PressedSaveLoad();
        menuhandler.s.saveScreen.SelectSlot(0);
        menuhandler.s.saveScreen.PressedLoad();
        Engine.Frames(30);
        Assert.True(mainscript.s.player.Bsitting);
        Assert.NotNull(mainscript.s.player.seat.Car);
    }

    // Two players on this machine, each a start of the player program: the host sits in his car and opens a lobby; the
    // guest joins it and sees the host's figure in that car (under the car), not standing where he got in.
    [Fact]
    public void AGuestSeesTheHostSeatedInTheCar()
    {
        Process Start(string name, string id)
        {
            var psi = new ProcessStartInfo("dotnet", Path.ChangeExtension(typeof(Player.SceneBuilder).Assembly.Location, ".dll"))
                { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            // Each process gets its own HOME so their saves and settings stay apart; TLD_STEAM_DIR
            // is shared so both see the same lobbies.
            psi.Environment["HOME"] = Directory.CreateDirectory(Path.Combine(Home, name)).FullName;
            psi.Environment["TLD_STEAM_DIR"] = Path.Combine(Home, "steam");
            (psi.Environment["TLD_STEAM_ID"], psi.Environment["TLD_STEAM_NAME"]) = (id, name);
            var p = Process.Start(psi);
            // Standard error is read and dropped so a full pipe cannot stall the child.
            p.ErrorDataReceived += (_, _) => { };
            p.BeginErrorReadLine();
            return p;
        }
        string Do(Process p, params string[] commands) // each command's output, up to its "ok"
        {
            string last = "";
            foreach (var c in commands)
            {
                p.StandardInput.WriteLine(c);
                last = "";
                // A line starting with "error" ends the command like "ok" does, and so does the
                // end of the stream; only the last command's output is returned.
                for (string l; (l = p.StandardOutput.ReadLine()) != null && l != "ok" && !l.StartsWith("error");) last += l + "\n";
            }
            return last;
        }
        using Process host = Start("Host", "76561190000000001"), guest = Start("Guest", "76561190000000002");
        Do(host, "set menuhandler.IF_Seed 12345", "press menuhandler.PressedStart", "frames 30", "key W 130", "frames 50",
            "key E", "frames 5", "press menuhandler.PressedMultiplayerInGame", "press SteamP2PMenuHandlerScript.buttonCreate", "frames 5");
        Do(guest, "key T", "frames 2", "press SteamP2PMenuHandlerScript.lobbyButtons[0]", "press SteamP2PMenuHandlerScript.lobbyButtons[0]");
        // Six rounds of ten frames each, alternating, so each side handles the other's messages.
        for (int i = 0; i < 6; i++) { Do(guest, "frames 10"); Do(host, "frames 10"); }
        string seen = Do(guest, "show MPPlayer(Clone)");
        Do(host, "quit"); Do(guest, "quit");
        // The figure's path puts it under a gcar clone, meaning seated in the car.
        Assert.Matches(@"(?i)^gcar\w+\(Clone\)/MPPlayer\(Clone\):", seen);
    }
}
