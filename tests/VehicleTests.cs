using System.Linq;
using UnityEngine;
using Xunit;

// The vehicles of a new game, as a player uses them: the start car's lights, meters, doors, horn, plate and tank; the bike,
// the sled, the trailer and the bus that stand about the start house.
public class VehicleTests : GameTest
{
    // Turned towards a point and walked up to it until this close (on the ground's plane).
    static void WalkTo(fpscontroller player, Vector3 at, float stop)
    {
        Vector3 d = at - player.transform.position;
        // Atan2(x, z) is the heading from +z in degrees; DeltaAngle takes the short way, so from
        // 350° to 10° is a 20° turn.
        Look("Mouse X", Mathf.DeltaAngle(player.Cam.transform.eulerAngles.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg));
        // At most 100 steps of 3 frames, measured on the ground plane.
        for (int i = 0; i < 100 && new Vector2(at.x - player.transform.position.x, at.z - player.transform.position.z).magnitude > stop; i++)
            Key(KeyCode.W, 3);
        Engine.Frames(30);
    }

    // Walked up to the start car from behind and sat in the driver's seat (as DriveTests).
    static carscript SitInStartCar()
    {
        // 130 frames of W from the spawn reach the car, and 50 more let the player stop before E.
        Key(KeyCode.W, 130);
        Engine.Frames(50);
        Key(KeyCode.E);
        Assert.True(StartCar().isPlayerDriving);
        return StartCar();
    }

    static void StartAndGo(int frames)
    {
        Key(KeyCode.I, 40);
        Key(KeyCode.Space); // the handbrake off
        Input.Hold(KeyCode.LeftControl, 12);
        Engine.Frames(6);
        // Alpha1 is pressed 6 frames into LeftControl's 12-frame hold, so both are down together.
        Key(KeyCode.Alpha1);
        Engine.Frames(6);
        Key(KeyCode.W, frames);
    }

    /// <summary>
    /// Single throws unless exactly one slot has that name, and an empty slot's null part throws
    /// here.
    /// </summary>
    static T Part<T>(carscript car, string slot) where T : Component
        => car.GetComponentsInChildren<partslotscript>().Single(s => s.name == "Slot_" + slot).part.GetComponentInChildren<T>();

    [Fact]
    public void LTurnsTheHeadlightsOnAndToHighBeam()
    {
        NewGame();
        var car = SitInStartCar();
        var lamps = car.headlights.Select(s => s.part.p.headlight).ToArray();
        Assert.NotEmpty(lamps);
        Key(KeyCode.L);
        Engine.Frames(30);
        // First press: state 1 at intensity 1, with state 2's light off.
        Assert.All(lamps, h => Assert.True(h.currentState == 1 && h.states[1].L.enabled && h.states[1].L.intensity == 1f && !h.states[2].L.enabled));
        Key(KeyCode.L);
        Engine.Frames(30);
        // Second press: state 2 at intensity 2, with state 1's light off.
        Assert.All(lamps, h => Assert.True(h.currentState == 2 && h.states[2].L.intensity == 2f && !h.states[1].L.enabled));
    }

    [Fact]
    public void TheSpeedometerFollowsTheCarsSpeed()
    {
        NewGame();
        var car = SitInStartCar();
        var meter = car.kmhmeters[0].slots[0].part.p.meter;
        StartAndGo(100);
        var speed = meter.mutatok.Single(m => m.tipus == "speed");
        Assert.True(car.speed > 10f);
        Assert.InRange(speed.value, car.speed - 1f, car.speed + 1f); // read in the frame before the last
        Assert.True(speed.mutato.mutato.localEulerAngles.z > 1f); // the needle has turned off its stop
    }

