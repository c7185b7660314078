using System.IO;
using UnityEngine;
using Xunit;

// The start car's radio and the stations mainscript plays, used as a player does: look at a knob and scroll, press E.
public class RadioTests : GameTest
{
    static void Frames(int n) => Engine.Frames(n);

    /// <summary>
    /// Each axis gets its own frame, so the two turns do not mix.
    /// </summary>
    static void Look(float x, float y)
    {
        Input.SetAxis("Mouse X", x, 1);
        Frames(1);
        Input.SetAxis("Mouse Y", y, 1);
        Frames(1);
    }

    static void Scroll(int notches)
    {
        // One notch a frame for as many frames as notches.
        Input.SetAxis("Mouse ScrollWheel", 1f, notches);
        Frames(notches);
    }

    // Walk to the start car and sit in it (as DriveTests).
    static carscript SitInStartCar()
    {
        Input.Hold(KeyCode.W, 130);
        // W is held for 130 of these frames; the rest let the walk settle.
        Frames(181);
        Input.Hold(KeyCode.E, 1);
        Frames(31);
        return mainscript.s.player.Car;
    }

    [Fact]
    public void TheCarRadioTurnedOnAndTunedToAnAmStationPlaysItAndFollowsItToTheNextProgramme()
    {
        Player.SceneBuilder.Register();
        Frames(3);
        menuhandler.s.PressedStart();
        Frames(30);
        var radio = SitInStartCar().GetComponentInChildren<radioscript>();

        Look(17f, -27f); // the volume knob
        Scroll(5);
        Frames(2);
        Assert.True(radio.ON);
        // Five notches give a volume of 0.5, which is 0.1 a notch.
        Assert.Equal(0.5f, radio.v, 3);
        Look(7.8f, 1f); // the AM/FM button
        Input.Hold(KeyCode.E, 1);
        Frames(2);
        Assert.True(radio.amfm);
        Look(6.8f, 1.4f); // the tuning knob: three notches up from 530 kHz
        Scroll(3);
        Frames(2);
        // 530 + 3 × 10 = 560, so each notch moves the tuning 10 kHz.
        Assert.Equal(560f, radio.FR);

        var news = mainscript.s.radioChsAM[0];
        var bulletin = news.currentClip;
        Assert.Same(bulletin, radio.SC.clip);
        Assert.Equal(1f, radio.channelVolume, 3);
        Assert.True(radio.SC.isPlaying);
        // The bulletin's remaining seconds divided by the frame time, plus 10 frames to spare.
        Frames((int)((bulletin.length - news.cTime) / Time.deltaTime) + 10); // the bulletin ends: the next one starts
        Assert.NotSame(bulletin, news.currentClip);
        // The next programme plays from its start.
        Assert.True(news.cTime < 1f);
        Assert.Same(news.currentClip, radio.SC.clip);
    }

    [Fact]
    public void WithCustomRadioOnTheThirdAmStationPlaysASongFromTheCustomRadioFolder()
    {
        string dir = Path.Combine(Home, "Documents", "TheLongDrive", "CustomRadio");
        Directory.CreateDirectory(dir);
        // 8000 samples at 8000 Hz make 1 s.
        WriteWav(Path.Combine(dir, "song.wav"), 8000, 8000); // 1 s
        Player.SceneBuilder.Register();
        Frames(3);
        OpenSettings(3);
        settingsscript.s.tabMisc.toggles[16].toggle.OnPointerClick(null); // custom radio on
        settingsscript.s.PBack();
        menuhandler.s.PressedStart();
        Frames(5);

        var custom = mainscript.s.radioChsAM[2];
        var song = custom.currentClip;
        Assert.NotNull(song);
        Assert.Equal(1f, song.length, 3);
        var samples = new float[4];
        song.GetData(samples, 0);
        // 8192 / 32768 = 0.25.
        Assert.Equal(0.25f, samples[1], 3);
        float t = Time.time;
        Frames(60); // the song ends and the station loads the next one; the game goes on meanwhile
        Assert.True(Time.time - t > 1f);
        Assert.NotSame(song, custom.currentClip);
        Assert.Equal(1f, custom.currentClip.length, 3);
    }

    // A mono 16-bit wav whose samples go 0, 1/4, 1/2, 3/4 over and over.
    static void WriteWav(string path, int rate, int n)
    {
        using var w = new BinaryWriter(File.Create(path));
        // The RIFF size is 36 header bytes plus the data, at 2 bytes a sample.
        w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray());
        // A 16-byte fmt chunk for PCM, mono, a byte rate of rate × 2, 2-byte blocks and 16 bits a
        // sample.
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
        w.Write("data".ToCharArray()); w.Write(n * 2);
        // 0, 8192, 16384 and 24576 out of 32768 give 0, 1/4, 1/2 and 3/4.
        for (int i = 0; i < n; i++) w.Write((short)(i % 4 * 8192));
    }
}
