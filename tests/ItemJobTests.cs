using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The start house's loot, as a player meets it: the spawner places it, the pickup key takes and throws it, the
// mouse button eats the bread, loads and fires the revolver and pours the jerrycan into the car.
public class ItemJobTests : GameTest
{
    [Fact]
    public void TheStartHouseSpawnersPlaceTheirLoot()
    {
        var player = NewGame();
        // Each spawner's item name, with the save id it must carry.
        foreach (var (name, id) in new[] { ("zsemle", 225), ("magnum", 64), ("revolverammo", 213), ("gascan", 72) })
        {
            var item = Near<tosaveitemscript>(name);
            Assert.Equal(id, item.id);
            Assert.True(item.started); // in the save data
            // All of the loot lies within 1 to 1.5 m of where the player starts.
            Assert.InRange(Vector3.Distance(item.transform.position, player.transform.position), 1f, 1.5f);
        }
    }

    [Fact]
    public void TheBreadIsPickedUpWithFAndThrown()
    {
        var player = NewGame();
        var bread = Near<pickupable>("zsemle");
        LookAt(player, bread.transform.position); // down at the bread before the player
        Key(KeyCode.F, 2);
        Assert.Same(bread, player.pickedUp);
        Engine.Frames(5);
        Vector3 held = bread.transform.position;
        Key(KeyCode.F, 40); // hold F: the throw gathers force, let go: thrown
        Assert.Null(player.pickedUp);
        Engine.Frames(30);
        // Thrown forward, the bread is over 3 m further along z within 30 frames.
        Assert.True(bread.transform.position.z - held.z > 3f);
    }

    [Fact]
    public void TheBreadIsEatenBiteByBite()
    {
        var player = NewGame();
        var bread = Near<ediblescript>("zsemle");
        LookAt(player, bread.transform.position);
        Key(KeyCode.F, 2);
        // index counts the bites taken.
        int bite = bread.index;
        float food = player.survival.food;
        Key(KeyCode.Mouse0);
        Assert.Equal(bite + 1, bread.index);
        // the bite goes to the stomach (toEat) and from there, bit by bit, into food
        Assert.Equal(bread.foodValue / bread.parts.Length, player.survival.toEat + player.survival.food - food, 1);
        while (bread != null) Key(KeyCode.Mouse0); // the last bite: the bread is gone and the hand is free again
        Assert.Null(player.pickedUp);
    }

    [Fact]
    public void TheRevolverIsLoadedFromTheBoxAndFired()
    {
        var player = NewGame();
        var gun = Near<weaponscript>("magnum");
        var box = Near<ammoscript>("revolverammo");
        LookAt(player, gun.transform.position); // the revolver lies to the right, the rounds to the left
        Key(KeyCode.F, 2);
        Assert.Same(gun.P, player.pickedUp);
        LookAt(player, box.transform.position);
        // Three presses take three rounds: the gun goes from 0 to 3 and the box down to 9.
        for (int i = 0; i < 3; i++) Key(KeyCode.R); // a round a press
        Assert.Equal(3f, gun.ammo.GetAmmo());
        Assert.Equal(9f, box.GetAmmo());
        Key(KeyCode.Mouse0);
        Assert.Equal(2f, gun.ammo.GetAmmo());
        Assert.True(gun.ActuallyShotTime > 0f);
    }

    // Carried, the heavy can fades in the crosshair's weight image (and mainscript.Update runs through without an exception).
    [Fact]
    public void TheJerrycanPoursPetrolIntoTheCar()
    {
        var player = NewGame();
        var can = Near<tankscript>("gascan");
        LookAt(player, can.transform.position); // the jerrycan is behind
        var exceptions = new List<string>();
        // Registered before the pickup, so exceptions raised while the can is carried are caught.
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception) exceptions.Add(m); };
        Key(KeyCode.F, 2);
        // The weight image fades in above alpha 0.
        Assert.True(menuhandler.s.GCPickups[0].color.a > 0f);
        Look("Mouse Y", 40f);
        Look("Mouse X", 180f);
        var car = StartCar(); // 10 m ahead, its filler cap at the back
        while (car.transform.position.z - player.transform.position.z > 2.9f) Key(KeyCode.W, 5); // the can's weight slows him
        Engine.Frames(30); // come to a stop, look down at the cap
        var tank = car.Tank; // a part in the tank slot
        Vector3 eye = player.Cam.transform.position, cap = tank.TC[0].transform.position;
        // Pitch the view by the difference between FyRot and the angle down to the cap; an eye 1 m
        // above the cap and 1 m before it gives 45°.
        Look("Mouse Y", player.FyRot - Mathf.Atan2(eye.y - cap.y, cap.z - eye.z) * Mathf.Rad2Deg);
        float before = tank.F.GetAmount(), inCan = can.F.GetAmount();
        Key(KeyCode.Mouse0, 120);
        Assert.True(tank.F.GetAmount() - before > 0.5f);
        // To three decimals, what leaves the can is exactly what enters the tank.
        Assert.Equal(inCan - can.F.GetAmount(), tank.F.GetAmount() - before, 3);
        Assert.Empty(exceptions);
    }

    [Fact]
    public void ACigaretteSmokedToTheButtCostsALittleHealth()
    {
        var player = NewGame();
        // Spawned 1 m in front of the player.
        var pack = Spawn<ammoscript>(itemdatabase.i.cigi, player.transform.position + player.transform.forward);
        mainscript.s.PostSpawn(pack.gameObject);
        pack.SetIntAmmo(20); // full, as the shelves' loot fills it
        Engine.Frames(30);
        LookAt(player, pack.transform.position);
        Key(KeyCode.F, 2);
        Key(KeyCode.E); // one out of the pack, into the mouth
        var cigarette = player.weared[(int)wearableType.Mouth].GetComponent<ediblescript>();
        // Two runs of 1300 frames make 2600 frames, which the comment below puts at 52 s, or 0.02
        // s a frame.
        Key(KeyCode.CapsLock, 1300);
        Assert.True(player.survival.toHp < 0f); // the smoke's cost, on its way to the health (that heals as well)
        Key(KeyCode.CapsLock, 1300); // drawn on for 52 s in all
        Engine.Frames(100);
        // Smoked to the butt, the cigarette has no hp left.
        Assert.Equal(0f, cigarette.hp);
        Assert.False(player.died);
        Assert.True(player.survival.hp > 90f);
    }
}