    [Fact]
    public void ADoorOpensAndClosesWithE()
    {
        var player = NewGame();
        var car = StartCar();
        var hinge = Part<door_rot>(car, "fldoor"); // the front left door, hinged at its front edge
        var panel = hinge.transform.GetChild(0);
        // 1.3 m out on the car's left, the side of the front left door.
        WalkTo(player, panel.position - car.transform.right * 1.3f, 0.3f);
        LookAt(player, panel.position);
        Key(KeyCode.E);
        Engine.Frames(60);
        // A state of 1 is open and -1 is shut; more than 60° off the car's forward counts as open,
        // under 1° as shut.
        Assert.Equal(1f, hinge.state);
        Assert.True(Vector3.Angle(car.transform.forward, hinge.transform.forward) > 60f);
        LookAt(player, panel.position);
        Key(KeyCode.E);
        Engine.Frames(60);
        Assert.Equal(-1f, hinge.state);
        Assert.True(Vector3.Angle(car.transform.forward, hinge.transform.forward) < 1f);
    }

    [Fact]
    public void HHornsWithItsClipAtThePitchOfTheDaysTemperature()
    {
        NewGame();
        var car = SitInStartCar();
        Key(KeyCode.H, 10);
        Assert.True(car.SHornSound.isPlaying);
        Assert.True(car.SHornSound.clip.samples > 0);
        // A minimum above 0 keeps a zero pitch from passing the range check.
        Assert.InRange(car.SHornSound.pitch, car.HornPitchMin, car.HornPitchMax);
        Assert.True(car.HornPitchMin > 0f);
    }

    // The fuel tank is a part of its own: set off, it takes only itself, and the car runs on without it.
    [Fact]
    public void ABlastThatSetsTheTankOffLeavesTheCar()
    {
        NewGame();
        var car = StartCar();
        var tank = car.Tank;
        tank.TryExplode(1000f, false);
        // Unity destroys objects at the end of a frame, so frames pass before the checks.
        Engine.Frames(2);
        Assert.True(tank == null);
        Assert.True(car != null && car.tankslot.part == null);
        Assert.True(car.Tank == null);
    }

    // The start car's body is rusty: the wire brush, scrubbed over the roof (which hands it the body's wear), mends it a step.
    [Fact]
    public void AWornPartIsRepairedWithTheWireBrush()
    {
        var player = NewGame();
        var car = StartCar();
        // At least 3, so there is a step down to make.
        int rust = car.condition.state;
        Assert.True(rust >= 3);
        var brush = Object.FindObjectsOfType<drotkefescript>().Single(d => d.GetComponent<pickupable>() != null);
        WalkTo(player, brush.transform.position, 1.1f);
        LookAt(player, brush.transform.position);
        Key(KeyCode.F, 2);
        Key(KeyCode.Tab); // into the right hand
        var roof = car.GetComponentInChildren<partconditionforward>();
        WalkTo(player, roof.transform.position + car.transform.right * 1.2f, 0.2f); // on the passenger's side
        LookAt(player, roof.transform.position + car.transform.right * 0.6f);
        // Mouse0's 300 frames outlast the 250 of scrubbing (50 moves of 5 frames).
        Input.Hold(KeyCode.Mouse0, 300);
        for (int i = 0; i < 50; i++) { Input.SetAxis("Mouse X", i % 2 == 0 ? 4f : -4f, 5); Engine.Frames(5); } // scrubbed to and fro
        Assert.True(car.condition.state < rust); // mended a step or more
    }

    // The plate's number and the car last driven come back with a saved game.
    [Fact]
    public void ThePlatesTextIsSavedAndLoaded()
    {
        NewGame();
        var car = SitInStartCar();
        string number = Part<rendszamscript>(car, "rearbumper").text.text;
        // Three capital letters, a dash and three digits, for example ABC-123.
        Assert.Matches("^[A-Z]{3}-[0-9]{3}$", number);
        // Escape, then two frames for the pause menu to open.
        Input.Hold(KeyCode.Escape);
        Engine.Frames(2);
        var save = menuhandler.s.saveScreen;
        menuhandler.s.PressedSaveLoad();
        save.InputFieldSaveName.text = "plate";
        Engine.Frames(1);
        save.PressedSave();
        // The save records the car being driven as its currentCar.
        Assert.Equal(car.carType, (itemdatabase.CarType)savedatascript.s.data.properties.currentCar);
        save.PressedBack();
        menuhandler.s.PressedMainMenu();
        Engine.Frames(3);
        menuhandler.s.PressedSaveLoad();
        save = menuhandler.s.saveScreen;
        // The first slot is loaded, so it must be the save just made.
        save.SelectSlot(0);
        save.PressedLoad();
        // 30 frames for the loaded game to build before the plate is read.
        Engine.Frames(30);
        Assert.Equal(number, Part<rendszamscript>(StartCar(), "rearbumper").text.text);
    }

