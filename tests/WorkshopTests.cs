using System.Linq;
using UnityEngine;
using Xunit;

// The workshop's jobs, as a player does them at the start car: F takes a wheel off into the hand, F at the empty slot puts it back.
public class WorkshopTests : GameTest
{
    [Fact]
    public void AWheelComesOffTheCarAndGoesBack()
    {
        var player = NewGame();
        var car = StartCar(); // 10 m ahead, its back to the player
        while (car.transform.position.z - player.transform.position.z > 3.5f) Key(KeyCode.W, 5);
        Key(KeyCode.A, 15); // behind its left back wheel: from straight behind, the tailgate's slot is in the way
        Engine.Frames(30);
        var slot = car.DrivenWheelSlots[0];
        var wheel = slot.part;
        Assert.NotNull(wheel);
        LookAt(player, slot.transform.position);
        Key(KeyCode.F, 2);
        Assert.Null(slot.part);
        // The hand holds the wheel's p, not the wheel component itself.
        Assert.Same(wheel.p, player.pickedUp);
        Engine.Frames(10);
        Key(KeyCode.F, 2); // let go at the empty slot: it goes back on
        Assert.Same(wheel, slot.part);
        // The link is checked both ways: the slot holds the wheel and the wheel knows its slot.
        Assert.Same(slot, wheel.slot);
        Assert.Null(player.pickedUp);
    }

    [Fact]
    public void TheSprayCanPaintsAWheel()
    {
        var player = NewGame();
        var can = Object.FindObjectsOfType<sprayscript>().Single();
        LookAt(player, can.transform.position); // behind to the left
        Key(KeyCode.F, 2);
        Assert.Same(can.P, player.pickedUp);
        Key(KeyCode.Tab); // into the right hand
        // He looks straight ahead along +z at eye height first, so that W then walks him towards
        // the car.
        LookAt(player, player.transform.position + new Vector3(0f, 1.6f, 5f));
        var car = StartCar();
        while (car.transform.position.z - player.transform.position.z > 3.2f) Key(KeyCode.W, 5);
        Engine.Frames(30);
        var rim = car.DrivenWheelSlots[0].part.condition;
        Color before = rim.color;
        LookAt(player, rim.transform.position);
        Key(KeyCode.Mouse0, 60);
        // Both channels must move by more than 0.2: red up and green down.
        Assert.True(rim.color.r - before.r > 0.2f && before.g - rim.color.g > 0.2f); // redder
        Assert.True(can.ammo.GetAmmo() < 100f);
    }

    [Fact]
    public void AShotBurstsTheSprayCan()
    {
        var player = NewGame();
        var gun = Near<weaponscript>("magnum");
        LookAt(player, gun.transform.position); // the revolver lies to the right, the rounds to the left
        Key(KeyCode.F, 2);
        LookAt(player, Near<ammoscript>("revolverammo").transform.position);
        Key(KeyCode.R);
        Key(KeyCode.Tab); // into the right hand: it shoots where the eyes look
        // The explosive nearest the world origin is the one in the house.
        var can = Object.FindObjectsOfType<explosivescript>().OrderBy(e => e.transform.position.magnitude).First(); // the house's
        LookAt(player, can.transform.position); // behind to the left
        Key(KeyCode.Mouse0);
        Engine.Frames(2);
        // Unity's overloaded == reports a destroyed object as null, which a plain reference check
        // would not see.
        Assert.True(can == null);
        var blast = Object.FindObjectsOfType<explosionscript>().Single();
        Assert.Equal(Color.red, blast.particle.main.startColor.color);
    }
}

