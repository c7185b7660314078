using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The creatures and ambience of a game started as the start builds it (Player.SceneBuilder): the map's tumbleweeds,
// and what the night brings (the creature behind the player, the horror sound).
public class CreatureJobTests : GameTest
{
    // The map's spawner puts tumbleweeds on the ground near the player; the wind rolls them away from where they came.
    [Fact]
    public void TumbleweedsSpawnNearThePlayerAndTheWindRollsThem()
    {
        NewGame();
        // A thousand frames give the spawner time to place weeds and the wind time to move at
        // least one.
        Engine.Frames(1000);
        var weeds = Object.FindObjectsOfType<thumbleweedScript>();
        Assert.NotEmpty(weeds);
        var player = mainscript.s.player.transform.position;
        foreach (var w in weeds)
        {
            Assert.Contains(w, menuhandler.s.currentMainMap.thumbleweeds[0].thumbleweeds);
            Assert.InRange((w.transform.position - player).magnitude, 20f, 200f);
        }
        // Only one weed has to have moved more than a metre from its saved start; the others may
        // not have met a gust yet.
        Assert.Contains(weeds, w => (w.transform.position - w.GetComponent<tosaveitemscript>().startPos).magnitude > 1f);
    }

    // A tumbleweed rests on the ground until a gust: the ball rolls downwind, slowed only by its drag.
    [Fact]
    public void ATumbleweedRollsMoreThanAMetreDownwindInAGust()
    {
        NewGame();
        thumbleweedScript w = null;
        // Waits up to 3000 frames for a weed caught in a gust; if none is found, w stays null and
        // the next line throws.
        for (int i = 0; i < 3000 && w == null; i++)
        {
            Engine.Frames(1);
            w = System.Array.Find(Object.FindObjectsOfType<thumbleweedScript>(), t => t.windLiveTime > 0f);
        }
        Vector3 from = w.transform.position;
        while (w.windLiveTime > 0f) Engine.Frames(1);
        // Only travel along the wind's direction counts, so sideways drift does not pass the test.
        Assert.True(Vector3.Dot(w.transform.position - from, w.wind.normalized) > 1f);
    }

    // A tumbleweed let go at rest on a slope of the terrain rolls down it.
    [Fact]
    public void ATumbleweedLetGoOnASlopeRollsDownIt()
    {
        NewGame();
        RaycastHit hit = default;
        // Scans a 100 by 100 grid 4 m apart from -200 to 196 on x and z, e.g. i = 101 gives (-196,
        // -196), and stops at the first terrain hit steeper than 15°.
        for (int i = 0; i < 10000 && (hit.collider?.name != "Terrain" || Vector3.Angle(hit.normal, Vector3.up) < 15f); i++)
            Physics.Raycast(new Vector3(i % 100 * 4f - 200f, 1000f, i / 100 * 4f - 200f), Vector3.down, out hit);
        // Placed half a metre out along the normal so the ball starts clear of the slope.
        var w = Object.Instantiate(menuhandler.s.currentMainMap.thumbleweeds[0].prefab, hit.point + hit.normal * 0.5f, Quaternion.identity);
        Engine.Frames(200);
        // The normal's horizontal part points downhill, so moved is measured along the fall line
        // and must exceed 2 m.
        Vector3 moved = w.transform.position - hit.point, down = new Vector3(hit.normal.x, 0f, hit.normal.z).normalized;
        Assert.True(Vector3.Dot(moved, down) > 2f);
    }

    // On the night its spawner (and mainscript) picked, the creature comes 20 to 40 m behind the player, facing him; the horror sound plays.
    [Fact]
    public void OnItsNightACreatureComesBehindThePlayerAndTheHorrorSoundPlays()
    {
        NewGame();
        var spawner = mainscript.s.player.GetComponentInChildren<fedospawnscript>();
        spawner.selectedNight = 1;
        spawner.chance = 1f;
        // mainscript's own night is private and set by reflection; both it and the spawner must
        // say night 1.
        typeof(mainscript).GetField("selectedNight", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mainscript.s, 1); // the horror's night
        settingsscript.s.S.BDevMode = true;
        Input.Hold(KeyCode.F3, 600);
        // Stops at the first frame este is set, within the 600 frames F3 is held.
        for (int i = 0; i < 600 && !napszakvaltakozas.s.este; i++) Engine.Frames(1);
        Engine.Frames(2);

        var fedo = Object.FindObjectOfType<fedoscript>();
        Assert.NotNull(fedo);
        var player = mainscript.s.player.transform;
        Assert.Same(spawner.transform, fedo.spawner);
        // Only the z difference is checked: the creature must have 20 to 40 m less z than the
        // player.
        Assert.InRange(player.position.z - fedo.transform.position.z, 20f, 40f);
        Assert.True(Vector3.Angle(fedo.transform.forward, player.position - fedo.transform.position) < 1f);
        Assert.True(mainscript.s.player.Shorror.isPlaying);
    }
}
