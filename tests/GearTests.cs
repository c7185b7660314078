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
        LookAt(player, glasses.transform.position); // the sunglasses lie ahead to the right
        // Both hands must be free, and the glasses must be in sight, for F to take them.
        Key(KeyCode.F, 2);
        Assert.Same(glasses, player.pickedUp);
        Key(KeyCode.Tab);
        Assert.Same(glasses, player.weared[(int)wearableType.Nose]);
        Assert.True(glasses.isweared());
        // Once worn, the glasses are no longer held, so the hand is empty.
        Assert.Null(player.pickedUp);
        Assert.Same(glasses.wear.sunglass.PP, mainscript.s.PPVSunGlasses.profile); // the tint
        Key(KeyCode.X);
        Assert.Null(player.weared[(int)wearableType.Nose]);
        Assert.False(glasses.isweared());
        // Taken off, the sunglasses' profile is no longer the one in use, so the tint is gone.
        Assert.NotSame(glasses.wear.sunglass.PP, mainscript.s.PPVSunGlasses.profile);
        Assert.Same(glasses, player.pickedUp); // back in the hand
    }

    [Fact]
    public void TheBreadLaidInTheTrunkIsHeldThereTillPickedUp()
    {
        // The physics lock is a main-menu setting, so it is set before NewGame; the game started
        // after it then runs with it.
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        OpenSettings(3);
        settingsscript.s.tabMisc.dropdrops[2].dropdown.value = 2; // physics lock: the belongings in the vehicle
        settingsscript.s.PBack();
        var player = NewGame();
        var bread = Near<pickupable>("zsemle");
        LookAt(player, bread.transform.position); // the bread before the player
        Key(KeyCode.F, 2);
        Look("Mouse Y", 40f);
        var car = StartCar(); // 10 m ahead, the trunk at its back
        var trunk = car.GetComponentInChildren<mountStuff>();
        while (trunk.transform.position.z - player.transform.position.z > 1.5f) Key(KeyCode.W, 5);
        Engine.Frames(30);
        Look("Mouse Y", -30f); // the bread held above the trunk
        Engine.Frames(30);
        Key(KeyCode.F); // let go over the trunk
        Assert.Null(player.pickedUp);
        Engine.Frames(200);
        Assert.Same(trunk.transform, bread.transform.parent);
        Assert.Contains(bread, trunk.stored);
        // Stored in the trunk, the bread has no Rigidbody, so it cannot fall or slide; taking it
        // out gives it one back.
        Assert.Null(bread.GetComponent<Rigidbody>());
        LookAt(player, bread.transform.position);
        Key(KeyCode.F, 2); // take it out
        Assert.Same(bread, player.pickedUp);
        Assert.DoesNotContain(bread, trunk.stored);
        Assert.NotNull(bread.GetComponent<Rigidbody>());
    }

    [Fact]
    public void TheBinocularsNarrowTheViewWhileHeldUp()
    {
        var player = NewGame();
        var binoculars = Object.FindObjectsOfType<tavcsoscript>().Single();
        LookAt(player, binoculars.transform.position); // behind to the right
        Key(KeyCode.F, 2);
        Assert.Same(binoculars.GetComponent<pickupable>(), player.pickedUp);
        Look("Mouse Y", 51f);
        // The plain field of view, read before the binoculars are raised.
        float fov = player.Cam.fieldOfView;
        Input.Hold(KeyCode.Mouse0, 10);
        // Five of the ten held frames have passed, so the button is still down.
        Engine.Frames(5);
        Assert.True(player.Bbinoculars);
        Assert.Equal(binoculars.currentFov, player.Cam.fieldOfView);
        // Zoomed, the view is under a quarter of the plain one; for example, 60° gives less than
        // 15°.
        Assert.True(player.Cam.fieldOfView < fov / 4f);
        Engine.Frames(10); // let go: the plain view again
        Assert.False(player.Bbinoculars);
        // Compared to one decimal place.
        Assert.Equal(fov, player.Cam.fieldOfView, 1);
    }
}
