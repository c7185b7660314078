using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The creatures of a game started as the start builds it (Player.SceneBuilder): the NPC and the rabbit that the roadside
// buildings' spawners hand out, what their senses hear, the vulture over the map, and the birds.
public class WildlifeTests : GameTest
{
    // An NPC 8 m ahead, its back to the player, hears him hum (CapsLock), looks at him and turns to him.
    [Fact]
    public void AnNpcHearsThePlayerHumAndTurnsToHim()
    {
        var player = NewGame().transform;
        // Spawned 8 m along +z, so the NPC has to turn round before its forward lies within 20° of
        // the line back to the player.
        var npc = Spawn<newAiScript>(itemdatabase.i.munkas01, player.position + new Vector3(0f, 0f, 8f));
        // The hum is held for the same 150 frames that are run next.
        Input.Hold(KeyCode.CapsLock, 150);
        Engine.Frames(150);
        Assert.Equal(newAiScript.aiState.look, npc.state);
        Assert.Same(player, npc.targetPlayer);
        // An angle under 20° means it faces the player, not merely that it has noticed him.
        Assert.True(Vector3.Angle(npc.transform.forward, player.position - npc.transform.position) < 20f);
    }

    // A rabbit 3 m beside the player hears his running steps and flees.
    [Fact]
    public void ARabbitFleesFromThePlayersRunningSteps()
    {
        var player = NewGame().transform;
        var rabbit = Spawn<aiscript>(itemdatabase.i.nyul, player.position + new Vector3(3f, 0f, 0f));
        // Fifty quiet frames first: the rabbit must not flee from the player just being near, so
        // any flight below comes from the steps.
        Engine.Frames(50);
        Assert.NotEqual(aiscript.aiState.flee, rabbit.state);
        // Shift is held for the 60 frames that W is pressed, so the steps are running rather than
        // walking.
        Input.Hold(KeyCode.LeftShift, 60);
        Key(KeyCode.W, 60);
        Assert.Equal(aiscript.aiState.flee, rabbit.state);
    }

    // In a peaceful game a building's creature spawner never hands out the NPC (humanmonster), only rabbits.
    [Fact]
    public void APeacefulGameSpawnsNoNpc()
    {
        // The setting has to be ticked in the menu before NewGame, so that it applies to the game
        // started next.
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        menuhandler.s.OpenMenuWindow(2);
        gamemodesettingsscript.s.toggles[1].toggle.OnPointerClick(null); // peaceful enemies
        NewGame();
        // Passing true includes inactive objects, so the spawner is found even while its building
        // is inactive.
        var spawner = Object.FindObjectsOfType<newRandomStuffSpawnScript>(true).First(s => s.name == "Creature");
        // Thirty tries, so that an NPC would very likely turn up if the peaceful setting let one
        // through.
        for (int i = 0; i < 30; i++) spawner.Spawn();
        Engine.Frames(2);
        Assert.Empty(Object.FindObjectsOfType<newAiScript>());
        Assert.NotEmpty(Object.FindObjectsOfType<nyulscript>());
    }

    // A hungry vulture finds a rabbit 40 m off by its smell, flies to it and eats: its food goes up.
    [Fact]
    public void AVultureFindsFoodAndEats()
    {
        NewGame();
        var v = Object.FindObjectOfType<vultureAI>();
        // Food is set low to 10, so the vulture goes looking for something to eat.
        v.food = 10f;
        var ground = v.transform.position + Vector3.down * 30f;
        var rabbit = Spawn<smellsourcescript>(itemdatabase.i.nyul, ground + new Vector3(40f, 0f, 0f));
        // The loop stops on the first eating frame, so the food read below is taken at the start
        // of the meal; it gives up after 1500 frames.
        for (int i = 0; i < 1500 && !v.stateEat; i++) Engine.Frames(1);
        Assert.True(v.stateEat);
        Assert.Same(rabbit, v.selectedSmell);
        Assert.True((v.transform.position - rabbit.transform.position).magnitude < 3f);
        float food = v.food;
        Engine.Frames(50);
        Assert.True(v.food > food + 5f);
    }

    // Birds fly over the start house, near the player, from one point to the next.
    [Fact]
    public void BirdsFlyNearThePlayer()
    {
        var player = NewGame().transform;
        Engine.Frames(50);
        var bird = Object.FindObjectsOfType<randomFlyer>().OrderBy(b => (b.transform.position - player.position).magnitude).First();
        Assert.InRange((bird.transform.position - player.position).magnitude, 5f, 60f);
        Assert.True(bird.transform.position.y > player.position.y + 2f);
        var was = bird.transform.position;
        Engine.Frames(100);
        Assert.True((bird.transform.position - was).magnitude > 1f);
    }

    // Two NPCs, 5 m and 20 m from the humming player: the near one hears the hum louder.
    [Fact]
    public void AHumIsHeardLouderNearThanFar()
    {
        var player = NewGame().transform;
        var near = Spawn<newAiScript>(itemdatabase.i.munkas01, player.position + new Vector3(5f, 0f, 0f)).senses;
        var far = Spawn<newAiScript>(itemdatabase.i.munkas01, player.position + new Vector3(-20f, 0f, 0f)).senses;
        Input.Hold(KeyCode.CapsLock, 100);
        Engine.Frames(100);
        // Only stimuli within 0.5 m of the player count. Max throws on an empty sequence, so an
        // NPC that heard nothing fails the test.
        float Heard(sensoryscript s) => s.stimuls.Where(st => (st.pos - player.position).magnitude < 0.5f).Max(st => st.value);
        // The 0.1 margin keeps a near-tie from passing.
        Assert.True(Heard(near) > Heard(far) + 0.1f, $"near {Heard(near)}, far {Heard(far)}");
    }
}
