using UnityEngine;
using Xunit;

// The start as the player program runs it: the scene builder's "Scene", the menu's seed field and Start button.
public class SceneTests : GameTest
{
    // A new game's world comes from the seed typed into the menu: the same seed gives the same terrain under the
    // player, another seed other terrain; the player stands on it and the start car is spawned beside the start house.
    [Fact]
    public void NewGameFromTheSeedFieldMakesTheSameTerrainForTheSameSeed()
    {
        Player.SceneBuilder.Register();
        // Each call returns the terrain height under the player; two games with the same seed must
        // give the same height.
        double a = NewGame("12345"), b = NewGame("12345"), c = NewGame("-777");
        Assert.Equal(a, b);
        Assert.NotEqual(a, c);
    }

    static double NewGame(string seed)
    {
        Engine.Frames(3);
        // Every game starts from the main menu; the PressedMainMenu at the end returns there for
        // the next call.
        Assert.True(DataFromMenuScript.s.mainmenu);
        var field = menuhandler.s.IF_Seed;
        field.text = seed;
        field.onEndEdit.Invoke(seed);
        menuhandler.s.PressedStart();
        Engine.Frames(30);

        Assert.Equal(int.Parse(seed), menuhandler.s.currentMainMap.seed);
        var player = mainscript.s.player.transform.position;
        double h = menuhandler.s.currentMainMap.terrainGenSettings[0].Height(mainscript.GlobalFromUnityPos(player));
        // The player stands on the terrain to two decimals.
        Assert.Equal(h, player.y, 2);
        // The start car stands within 30 m of the player.
        Assert.Contains(Object.FindObjectsOfType<carscript>(), car => Vector3.Distance(car.transform.position, player) < 30f);

        menuhandler.s.PressedMainMenu();
        return h;
    }
}
