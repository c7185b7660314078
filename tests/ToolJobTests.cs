using System.Linq;
using UnityEngine;
using Xunit;

// The tools and things around the start house, as a player meets them: drinking, gluing, pushing, climbing, cleaning,
// the BB gun, the metal detector, the compass and the clock, a lamp, and loot that differs from game to game.
public class ToolJobTests : GameTest
{
    // Turned level towards a place and walked till it is this far ahead.
    static void WalkTo(fpscontroller player, Vector3 at, float dist)
    {
        // The target is raised to eye height, so the view turns level and not up or down.
        LookAt(player, new Vector3(at.x, player.Cam.transform.position.y, at.z));
        // Distance is taken on the ground plane only, so a target's height never keeps the walk
        // going.
        float Left() => new Vector2(at.x - player.transform.position.x, at.z - player.transform.position.z).magnitude;
        // The loop is capped at 150 steps: a blocked path ends it, and the caller's asserts fail
        // instead.
        for (int i = 0; i < 150 && Left() > dist; i++) { Key(KeyCode.W); Engine.Frames(3); } // short steps: no overshoot
        Engine.Frames(20); // the head stops bobbing
    }

    static pickupable PickUp(fpscontroller player, pickupable p)
    {
        WalkTo(player, p.transform.position, 1.1f);
        LookAt(player, p.transform.position);
        Key(KeyCode.F, 2);
        // A wrong aim fails here rather than in a later assert.
        Assert.Same(p, player.pickedUp);
        return p;
    }

    [Fact]
    public void TheBeerQuenchesThirst()
    {
        var player = NewGame();
        var beer = Near<tankscript>("beer");
        WalkTo(player, new Vector3(0f, 0f, beer.transform.position.z), 0.3f); // round the computer on the floor
        PickUp(player, beer.GetComponent<pickupable>());
        Look("Mouse Y", 40f); // up, off the ground
        player.survival.water = 50f; // thirsty
        Key(KeyCode.Mouse0, 100);
        Assert.Equal(0f, beer.F.GetAmount(), 3); // the whole bottle
        // toDrink is counted too, since water taken may still be waiting there; passing 50.3 needs
        // more than 0.3 gained.
        Assert.True(player.survival.water + player.survival.toDrink > 50.3f);
    }

    [Fact]
    public void GGluesTheHookToItsPlate()
    {
        var player = NewGame();
        var hook = Near<attachablescript>("attachable01");
        // Single throws unless exactly one target is off a car.
        var plate = Object.FindObjectsOfType<attachTargetscript>().Single(t => t.GetComponentInParent<carscript>() == null); // on the wall to the back left (not a car's tow hook)
        WalkTo(player, hook.transform.position, 1.2f);
        PickUp(player, hook.GetComponent<pickupable>());
        WalkTo(player, plate.transform.position, 1.5f);
        LookAt(player, plate.transform.position);
        Key(KeyCode.G);
        Assert.Null(player.pickedUp);
        Assert.True(hook.attached);
        Assert.Same(plate, hook.target);
        Engine.Frames(50);
        Assert.True(Vector3.Distance(hook.transform.position, plate.target.position) < 0.05f); // it stays there
    }

    [Fact]
    public void TheBarrelMovesWhenPushed()
    {
        var player = NewGame();
        var barrel = Near<pushablescript>("barrel");
        WalkTo(player, barrel.transform.position, 1.5f);
        LookAt(player, barrel.transform.position);
        Vector3 before = barrel.transform.position, away = (before - player.transform.position).normalized;
        Key(KeyCode.F, 30); // the push key
        Engine.Frames(30);
        // Only movement away from the player counts: at least 0.2 m along that line.
        Assert.True(Vector3.Dot(barrel.transform.position - before, away) > 0.2f);
        Assert.InRange(Vector3.Angle(barrel.transform.up, Vector3.up), 0f, 3f); // pushed high, it tipped and came back onto its base
    }

