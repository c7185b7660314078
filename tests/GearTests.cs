using System.Linq;
using UnityEngine;
using Xunit;

// The start house's gear, as a player meets it: the sunglasses are picked up with F, worn with Tab, taken off with X.
public class GearTests : GameTest
{
    [Fact]
    public void TheSunglassesAreWornWithTabAndTakenOffWithX()
    {
        var player = NewGame();
        var glasses = Object.FindObjectsOfType<pickupable>().Single(p => p.gameObject.name == "sunglasses(Clone)");
        Look("Mouse X", 45f); // the sunglasses lie ahead to the right
        Look("Mouse Y", -51f);
        Key(KeyCode.F, 2);
        Assert.Same(glasses, player.pickedUp);
        Key(KeyCode.Tab);
        Assert.Same(glasses, player.weared[(int)wearableType.Nose]);
        Assert.True(glasses.isweared());
        Assert.Null(player.pickedUp);
        Assert.Same(glasses.wear.sunglass.PP, mainscript.s.PPVSunGlasses.profile); // the tint
        Key(KeyCode.X);
        Assert.Null(player.weared[(int)wearableType.Nose]);
        Assert.False(glasses.isweared());
        Assert.NotSame(glasses.wear.sunglass.PP, mainscript.s.PPVSunGlasses.profile);
        Assert.Same(glasses, player.pickedUp); // back in the hand
    }
}
