using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The world around the road in a game started as the start builds it (Player.SceneBuilder): the roadside buildings'
// loot, the maze, the homesick home, and the serial speedometer.
public class RoadsideAndMapTests : GameTest
{
    // The first roadside building the roads bring holds its loot: one of its entries at one of its places.
    [Fact]
    public void ARoadsideBuildingsLootSpawns()
    {
        NewGame();
        // Buildings named with the bkezdohaz prefix are skipped.
        var building = Object.FindObjectsOfType<poiScript>().First(p => !p.name.StartsWith("bkezdohaz"));
        var loot = new[] { itemdatabase.i.zsemle, itemdatabase.i.gascan, itemdatabase.i.magnum, itemdatabase.i.revolverammo, itemdatabase.i.box01 };
        // A loot item within 6 m of the building.
        Assert.Contains(Object.FindObjectsOfType<tosaveitemscript>(), t => loot.Contains((itemdatabase.i)t.id)
            && (t.transform.position - building.transform.position).magnitude < 6f);
    }

    // F4 pulls the maze down and builds a new one in its place.
    [Fact]
    public void F4RegeneratesTheMaze()
    {
        NewGame();
        var maze = Object.FindObjectOfType<mazescript>();
        // A copy, so the old walls can still be checked after the maze is rebuilt.
        var old = maze.walls.ToArray();
        var layout = string.Join(",", old.Select(w => w.name));
        Key(KeyCode.F4);
        // Destroyed walls compare equal to null through Unity's ==.
        Assert.All(old, w => Assert.True(w == null));
        Assert.NotEmpty(maze.walls);
        Assert.NotEqual(layout, string.Join(",", maze.walls.Select(w => w.name)));
    }

    // With the game mode's homesick option, 3 km from the start the start house stands by the player again.
    [Fact]
    public void InHomesickModeTheStartHouseFollowsThePlayer()
    {
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        menuhandler.s.OpenMenuWindow(2);
        gamemodesettingsscript.s.toggles[2].toggle.OnPointerClick(null); // homesick
        var player = NewGame();
        var home = Object.FindObjectOfType<homesickscript>();
        player.Teleport(player.transform.position + new Vector3(3000f, 0f, 0f));
        Engine.Frames(150);
        // The start's coordinates and the new ones.
        Assert.Equal(2, home.homeCoords.Count);
        Assert.True(home.MoveTo.gameObject.activeInHierarchy);
        Vector3 off = home.MoveTo.position - player.transform.position;
        Assert.True(new Vector2(off.x, off.z).magnitude < 5f); // beside him (a teleported player falls until the far terrain is made)
    }

    [DllImport("libc")] static extern int posix_openpt(int flags);
    [DllImport("libc")] static extern int grantpt(int fd);
    [DllImport("libc")] static extern int unlockpt(int fd);
    [DllImport("libc")] static extern IntPtr ptsname(int fd);
    [DllImport("libc")] static extern int read(int fd, byte[] buf, int count);
    [DllImport("libc")] static extern int close(int fd);

    // usb.txt names a serial port (a pseudo-terminal here): seated in the start car going 20 m/s (72 km/h), the
    // speedometer writes 72 × 1.5° of its 360° dial, as 0..255.
    [Fact]
    public void TheSpeedometerWritesTheCarsSpeedToTheSerialPort()
    {
        int pty = posix_openpt(0x902); // O_RDWR | O_NOCTTY | O_NONBLOCK
        // POSIX needs grantpt and unlockpt before the other end of the pseudo-terminal can be
        // opened.
        Assert.True(pty >= 0 && grantpt(pty) == 0 && unlockpt(pty) == 0);
        var data = Path.Combine(Home, "Data");
        Directory.CreateDirectory(data);
        // usb.txt holds the path of the other end, ending in a newline.
        File.WriteAllText(Path.Combine(data, "usb.txt"), Marshal.PtrToStringAnsi(ptsname(pty)) + "\n");
        Environment.SetEnvironmentVariable("TLD_DATA_PATH", data);
        try
        {
            var player = NewGame();
            Key(KeyCode.W, 130); // walk up to the car and sit in
            Engine.Frames(50);
            Key(KeyCode.E);
            var car = player.Car;
            car.RB.velocity = car.transform.forward * 20f;
            Engine.Frames(1);
            var buf = new byte[4096];
            // O_NONBLOCK makes the read return at once, so n > 0 only if the game has already
            // written.
            int n = read(pty, buf, buf.Length);
            Assert.True(n > 0);
            // 108° of 360° is 76.5 out of 255; the range allows for rounding and a speed a little
            // off 20 m/s.
            Assert.InRange(buf[n - 1], 74, 77);
        }
        finally
        {
            // Cleared, so later tests do not pick up this usb.txt.
            Environment.SetEnvironmentVariable("TLD_DATA_PATH", null);
            close(pty);
        }
    }
}