    [Fact]
    public void TheBikeMovesWhenPedalled()
    {
        var player = NewGame();
        var bike = Object.FindObjectsOfType<bikepedalscript>().Single();
        WalkTo(player, bike.seat.transform.position, 1.2f);
        LookAt(player, bike.seat.transform.position);
        Key(KeyCode.E);
        Assert.True(bike.seat.inUse);
        Vector3 from = bike.transform.position;
        Key(KeyCode.W, 100);
        // More than 2 m along the bike's own forward.
        Assert.True(Vector3.Dot(bike.transform.position - from, bike.transform.forward) > 2f);
        Assert.False(bike.GetComponentInParent<carscript>().Engine.running); // by the legs alone
    }

    // Standing beside the bike, F at its handlebar takes it: W walks it ahead, D steers it round a bend.
    [Fact]
    public void TheBikeIsWalkedByItsHandlebar()
    {
        var player = NewGame();
        var bar = Object.FindObjectsOfType<pushgripable>().Single();
        var bike = bar.car;
        // 0.8 m to the bike's right, beside the handlebar.
        WalkTo(player, bar.transform.position + bike.transform.right * 0.8f, 0.2f);
        LookAt(player, bar.transform.position);
        Key(KeyCode.F);
        Assert.Same(bar, player.pushgrip);
        Vector3 from = bike.transform.position, ahead = bike.transform.forward;
        Key(KeyCode.W, 150);
        Assert.True(Vector3.Dot(bike.transform.position - from, ahead) > 2f);
        // D stays held through the 80 frames of W, so the bike is steered while it is walked.
        Input.Hold(KeyCode.D, 80);
        Key(KeyCode.W, 80);
        // A positive angle about up is a turn to the right, here more than 45°.
        Assert.True(Vector3.SignedAngle(ahead, bike.transform.forward, Vector3.up) > 45f);
        Assert.True(player.pushgripping);
    }

    // The sled's sound, started as it is sat on, lasts while it slides.
    [Fact]
    public void TheSledSoundsWhileItSlides()
    {
        var player = NewGame();
        var sled = Object.FindObjectsOfType<szankoScript>().Single();
        WalkTo(player, sled.seats[0].transform.position, 1.2f);
        LookAt(player, sled.seats[0].transform.position);
        Key(KeyCode.E);
        Assert.True(sled.seats[0].inUse);
        Key(KeyCode.W, 60);
        Assert.True(sled.source.isPlaying);
    }

    [Fact]
    public void TheTrailerFollowsTheCarItIsHitchedTo()
    {
        var player = NewGame();
        var trailer = Object.FindObjectsOfType<utanfutoscript>().Single();
        var grip = trailer.GetComponent<tosaveitemscript>().attachable;
        var car = StartCar();
        // The first leg goes round to 1.5 m in front of the grip, so the second comes at it
        // straight.
        WalkTo(player, grip.transform.position + trailer.transform.forward * 1.5f, 0.3f); // in front of the trailer, which it follows
        WalkTo(player, grip.transform.position, 1.5f);
        LookAt(player, grip.transform.position);
        Key(KeyCode.F, 2); // pick up the grip: the trailer comes along
        Assert.Same(grip.GetComponent<pickupable>(), player.pickedUp);
        var hook = car.GetComponentInChildren<attachTargetscript>();
        WalkTo(player, hook.transform.position, 1.6f);
        LookAt(player, hook.transform.position);
        Key(KeyCode.F, 2); // hitch it
        Assert.True(grip.attached);
        // The trailer takes the car's rearlights component as its own.
        Assert.Same(car.GetComponent<rearlights>(), trailer.rear); // its lights show the car's
        var seat = car.GetComponentInChildren<seatscript>();
        WalkTo(player, seat.transform.position - car.transform.forward * 1.5f, 0.3f);
        LookAt(player, seat.transform.position);
        Key(KeyCode.E);
        Assert.True(car.isPlayerDriving);
        Vector3 from = trailer.transform.position;
        StartAndGo(100);
        Assert.True(Vector3.Dot(trailer.transform.position - from, car.transform.forward) > 3f);
        // After the drive the grip stays within 0.1 m of the hook.
        Assert.InRange((grip.transform.position - hook.transform.position).magnitude, 0f, 0.1f);
    }

