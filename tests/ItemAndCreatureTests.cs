/*
 * Builds just enough of the scene by hand to drive two paths without the menu: a player who takes
 * a start item in hand, lets it go and drops it, and a lone creature whose senses hear a threat
 * and whose brain chases it. Scene and Networking create the shared objects these paths reach; the
 * creature test calls only Networking. PlayerPrefab, Cap and Item assemble prefabs from
 * Engine.NewPrefab children, whose components fill the fields the player's start and hand code
 * read.
 */
using System.Collections.Generic;
using DorbeTix;
using UnityEngine;
using Xunit;

// The player's hands on an item (fpscontroller with pickupable), and a creature's brain reacting to what it senses
// (sensoryscript feeding newAiScript).
public class ItemAndCreatureTests : GameTest
{
    // The scene's singletons these paths reach: mainscript with mainScript2 and inputscript, the save data,
    // the settings, the networking (offline) and the particles' custom space.
    static mainscript Scene()
    {
        var root = new GameObject("Main");
        var main2 = root.AddComponent<mainScript2>();
        main2.inp = root.AddComponent<inputscript>();
        var m = root.AddComponent<mainscript>();
        m.main2 = main2;
        root.AddComponent<savedatascript>().FStart();
        root.AddComponent<kaposztaleves>();
        settingsscript.s = root.AddComponent<settingsscript>(); // set in its FStart, which needs the whole menu
        Networking();
        new GameObject("CustomSpace");
        return m;
    }

    // Offline: syncScript.IsConnected/IsHostOrSingle read the hood. networkingScript's Update (the online message pump,
    // which needs the multiplayer menu) is kept off.
    static void Networking()
    {
        var net = new GameObject("Networking");
        var n = net.AddComponent<networkingScript>();
        n.hood = net.AddComponent<SteamP2PNetworkingUnderTheHoodScript>();
        n.enabled = false;
    }

    /// <summary>
    /// Makes a named child prefab under the parent and returns the added component, so the caller
    /// can store it straight into a field.
    /// </summary>
    static T Part<T>(GameObject parent, string name) where T : Component
    {
        var g = Engine.NewPrefab(name, parent.transform);
        return g.AddComponent<T>();
    }

    static Transform Point(GameObject parent, string name) => Engine.NewPrefab(name, parent.transform).transform;

    /// <summary>
    /// A tank cap with its two particle systems as children; the player's piss and drink fields
    /// each get one.
    /// </summary>
    static tankcapscript Cap(GameObject parent, string name)
    {
        var c = Part<tankcapscript>(parent, name);
        c.ps = Part<ParticleSystem>(c.gameObject, "ps");
        c.sps = Part<ParticleSystem>(c.gameObject, "sps");
        return c;
    }

    // The player prefab with the parts fpscontroller.FStart, Pickup and Drop use.
    static GameObject PlayerPrefab()
    {
        var g = Engine.NewPrefab("Player");
        var p = g.AddComponent<fpscontroller>();
        p.RB = g.AddComponent<Rigidbody>();
        p.C = new Collider[] { g.AddComponent<CapsuleCollider>() };
        p.piss = Cap(g, "piss");
        p.drink = Cap(g, "drink");
        p.ShaderHeatHaze = Part<postprocessingscript>(g, "heathaze");
        p.humSource = Part<AudioSource>(g, "hum");
        p.SFart = Part<AudioSource>(g, "fart");
        p.SBurp = Part<AudioSource>(g, "burp");
        p.SleepCamSource = Part<AudioSource>(g, "sleepcam");
        p.SwindSource = Part<AudioSource>(g, "wind");
        p.skyCamera = Part<Camera>(g, "skyCam");
        p.gyro = Point(g, "gyro");
        p.grasstrail = Part<ParticleSystem>(g, "grasstrail");
        p.smokeParticle = Part<ParticleSystem>(g, "smoke");
        p.TProneHeadPos = Point(g, "proneHead");
        p.TdefStandPos = Point(g, "standHead");
        p.TpickedUpParent = Point(g, "pickedUpParent");
        p.TpickedUpParent2 = Point(g, "pickedUpParent2");
        p.pointKefe = Part<drotkefescript>(g, "pointKefe");
        p.pointKefe.slide = Part<objSlideOnColliderScript>(p.pointKefe.gameObject, "slide");
        p.playerm = Part<pplayermelle>(g, "pp");
        p.RH = Point(g, "RH");
        p.TInv = Point(g, "inventory");
        // Four empty slots; the start item lands in slot 0 and Drop empties it again.
        p.inventory = new List<pickupable> { null, null, null, null };
        return g;
    }