    [Fact]
    public void ThePlayerClimbsTheLadder()
    {
        var player = NewGame();
        var ladder = Object.FindObjectsOfType<ladderscript>().Single();
        WalkTo(player, ladder.transform.position, 0.4f); // into its trigger at its foot
        Look("Mouse Y", 10f); // up along it
        float y = player.transform.position.y;
        Key(KeyCode.W, 30);
        Assert.Same(ladder, player.TLadder);
        Assert.True(player.transform.position.y - y > 0.5f);
        // Up to 20 more climbs of 3 frames, stopping once 2.5 m above the start.
        for (int i = 0; i < 20 && player.transform.position.y - y < 2.5f; i++) Key(KeyCode.W, 3);
        Assert.InRange(ladder.transform.InverseTransformPoint(player.transform.position).z, -0.5f, 0.05f); // against its rails, not through them
    }

    [Fact]
    public void TheCleanerWashesTheDustOffTheWall()
    {
        var player = NewGame();
        var spray = Near<spricniscript>("jizzonit");
        var dust = Object.FindObjectsOfType<washtriggerscript>().Single(w => w.CleanProperty == itemdatabase.cleanProperty.dust);
        var stain = dust.GetComponent<destroysame>().same;
        WalkTo(player, spray.transform.position, 1.2f);
        PickUp(player, spray.GetComponent<pickupable>());
        Key(KeyCode.Tab); // into the right hand: it squirts where the eyes look
        WalkTo(player, dust.transform.position, 1.3f);
        LookAt(player, dust.transform.position);
        Key(KeyCode.Mouse0, 6); // a squirt cleans a third
        Engine.Frames(10);
        // Unity's == null is true once an object is destroyed, so one squirt must leave the dust
        // standing.
        Assert.True(dust != null && dust.repairValue > 0.3f);
        for (int i = 0; i < 2; i++) { Key(KeyCode.Mouse0, 6); Engine.Frames(10); }
        Assert.True(dust == null); // clean: the dust and its stain are gone
        Assert.True(stain == null);
    }

    [Fact]
    public void ABBShotHolesTheBeer()
    {
        var player = NewGame();
        var gun = Near<bbgunscript>("bbgun");
        var beer = Near<tankscript>("beer");
        PickUp(player, gun.GetComponent<pickupable>());
        Key(KeyCode.Tab); // into the right hand: it shoots where the eyes look
        float bbs = gun.w.ammo.GetAmmo();
        Input.Hold(KeyCode.R, 12); // R held, the mouse up: the barrel breaks open and cocks the spring
        Input.SetAxis("Mouse Y", 6f, 5);
        Engine.Frames(6);
        Input.SetAxis("Mouse Y", -6f, 5); // down: closed again
        Engine.Frames(8);
        // One cocking gives power 1; the shot must bring it back to 0 and use exactly one BB.
        Assert.Equal(1, gun.power);
        Assert.Equal(0f, gun.w.FRValue);
        LookAt(player, beer.transform.position);
        Key(KeyCode.Mouse0);
        Assert.Equal(bbs - 1f, gun.w.ammo.GetAmmo());
        Assert.Equal(0, gun.power);
        Assert.NotNull(beer.GetComponentInChildren<tankcapscript>()); // a hole it pours from
    }

