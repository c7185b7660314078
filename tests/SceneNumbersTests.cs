using System.IO;
using UnityEngine;
using Xunit;

// Jobs that ran only once the start's scene gave them their numbers and wiring (issue 14), each through the start.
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
        File.WriteAllBytes(Path.Combine(Home, "Documents", "TheLongDrive", "Maps", "slope_height.png"), tex.EncodeToPNG());
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        menuhandler.s.OpenMenuWindow(2);
        var maps = gamemodesettingsscript.s.dropdrops[0].dropdown;
        maps.value = maps.options.FindIndex(o => o.text == "slope");
        menuhandler.s.PressedStart();
        Engine.Frames(30);

        float Ground(float x) => Physics.Raycast(new Vector3(x, 2000f, 0f), Vector3.down, out var hit, 4000f) ? hit.point.y : float.NaN;
        Assert.InRange(Ground(-50f), 50f, 250f); // 1000 m at white
        Assert.InRange(Ground(50f), 750f, 950f);
        Assert.InRange(mainscript.s.player.transform.position.y, 450f, 550f);
    }
}