    [Fact]
    public void PlayerTakesHisStartItemInHandAndDropsIt()
    {
        var main = Scene();
        // The held item must take this layer; 9 is just a value distinct from the 0 expected after
        // the drop.
        main.RHLayer = 9;
        var item = Object.Instantiate(Item(), new Vector3(1, 0, 2), Quaternion.identity);
        main.PostSpawn(item);
        var p = item.GetComponent<pickupable>();

        // mapSettingScript.FStart's way; FStart picks up the start items and switches to the first slot
        var prefab = PlayerPrefab();
        var pp = prefab.GetComponent<fpscontroller>();
        // The start-item flags go on the prefab before Instantiate, as mapSettingScript would set
        // them, so the instance's FStart finds them.
        pp.startWithItems1 = true;
        pp.StartItem11 = p;
        var player = mainscript.s.player = Object.Instantiate(prefab).GetComponent<fpscontroller>();
        player.input = mainScript2.s.inp;
        player.FStart();

        Assert.Same(p, player.inHandP);
        Assert.Same(player.RH, item.transform.parent);
        Assert.True(p.pickedUp);
        Assert.True(p.inRightHand);
        Assert.Equal(0, p.inIninventory);
        Assert.Same(p, player.inventory[0]);
        Assert.Equal(9, item.layer);
        Assert.True(p.RB.isKinematic);

        // Released from the right hand, the item stays picked up: it loses its parent and takes
        // the picked-up layer instead of the hand's.
        player.RightHandRelease(); // out of the hand, held in front
        Assert.Same(p, player.pickedUp);
        Assert.Null(item.transform.parent);
        Assert.Equal(mainscript.pickedUpLayer, item.layer);

        // Dropping clears every hold on the item: the player's fields and inventory slot, the
        // item's flag, its layer back to 0, and a non-kinematic body with gravity.
        player.Drop();
        Assert.Null(player.pickedUp);
        Assert.Null(player.inHandP);
        Assert.Null(player.inventory[0]);
        Assert.False(p.pickedUp);
        Assert.Equal(0, item.layer);
        Assert.False(p.RB.isKinematic);
        Assert.True(p.RB.useGravity);
    }

    [Fact]
    public void CreatureHearingAThreatChasesIt()
    {
        // No Scene here; the creature path runs with only the offline networking objects.
        Networking();

        var noise = new GameObject("noise");
        // Layer 12 matches the stimulMask below, 1 << 12 = 4096, so the senses pick up only this
        // layer.
        noise.layer = 12;
        noise.transform.position = new Vector3(6, 0, 8);
        noise.AddComponent<SphereCollider>().isTrigger = true;
        var st = noise.AddComponent<stimulscript>();
        st.sound = true;
        st.stimuls = new List<stimul> { new stimul(Vector3.zero, stimulType.threat, 10f) };

        var creature = new GameObject("creature");
        var ears = new GameObject("senses").AddComponent<sensoryscript>();
        ears.transform.parent = creature.transform;
        ears.alive = true;
        ears.hasEars = true;
        // The creature stands at the origin, so the noise at (6, 0, 8) is sqrt(36 + 64) = 10 m
        // away, within this 20 m range.
        ears.hearDistance = 20f;
        ears.hearModifier = 1f;
        ears.scanInterval = 0.5f;
        ears.stimulMask = 1 << 12;
        var ai = creature.AddComponent<newAiScript>();

        // Two frames are enough here for the senses to hear the stimulus and the brain to switch
        // to chasing.
        Engine.Frames(2);

        Assert.Equal(newAiScript.aiState.chase, ai.state);
        Assert.True(ai.isChasing);
        // The chase target is the noise's own transform, not a copy of where it was heard.
        Assert.Equal(noise.transform.position, ai.target.position);
    }

    static GameObject Item()
    {
        var g = Engine.NewPrefab("can");
        g.AddComponent<Rigidbody>();
        g.AddComponent<BoxCollider>();
        g.AddComponent<tosaveitemscript>();
        g.AddComponent<pickupable>();
        return g;
    }
}