    [Fact]
    public void TheMetalDetectorFindsBuriedGold()
    {
        var player = NewGame();
        var detector = Near<metalDetectorScript>("metalDetector");
        // The buried item nearest the world origin is taken, and it must be gold.
        var gold = Object.FindObjectsOfType<tosaveitemscript>().Where(t => t.buried).OrderBy(t => t.transform.position.sqrMagnitude).First();
        Assert.Equal("gold(Clone)", gold.name);
        // Layer mask 1 is Unity's Default layer alone; the ray starts 5 m above the gold and
        // reaches 5 m below it.
        Physics.Raycast(gold.transform.position + Vector3.up * 5f, Vector3.down, out var ground, 10f, 1);
        Assert.True(ground.point.y - gold.transform.position.y > 0.3f); // under the ground
        PickUp(player, detector.GetComponent<pickupable>());
        float pitch = player.FyRot; // held upright at this pitch, its coil scanning down
        Key(KeyCode.Mouse0); // on
        Assert.True(detector.enabled);
        // The best of 20 frames is kept, since the reading can change from frame to frame.
        float Scan() { float best = 0f; for (int i = 0; i < 20; i++) { Engine.Frames(1); best = Mathf.Max(best, detector.currentValue); } return best; }
        // Read before walking: away from the gold it must stay at zero.
        Assert.Equal(0f, Scan());
        WalkTo(player, gold.transform.position, 1.5f);
        // WalkTo levels the view; this turns it back to the pitch held at pickup.
        Look("Mouse Y", player.FyRot - pitch);
        float best = 0f; // swept over the place, step by step, as a player listens for the beep
        for (int i = 0; i < 30; i++) { Key(KeyCode.W); best = Mathf.Max(best, Scan()); }
        Assert.True(best > 0.05f);
    }

    [Fact]
    public void TheCompassPointsNorthAndTheClockShowsTheTime()
    {
        NewGame();
        var compass = Near<compassscript>("ww2compass");
        var clock = Near<clockscript>("clock01");
        Engine.Frames(100);
        Vector3 Flat(Vector3 v) => Vector3.ProjectOnPlane(v, Vector3.up);
        Assert.True(Vector3.Angle(Flat(compass.transform.forward), mainscript.s.magneticField.forward) > 90f); // it lies turned away
        Assert.True(Vector3.Angle(Flat(compass.meter.mutatok[0].mutato.mutato.forward), mainscript.s.magneticField.forward) < 2f);
        // The fraction of the day, wrapped into 0..1: a time of 0.9 with add 0.2 gives 0.1.
        float day = Mathf.Repeat(mainscript.s.GetCurrentTime() + clockscript.add, 1f);
        var hands = clock.meter.szamlapok[0].forgo.szamok;
        // At day 0.25 this hand stands at 180°; DeltaAngle compares through the 360° wrap.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(hands[0].T.localEulerAngles.z, day * 720f)) < 1f); // twice round a day
        // 8640 is 24 × 360: at day 0.25 it is 2160°, a whole number of turns, so 0°.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(hands[1].T.localEulerAngles.z, day * 8640f)) < 2f); // 24 times
    }

    [Fact]
    public void TheFlashlightTurnsOnAndOff()
    {
        var player = NewGame();
        var lamp = Near<headlightscript>("oldflashlight");
        var light = lamp.states[1].L;
        Assert.False(light.enabled);
        PickUp(player, lamp.GetComponent<pickupable>());
        Key(KeyCode.Mouse0);
        Engine.Frames(50);
        Assert.True(light.enabled);
        Assert.Equal(2f, light.intensity, 2);
        Key(KeyCode.Mouse0);
        Engine.Frames(50);
        Assert.False(light.enabled);
    }

    [Fact]
    public void TwoGamesGetDifferentLoot()
    {
        // Clones from 4.5 to 20 m from the player on the ground plane, each with its offset,
        // sorted so the find order does not matter.
        string Loot() => string.Join(",", Object.FindObjectsOfType<tosaveitemscript>()
            .Select(t => (t.name, at: Vector3.ProjectOnPlane(t.transform.position - mainscript.s.player.transform.position, Vector3.up)))
            .Where(t => t.name.EndsWith("(Clone)") && t.at.magnitude > 4.5f && t.at.magnitude < 20f).Select(t => t.name + t.at).OrderBy(n => n));
        NewGame("1");
        string first = Loot();
        Assert.Contains("gold", first); // buried
        // The second game is started from the main menu, like the first.
        Key(KeyCode.Escape);
        menuhandler.s.PressedMainMenu();
        Engine.Frames(10);
        NewGame("2");
        Assert.NotEqual(first, Loot());
    }
}