    // With this seed the bus's spot was on a slope, higher than the house: the yard is level, and it stands on its wheels.
    [Fact]
    public void TheBusStandsOnItsWheelsAtTheStartHouse()
    {
        // The seed fixes the bus's spot; another seed may not put it on the slope.
        NewGame("4242");
        Engine.Frames(70);
        var bus = Object.FindObjectsOfType<busdoorscripts>().Single();
        Assert.All(bus.GetComponentsInChildren<WheelCollider>(), w => Assert.True(w.isGrounded));
    }

    // The trailer turns about its grip on its wheels: let go, its nose rests on the ground; taken again and put to the
    // hook, it hitches, its wheels on the ground.
    [Fact]
    public void TheTrailersGripLetGoAndTakenAgainHitches()
    {
        var player = NewGame();
        var trailer = Object.FindObjectsOfType<utanfutoscript>().Single();
        var grip = trailer.GetComponent<tosaveitemscript>().attachable;
        WalkTo(player, grip.transform.position + (trailer.transform.forward + trailer.transform.right) * 1.5f, 0.3f); // round the trailer
        WalkTo(player, grip.transform.position, 1.5f);
        LookAt(player, grip.transform.position);
        Key(KeyCode.F, 2);
        Key(KeyCode.F); // let go
        // 50 frames to fall and rest; the grip has moved, so it is looked at again.
        Engine.Frames(50);
        LookAt(player, grip.transform.position);
        Key(KeyCode.F, 2); // taken again
        Assert.Same(grip.GetComponent<pickupable>(), player.pickedUp);
        var hook = StartCar().GetComponentInChildren<attachTargetscript>();
        WalkTo(player, hook.transform.position, 1.6f);
        LookAt(player, hook.transform.position);
        Key(KeyCode.F, 2); // hitch it
        Assert.True(grip.attached);
        Engine.Frames(20);
        Assert.All(trailer.wheels, w => Assert.True(w.isGrounded));
    }

    [Fact]
    public void ABusDoorOpens()
    {
        var player = NewGame();
        var bus = Object.FindObjectsOfType<busdoorscripts>().Single();
        var button = bus.doors[0].UBoth[0];
        // 1.2 m to the bus's right of the button.
        WalkTo(player, button.transform.position + bus.transform.right * 1.2f, 0.3f);
        LookAt(player, button.transform.position);
        Key(KeyCode.E);
        Engine.Frames(60);
        Assert.True(bus.doors[0].Bopened);
        // Each door must be open 80 to 90° from shut, either way round.
        Assert.All(bus.doors[0].doors, d => Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, d.transform.localEulerAngles.y)), 80f, 90f));
    }

    // A spare bus headlight (the part a saved bus's headlights are loaded back from) fits the bus's empty headlight slot.
    [Fact]
    public void ASpareHeadlightFitsTheBusWhoseOwnCameOff()
    {
        var player = NewGame();
        // 20 m along x and 2 m up from the player, clear of the start house.
        var bus = Spawn<carscript>(itemdatabase.i.bus01full, player.transform.position + new Vector3(20f, 2f, 0f));
        Engine.Frames(30);
        var slot = bus.headlights[0];
        // UnCraft must report that the headlight came off.
        Assert.True(slot.UnCraft(false));
        var spare = Spawn<partscript>(itemdatabase.i.busheadlight, slot.transform.position + Vector3.up);
        Engine.Frames(2);
        Assert.True(slot.CanCraft(spare));
    }
}
