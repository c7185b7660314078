using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Developer mode as the start builds it (Player.SceneBuilder): the console's spawn list and its bacon setting.
public class DeveloperModeTests : GameTest
{
    // A new game with developer mode ticked in the settings, and its console opened with its key.
    static kaposztaleves ConsoleInANewDeveloperGame()
    {
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        // OnPointerClick takes null event data here; the toggle reacts the same.
        OpenSettings(3).tabMisc.toggles[18].toggle.OnPointerClick(null); // developer mode
        // Back to the menu first, so Start is pressed from there.
        settingsscript.s.PBack();
        menuhandler.s.PressedStart();
        Engine.Frames(30);
        Key(KeyCode.BackQuote);
        Assert.True(kaposztaleves.s.isOpen);
        return kaposztaleves.s;
    }

    // The filter leaves the gas can's button; it spawns a gas can in front of the player, marked as cheated stuff.
    [Fact]
    public void AConsoleSpawnButtonSpawnsItsItem()
    {
        var console = ConsoleInANewDeveloperGame();
        console.spawnFilter.text = "gascan";
        // The filter must leave exactly one active button, or Single fails.
        var b = Assert.Single(console.spawnButtons, x => x.gameObject.activeSelf);
        Assert.NotNull(b.icon.sprite);

        b.button.OnPointerClick(null);
        Engine.Frames(2);
        var spawned = Assert.Single(Object.FindObjectsOfType<cheatedStuff>());
        // Instantiate names a copy after its prefab with "(Clone)" added.
        Assert.Equal("gascan(Clone)", spawned.name);
        Assert.True(Vector3.Distance(spawned.transform.position, mainscript.s.player.lookPoint) < 1f);
    }

    // "bacon on" typed into the console shows the start house's bacon, "bacon off" hides it again.
    [Fact]
    public void TheConsolesBaconSettingShowsTheBuildingsBacon()
    {
        var console = ConsoleInANewDeveloperGame();
        var beam = Object.FindObjectOfType<developerBaconScript>().g[0];
        Assert.False(beam.activeSelf);
        // Submitted straight to the field, with no frames run; the bacon must switch within the
        // call.
        console.inputField.onSubmit.Invoke("bacon on");
        Assert.True(beam.activeSelf);
        console.inputField.onSubmit.Invoke("bacon off");
        Assert.False(beam.activeSelf);
    }

    // Closed again, the console gives the keyboard back: W walks the player.
    [Fact]
    public void AfterTheConsoleIsClosedThePlayerWalks()
    {
        var console = ConsoleInANewDeveloperGame();
        Key(KeyCode.BackQuote);
        // Checks that no input field holds focus, which would keep W from reaching the player.
        Assert.False(console.SomeInputSelected());
        var player = mainscript.s.player;
        Vector3 start = player.transform.position;
        Key(KeyCode.W, 30);
        Assert.True(Vector3.Distance(player.transform.position, start) > 1f);
    }
}
