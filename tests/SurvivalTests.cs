using UnityEngine;
using Xunit;

// The player's needs, death and HUD as the start builds them (Player.SceneBuilder), through the keyboard.
public class SurvivalTests : GameTest
{
    // With the game mode's survival on (the window's default), food and water go down, water fills the bladder,
    // and holding P empties it.
    [Fact]
    public void HungerAndThirstGrowAndPissingEmptiesTheBladder()
    {
        var player = NewGame();
        var sv = player.survival;
        float food = sv.food, water = sv.water;
        // At 50 frames a second (500 frames are 10 s), 3000 frames are a minute of play.
        Engine.Frames(3000);
        Assert.True(sv.food < food && sv.water < water);
        float bladder = player.bladder.F.GetAmount();
        Assert.True(bladder > 0.01f);
        // P is held for 200 frames, 4 s, and must take off more than half of what the bladder
        // held.
        Key(KeyCode.P, 200);
        Assert.True(player.bladder.F.GetAmount() < bladder / 2f);
    }

    // Thirst drains at its own rate (survivalscript.waterLoss), not at hunger's.
    [Fact]
    public void ThirstDrainsAtItsOwnRate()
    {
        var sv = NewGame().survival;
        float water = sv.water;
        Engine.Frames(500); // 10 s
        // The 5% slack allows for frame timing: at a waterLoss of 0.2 a second, at least 1.9 must
        // go in 10 s.
        Assert.True(water - sv.water >= sv.waterLoss * 10f * 0.95f, $"{water - sv.water} water lost in 10 s");
    }

    // F9 with dev mode on (Misc tab) kills the player; after the fade a single player game goes back to the main menu.
    [Fact]
    public void DyingInDevModeFadesBackToTheMainMenu()
    {
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        OpenSettings(3);
        // The toggle is picked by its index on the tab, so reordering the Misc toggles changes
        // what this clicks.
        settingsscript.s.tabMisc.toggles[18].toggle.OnPointerClick(null);
        settingsscript.s.PBack();
        menuhandler.s.PressedStart();
        Engine.Frames(30);

        Key(KeyCode.F9, 1);
        Assert.True(mainscript.s.died);
        Assert.True(mainscript.s.player.died);
        // 900 frames, 18 s, cover the fade and the return to the menu.
        Engine.Frames(900);
        Assert.True(DataFromMenuScript.s.mainmenu);
        Assert.Null(menuhandler.s.currentMainMap);
    }

    // Backspace hides the HUD and shows it again (mainscript reads the key's press the frame after).
    [Fact]
    public void BackspaceHidesAndShowsTheHud()
    {
        NewGame();
        Assert.True(mainscript.s.showcrosshair2);
        Key(KeyCode.Backspace, 1);
        Assert.False(mainscript.s.showcrosshair2);
        Key(KeyCode.Backspace, 1);
        Assert.True(mainscript.s.showcrosshair2);
    }
}
