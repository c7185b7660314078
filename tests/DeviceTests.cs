using System.Linq;
using UnityEngine;
using Xunit;

// The start house's devices, as a player meets them: looked at, switched on and used with the keys and the mouse.
public class DeviceTests : GameTest
{
    // A keyboard's typing: each character's key down for a frame, the character in Input.inputString.
    static void Type(string text)
    {
        foreach (char c in text)
        {
            // Letter keys share their lowercase character's code (KeyCode.A is 97) and '\b' is 8,
            // KeyCode.Backspace, so a cast is enough.
            Input.Hold(c == '\n' ? KeyCode.Return : (KeyCode)c, 1);
            Input.TypeString(c.ToString());
            // One frame held and one released, so a repeated letter is seen as two presses.
            Engine.Frames(2);
        }
    }

    [Fact]
    public void TheComputerRunsATypedProgram()
    {
        var player = NewGame();
        var computer = Object.FindObjectsOfType<computerscript>().Single(); // front-left, on the floor
        Look("Mouse X", -45f);
        Look("Mouse Y", -37f);
        Key(KeyCode.R); // on
        Key(KeyCode.Mouse0); // at its keyboard
        Assert.True(player.input.usingComputer);
        Type("10 print hello\n20 print world\nrun\n");
        Engine.Frames(10);
        // Stored lines keep their text without the number: "print hello" minus its first five
        // characters, trimmed, is "hello".
        Assert.Equal(new[] { "hello", "world" }, computer.program.Values.Select(l => l.Substring(5).Trim()).ToArray());
        var lines = computer.ScreenText.text.Split('\n').Select(l => l.Trim()).ToList();
        int run = lines.IndexOf("run");
        Assert.Equal(new[] { "hello", "world" }, lines.Skip(run + 1).Take(2).ToArray());
        Assert.Same(computer.output, computer.display.input); // the display shows the computer's picture
    }

    [Fact]
    public void BackspaceErasesATypoBeforeTheCommandRuns()
    {
        NewGame();
        var computer = Object.FindObjectsOfType<computerscript>().Single();
        Look("Mouse X", -45f);
        Look("Mouse Y", -37f);
        Key(KeyCode.R);
        Key(KeyCode.Mouse0);
        // The backspace takes the x back off, so the command submitted is run.
        Type("10 print hi\nrunx\b\n");
        Engine.Frames(10);
        Assert.Contains("hi", computer.ScreenText.text.Split('\n').Select(l => l.Trim())); // ran, no syntax error
    }

    [Fact]
    public void TheMusicBoxPlaysWhenItsCrankIsTurned()
    {
        NewGame();
        var box = Object.FindObjectsOfType<musicboxscript>().Single(); // front-right, from its spawner
        Look("Mouse X", 45f);
        Look("Mouse Y", -42f);
        Input.Hold(KeyCode.Mouse0, 40); // hold the crank and move the mouse in circles
        for (int i = 0; i < 24; i++)
        {
            // i % 4 < 2 makes the moves +X, +Y, -X, -Y, repeated six times, all within the 40
            // frames Mouse0 is held.
            Input.SetAxis(i % 2 == 0 ? "Mouse X" : "Mouse Y", i % 4 < 2 ? 3f : -3f, 1);
            Engine.Frames(1);
        }
        Assert.True(box.currentTime > 0.5f);
        Assert.NotEmpty(box.GetComponents<AudioSource>()); // the notes passed ring out
    }
}
