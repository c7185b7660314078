using UnityEngine;
using Xunit;

// Driving the start car with the keyboard: walk to it, sit in, start the engine, first gear, gas.
public class DriveTests : GameTest
{
    [Fact]
    public void TheStartCarDrivesOffWithThePlayerInIt()
    {
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        menuhandler.s.PressedStart();
        Engine.Frames(30);
        var player = mainscript.s.player;

        // 130 frames of walking reach the car; the 50 after let the player come to rest.
        Key(KeyCode.W, 130); // walk up to the car, 10 m ahead
        Engine.Frames(50);
        Key(KeyCode.E, 1); // sit in the driver's seat
        var car = player.Car;
        Assert.NotNull(car);
        Assert.True(car.isPlayerDriving);

        Key(KeyCode.I, 40); // hold the ignition: the starter turns the engine over
        Assert.True(car.Engine.running);
        Key(KeyCode.Space); // let the handbrake go
        // The clutch stays down 12 frames; the gear key falls at frame 7, while it is still held.
        Input.Hold(KeyCode.LeftControl, 12); // clutch down, then first gear
        Engine.Frames(6);
        Key(KeyCode.Alpha1, 1);
        Engine.Frames(6);
        Assert.Equal(1, car.gear);

        Vector3 start = car.transform.position;
        Key(KeyCode.W, 100);
        // Distance along the car's own forward, so rolling back or sliding sideways fails.
        Assert.True(Vector3.Dot(car.transform.position - start, car.transform.forward) > 3f);
        Assert.True(player.transform.IsChildOf(car.transform)); // the player rides along in the seat
    }

    // E with the view to the side: out of the seat, beside the door (not inside the body), and back in at the seat.
    [Fact]
    public void ThePlayerGetsOutBesideTheDoorAndBackIn()
    {
        var player = NewGame("4242");
        Key(KeyCode.W, 130);
        Engine.Frames(50);
        Key(KeyCode.E);
        Engine.Frames(40); // the head settles in the seat
        var car = StartCar();
        Assert.True(player.Bsitting);
        Look("Mouse X", -90f); // to the driver's door
        Key(KeyCode.E);
        Engine.Frames(60);
        Assert.False(player.Bsitting);
        // A local x below -1 puts the player more than a metre to the car's left, outside the
        // body.
        Assert.True(car.transform.InverseTransformPoint(player.transform.position).x < -1f);

        LookAt(player, car.GetComponentInChildren<seatscript>().transform.position);
        Key(KeyCode.E);
        Assert.True(player.Bsitting);
    }
}
