using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's physics and animation as a player meets them at the start: a jump comes down, a dropped item
// lies on the ground, a steered car turns, a melee swing's animation events make its hit.
public class PhysicsTests : GameTest
{
    [Fact]
    public void AJumpComesBackDownToTheGround()
    {
        var player = NewGame();
        float ground = player.transform.position.y, top = ground;
        Key(KeyCode.Space);
        // Keep the highest point reached during the 40 frames.
        for (int i = 0; i < 40; i++) { Engine.Frame(); top = Mathf.Max(top, player.transform.position.y); }
        Assert.True(top - ground > 0.5f);
        Engine.Frames(40);
        // Back on the ground to three decimals, and the ground sensor agrees.
        Assert.Equal(ground, player.transform.position.y, 3);
        Assert.True(player.grounded.sensed);
    }

    [Fact]
    public void AfterADuckTheEyeIsBackAtItsHeight()
    {
        var player = NewGame();
        // Let the player settle before the eye height is read.
        Engine.Frames(30);
        float eye = player.Cam.transform.position.y;
        Input.Hold(KeyCode.LeftControl, 60); // the feet ball is off while ducked, the body asleep on the ground
        Engine.Frames(170);
        Assert.Equal(eye, player.Cam.transform.position.y, 2);
    }

    [Fact]
    public void TheBreadDroppedFromTheHandComesToRestOnTheTerrain()
    {
        var player = NewGame();
        var bread = Near<pickupable>("zsemle");
        LookAt(player, bread.transform.position);
        Key(KeyCode.F, 2);
        Look("Mouse Y", 40f); // held up before the eyes
        float held = bread.transform.position.y;
        Key(KeyCode.F); // let go
        Assert.Null(player.pickedUp);
        Engine.Frames(100);
        Vector3 at = bread.transform.position;
        // Of everything the ray hits from 1 m above down over 3 m, only the terrain is taken.
        float terrain = Physics.RaycastAll(at + Vector3.up, Vector3.down, 3f).Single(h => h.collider.name == "Terrain").point.y;
        Assert.True(held - at.y > 0.5f);
        Assert.Equal(terrain, bread.GetComponent<Collider>().bounds.min.y, 2);
        // At rest, the velocity is exactly zero.
        Assert.Equal(Vector3.zero, bread.RB.velocity);
    }

    [Fact]
    public void TheStartCarSteeredWithATurnsItsHeading()
    {
        var player = NewGame();
        var car = StartCar();
        Key(KeyCode.W, 130); // to the car, in, engine on, handbrake off, first gear
        Engine.Frames(50);
        Key(KeyCode.E);
        Key(KeyCode.I, 40);
        Key(KeyCode.Space);
        Input.Hold(KeyCode.LeftControl, 12);
        Engine.Frames(6);
        Key(KeyCode.Alpha1);
        Engine.Frames(6);
        float heading = car.transform.eulerAngles.y;
        Input.Hold(KeyCode.A, 150);
        Key(KeyCode.W, 150);
        // DeltaAngle is signed in −180..180; below −30 means turned more than 30° to the left.
        Assert.True(Mathf.DeltaAngle(heading, car.transform.eulerAngles.y) < -30f); // to the left
        // Every wheel still touches the ground after the turn.
        Assert.All(car.WHSteer.Concat(car.WHDriven), w => Assert.True(w.isGrounded));
    }

    [Fact]
    public void AMeleeSwingAtABreakableBreaksIt()
    {
        var player = NewGame();
        var crowbar = Object.FindObjectsOfType<meleeweaponscript>().Single(m => m.name == "crowbar(Clone)");
        var jug = Object.FindObjectsOfType<breakablescript>().Single(b => b.name == "kocsog(Clone)");
        LookAt(player, crowbar.transform.position);
        Key(KeyCode.F, 2);
        Key(KeyCode.Tab); // into the right hand
        Assert.Same(crowbar.p, player.inHandP);
        LookAt(player, jug.transform.position);
        while (Vector3.ProjectOnPlane(jug.transform.position - player.transform.position, Vector3.up).magnitude > 1f) Key(KeyCode.W, 3);
        Engine.Frames(20);
        LookAt(player, jug.transform.position);
        Key(KeyCode.Mouse0); // the swing's AttackStart event starts the hit
        Engine.Frames(20);
        // Unity's == reports a destroyed object as null; Assert.Null checks the bare reference and
        // would not.
        Assert.True(jug == null);
        // The jug breaks into 11 pieces.
        Assert.Equal(11, Object.FindObjectsOfType<gibscript>().Count(g => g.name.StartsWith("kocsogGib")));
        Assert.False(player.meleeWeaponHandle.isAttacking); // and AttackEnd ends it
    }
}
