using System.IO;
using UnityEngine;
using Xunit;

// The main menu's game mode window, settings screen and outfit editor as the start builds them (Player.SceneBuilder),
// used through their widgets and handlers: each change is applied, saved, and read back by the next start.
public class SettingsScreenTests : GameTest
{
    string Dir => Path.Combine(Home, "Documents", "TheLongDrive");

    static void Start()
    {
        // Reset before each start, so the second start knows only what the files hold.
        Engine.Reset();
        Player.SceneBuilder.Register();
        Engine.Frames(3);
    }

    [Fact]
    public void GameModeTogglesAreSavedAndTheNextStartHasThem()
    {
        Start();
        menuhandler.s.OpenMenuWindow(2);
        gamemodesettingsscript.s.toggles[1].toggle.OnPointerClick(null); // peaceful enemies on
        gamemodesettingsscript.s.toggles[0].toggle.OnPointerClick(null); // survival off
        // The file exists right after the click, with no close in between.
        Assert.True(File.Exists(Path.Combine(Dir, "gamemodeSettings.tldc")));

        Start();
        // Stored as numbers: peaceful enemies on reads 2, survival off reads 1.
        Assert.Equal(2, gamemodesettingsscript.s.S.peacefulEnemies);
        Assert.Equal(1, gamemodesettingsscript.s.S.survival);
        menuhandler.s.OpenMenuWindow(2);
        Assert.True(gamemodesettingsscript.s.toggles[1].toggle.isOn);
    }

    [Fact]
    public void ASettingTickedOnItsTabIsAppliedAndTheNextStartReadsItBack()
    {
        Start();
        OpenSettings(0).tabGraphics.toggles[10].toggle.OnPointerClick(null); // antialiasing
        // Applied at once, before the screen closes: 8 samples.
        Assert.Equal(8, QualitySettings.antiAliasing);
        settingsscript.s.PBack();
        Assert.True(File.Exists(Path.Combine(Dir, "settings.tldc")));

        Start();
        Assert.True(settingsscript.s.S.BAntialiasing);
        Assert.True(OpenSettings(0).tabGraphics.toggles[10].toggle.isOn);
    }

    [Fact]
    public void AKeyPressedAfterClickingAControlSlotIsBoundAndKept()
    {
        Start();
        OpenSettings(1).keys[(int)inputscript.IN.use].buttons[1].OnPointerClick(null);
        Input.Hold(KeyCode.K);
        // The held K is taken on the next frame.
        Engine.Frames(1);
        settingsscript.s.PBack();

        Start();
        Assert.Equal("K", settingsscript.s.S.inputs[(int)inputscript.IN.use].keys[1].GetName());
    }

    [Fact]
    public void ResettingATabPutsItsSettingsBack()
    {
        Start();
        var fov = OpenSettings(3).tabMisc.sliders[1];
        fov.slider.value = 90f;
        Assert.Equal(90f, settingsscript.s.S.FFieldOfViewFoot);
        settingsscript.s.PressedReset(3);
        // The asserts run after a frame, by which time the slider shows the reset value.
        Engine.Frames(1);
        Assert.Equal(fov.defValue, settingsscript.s.S.FFieldOfViewFoot);
        Assert.Equal(fov.defValue, fov.slider.value);
    }

    // The shirt (segment 4) recoloured in the editor is saved to outfit.tldc when the screen closes and worn by the
    // player of the next start's new game.
    [Fact]
    public void AnOutfitColourPickedInTheEditorIsWornByThePlayer()
    {
        Start();
        var editor = OpenSettings(4).playerOutfitSettings;
        editor.buttons[4].OnPointerClick(null);
        editor.SwitchPlayer();
        editor.SwitchPlayer();
        // 60 on the slider reads back below as hue 0.6.
        editor.ColorSlider.slider.value = 60f;
        settingsscript.s.PBack();
        Assert.True(File.Exists(Path.Combine(Dir, "outfit.tldc")));

        Start();
        menuhandler.s.PressedStart();
        Engine.Frames(5);
        Color.RGBToHSV(mainscript.s.player.outfit.characters[0].ch.segments[4].Ccolor, out float hue, out _, out _);
        Assert.Equal(0.6f, hue, 2);
    }
}
