using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The save screen as the start runs it: "Scene" from Player.SceneBuilder, the pause menu's and main menu's save buttons.
public class SaveScreenTests : GameTest
{
    string SaveFolder => Path.Combine(Home, "Documents", "TheLongDrive", "Saves");
    static newSaveScreenScript Screen => menuhandler.s.saveScreen;

    static void NewGame(string seed)
    {
        menuhandler.s.IF_Seed.text = seed;
        // Setting the text does not raise onEndEdit, so it is invoked by hand to carry the seed
        // into the menu.
        menuhandler.s.IF_Seed.onEndEdit.Invoke(seed);
        menuhandler.s.PressedStart();
        Engine.Frames(30);
    }

    // In a game: Esc, the save screen, a name typed into its field, Save, back to the game.
    static void SaveAs(string name)
    {
        Input.Hold(KeyCode.Escape);
        // Two frames with Escape held bring up the pause menu before its save button is pressed.
        Engine.Frames(2);
        menuhandler.s.PressedSaveLoad();
        Screen.InputFieldSaveName.text = name;
        // A frame passes so the typed name is taken before PressedSave.
        Engine.Frames(1);
        Screen.PressedSave();
        Screen.PressedBack();
        menuhandler.s.PressedContinue();
    }

    static void ToMainMenu()
    {
        menuhandler.s.PressedMainMenu();
        Engine.Frames(3);
    }

    // A game saved under the typed name loads back from the main menu's save screen after another game: its seed,
    // the player where he stood, the start car beside the start house.
    [Fact]
    public void GameSavedFromThePauseMenuLoadsBackWithThePlayerAndTheStartCar()
    {
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        NewGame("12345");
        var player = mainscript.s.player.transform;
        player.position += new Vector3(1.5f, 0.5f, -4f); // walked a bit (clear of the start house's vehicles)
        Engine.Frames(60); // and stands on the ground there; the car has come to rest on its wheels
        var stood = player.position;
        // The car's resting place, compared after loading to within 0.1 m.
        var car = StartCar().transform.position;
        SaveAs("trip");
        Assert.True(File.Exists(Path.Combine(SaveFolder, "TLDsaveData_trip.tlds")));
        ToMainMenu();
        // A second game with another seed runs in between, so seed 12345 after loading can only
        // come from the save.
        NewGame("-777");
        ToMainMenu();

        menuhandler.s.PressedSaveLoad();
        Screen.SelectSlot(0);
        Screen.PressedLoad();
        Engine.Frames(100); // the loaded tyres size the car's wheels after a second

        Assert.Equal(12345, menuhandler.s.currentMainMap.seed);
        Assert.Equal(stood, mainscript.s.player.transform.position);
        Assert.InRange((car - StartCar().transform.position).magnitude, 0f, 0.1f); // on its springs again
        Assert.True(StartCar().GetComponent<tosaveitemscript>().loaded);
    }

    // Continue in the main menu loads the game saved last.
    [Fact]
    public void ContinueLoadsTheLastSavedGame()
    {
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        NewGame("111");
        SaveAs("first");
        ToMainMenu();
        NewGame("222");
        SaveAs("second");
        ToMainMenu();

        // "second" was saved last, so Continue must give seed 222, not 111.
        menuhandler.s.PressedContinueMainMenu();
        Engine.Frames(30);

        Assert.False(DataFromMenuScript.s.mainmenu);
        Assert.Equal(222, menuhandler.s.currentMainMap.seed);
    }

    // Deleting the selected save removes its data, properties and thumbnail and leaves the others.
    [Fact]
    public void DeleteRemovesTheSelectedSavesThreeFiles()
    {
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        NewGame("12345");
        SaveAs("keep");
        SaveAs("gone");
        ToMainMenu();

        menuhandler.s.PressedSaveLoad();
        Assert.Equal(2, Screen.saveCount);
        // The slot is found by name, so the test does not depend on the slot order.
        Screen.SelectSlot(Screen.LSaveReferences.FindIndex(r => r.name == "gone"));
        Screen.PressedDelete();
        Screen.PressedDeleteYes();

        Assert.Equal(new[] { "TLDsaveData_keep.tlds", "TLDsaveProp_keep.tldsp", "TLDsaveThumb_keep.jpg" },
            Directory.GetFiles(SaveFolder).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal("keep", Assert.Single(Screen.LSaveReferences).name);
    }
}
