using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The main menu's own jobs: the seed field, the news, the invite link, the start car, the exit question and the
// steering wheel calibration, through the scene the player program builds.
public class MenuTests : GameTest
{
    readonly string data;

    public MenuTests()
    {
        // A data folder under Home, which TLD_DATA_PATH points the game to, so news.txt is read
        // from there.
        data = Path.Combine(Home, "Data");
        Directory.CreateDirectory(data);
        Environment.SetEnvironmentVariable("TLD_DATA_PATH", data);
    }

    public override void Dispose()
    {
        // Cleared, so later tests do not read this folder.
        Environment.SetEnvironmentVariable("TLD_DATA_PATH", null);
        base.Dispose();
    }

    static menuhandler MainMenu()
    {
        Player.SceneBuilder.Register();
        // Three frames let the built scene bring up its menu.
        Engine.Frames(3);
        return menuhandler.s;
    }

    static void TypeSeed(string seed)
    {
        menuhandler.s.IF_Seed.text = seed;
        // Ending the edit is what makes the menu parse the text.
        menuhandler.s.IF_Seed.onEndEdit.Invoke(seed);
    }

    // A seed that is no number becomes the largest int, or the smallest when it starts with '-'.
    [Fact]
    public void ASeedThatIsNoNumberClampsToIntMaxOrMin()
    {
        MainMenu();
        TypeSeed("abc");
        Assert.Equal(int.MaxValue, DataFromMenuScript.s.seed);
        // The field is rewritten with the clamped value.
        Assert.Equal(int.MaxValue.ToString(), menuhandler.s.IF_Seed.text);
        TypeSeed("-abc");
        Assert.Equal(int.MinValue, DataFromMenuScript.s.seed);
    }

    // news.txt beside the game shows the news button, and its text is the file's.
    [Fact]
    public void NewsFileShowsTheNewsButtonWithItsText()
    {
        File.WriteAllText(Path.Combine(data, "news.txt"), "Road closed at km 40");
        var menu = MainMenu();
        Assert.True(menu.newsButton.activeSelf);
        Assert.Equal("Road closed at km 40", menu.newsText.text);
    }

    [Fact]
    public void CopyPutsTheInviteLinkOnTheClipboard()
    {
        MainMenu().PressedCopy();
        Assert.Equal("https://community.example/invite/server", GUIUtility.systemCopyBuffer);
    }

    // The start car picked for the new game is the one switched on at the start house, and the only one.
    [Fact]
    public void NewGameSpawnsTheStartCarItPicked()
    {
        NewGame();
        var car = mainscript.s.StartCar;
        Assert.NotEqual(itemdatabase.CarType.none, car);
        // FindObjectsOfType finds only active objects, so the start cars left switched off are not
        // counted.
        var active = Object.FindObjectsOfType<carscript>().Where(c => Enum.IsDefined(typeof(itemdatabase.CarType), c.gameObject.name)).ToList();
        Assert.Single(active);
        Assert.Equal(car.ToString(), active[0].gameObject.name);
    }

    // In a game, Exit asks first; No keeps playing.
    [Fact]
    public void ExitInAGameAsksFirstAndNoKeepsPlaying()
    {
        NewGame();
        var menu = menuhandler.s;
        Assert.False(menu.SureExit.activeSelf);
        menu.PressedExit();
        Assert.True(menu.SureExit.activeSelf);
        // Asking does not quit.
        Assert.False(Engine.QuitRequested);
        menu.PressedExitNo();
        Assert.False(menu.SureExit.activeSelf);
        Assert.False(Engine.QuitRequested);
    }

    // Set steer, turn the wheel: that axis steers, the live view shows it with the dead zone, and the next start keeps it.
    [Fact]
    public void SteeringAxisSetInTheWheelTabIsShownLiveAndKept()
    {
        var st = OpenWheelTab();
        st.SetSteer();
        // While set steer waits, moving Joy3 makes it the steering axis.
        Input.SetAxis("Joy3", 0.8f, 5);
        Engine.Frames(5);
        st.tabSteeringWheel.sliders[1].slider.value = 0.3f; // steer dead zone
        Input.SetAxis("Joy3", 0.5f, 3);
        Engine.Frames(3);
        Assert.Equal("0.29", st.SteerValue[0].text);
        st.PBack();

        // After a restart, the axis and dead zone must still be in effect.
        Engine.Reset();
        st = OpenWheelTab();
        Input.SetAxis("Joy3", 0.5f, 3);
        Engine.Frames(3);
        Assert.Equal("0.29", st.SteerValue[0].text);
    }

    static settingsscript OpenWheelTab()
    {
        MainMenu().PressedSettings();
        // The true flag also finds inactive objects.
        var st = Object.FindObjectsOfType<settingsscript>(true).Single();
        st.PressedTab(2);
        Engine.Frames(1);
        return st;
    }
}
