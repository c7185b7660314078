/*
 * Tests that a game saved through the save screen comes back intact, that save files get the
 * expected names and properties, and that a file holding a foreign type is refused. BuildScene
 * wires a minimal scene by hand and registers two item prefabs, a bumper and a sausage, in the
 * item database. The round-trip test spawns and alters those items, saves, then calls Engine.Reset
 * and BuildScene again so loading starts from an empty world. It then reads the newest save,
 * applies it and lets the map place the items before comparing them with what was saved.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using Xunit;

// Saving a game to the save folder and loading it into a fresh scene, through the save screen and savedatascript.
public class SaveLoadTests : GameTest
{
    /// <summary>
    /// Each prefab gets the same id that the tests spawn by and that items are found by after
    /// loading.
    /// </summary>
    const int BumperID = (int)itemdatabase.i.car01rbumper, SausageID = (int)itemdatabase.i.kolbasz;

    mainscript main;
    savedatascript save;
    mapSettingScript map;

    /// <summary>
    /// The folder under the test home where the save screen writes; the second test expects exactly
    /// three files here.
    /// </summary>
    string SaveFolder => Path.Combine(Home, "Documents", "TheLongDrive", "Saves");

    // The objects of "Scene" that saving and loading reach, wired as the scene and its prefabs wire them.
    void BuildScene()
    {
        var net = new GameObject("Networking");
        net.AddComponent<DorbeTix.networkingScript>().hood = net.AddComponent<DorbeTix.SteamP2PNetworkingUnderTheHoodScript>();
        new GameObject("DataFromMenu").AddComponent<DataFromMenuScript>().seed = 4242;

        var root = new GameObject("Main");
        main = root.AddComponent<mainscript>();
        root.AddComponent<syncScript>();
        root.AddComponent<kaposztaleves>();
        root.AddComponent<napszakvaltakozas>();
        var menu = root.AddComponent<menuhandler>();
        save = root.AddComponent<savedatascript>();
        save.saveScreen = root.AddComponent<newSaveScreenScript>();
        var place = root.AddComponent<itemPlaceRemoveScript>();
        place.itemSpawnDist = 500;
        place.itemRemoveDist = 1000;

        var dbHolder = new GameObject("ItemDatabase");
        // An inactive object defers the Awake of components added to it, so the database starts
        // only once both prefab fields below are filled.
        dbHolder.SetActive(false);
        var db = dbHolder.AddComponent<itemdatabase>();
        db.gcar01rearbumper = BumperPrefab();
        db.gkolbasz = SausagePrefab();
        dbHolder.SetActive(true);

        // The map name set here is what the saved properties later report as mapName.
        map = new GameObject("Map").AddComponent<mapSettingScript>();
        map.mapClass.map.mapName = "The Long Drive";
        menu.currentMainMap = map;

        var player = new GameObject("Player").AddComponent<fpscontroller>();
        player.BodyRot = Child(player.gameObject, "BodyRot").transform;
        player.bladder = Child(player.gameObject, "Bladder").AddComponent<tankscript>();
        player.survival = player.gameObject.AddComponent<survivalscript>();
        player.survival.player = player;
        player.survival.blood = Child(player.gameObject, "Blood").AddComponent<tankscript>();
        // Four null entries give the player an inventory with every slot empty.
        player.inventory = new System.Collections.Generic.List<pickupable> { null, null, null, null };
        main.player = player;
        map.AddGenAround(player.BodyRot);

        // Called by hand only after every reference above is wired, since the save script starts
        // from these objects.
        save.FStart();
    }

    static GameObject Child(GameObject parent, string name)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    // A rear bumper: painted, with the licence plate on it.
    static GameObject BumperPrefab()
    {
        var g = Engine.NewPrefab("car01rbumper");
        var tosave = g.AddComponent<tosaveitemscript>();
        tosave.id = BumperID;
        tosave.colors = new[] { g.AddComponent<colorscript>() };
        tosave.rendszam = Engine.NewPrefab("Plate", g.transform).AddComponent<rendszamscript>();
        tosave.rendszam.text = Engine.NewPrefab("PlateText", tosave.rendszam.transform).AddComponent<TextMeshPro>();
        return g;
    }

    // A sausage eaten bite by bite: one part shown for each stage.
    static GameObject SausagePrefab()
    {
        var g = Engine.NewPrefab("kolbasz");
        var tosave = g.AddComponent<tosaveitemscript>();
        tosave.id = SausageID;
        tosave.food = g.AddComponent<ediblescript>();
        tosave.food.parts = Enumerable.Range(0, 4).Select(i => Engine.NewPrefab("Bite" + i, g.transform)).ToArray();
        return g;
    }

    GameObject Spawn(int id, Vector3 pos)
    {
        // The item comes from the database prefab for the id, so it carries the tosaveitemscript
        // and parts built below.
        var g = Object.Instantiate(itemdatabase.s.Item(id), pos, Quaternion.identity);
        main.PostSpawn(g);
        return g;
    }

    [Fact]
    public void SavedItemsComeBackWithTheirPaintPlateAndBites()
    {
        BuildScene();
        var bumper = Spawn(BumperID, new Vector3(3, 0, 4)).GetComponent<tosaveitemscript>();
        // The colour and plate text set here are the exact values checked after loading.
        bumper.colors[0].color = new Color(0.8f, 0.1f, 0.2f, 1f);
        bumper.rendszam.Set("TLD-042");
        var sausage = Spawn(SausageID, new Vector3(-2, 0, 1)).GetComponent<tosaveitemscript>();
        // Bite stage 2 of the four sausage parts, which after loading should leave only part 2
        // shown.
        sausage.food.index = 2;
        sausage.food.hp = 0.4f;
        sausage.food.ateOnce = true;
        main.menuBackGroundSaveSprite = new Texture2D(newSaveScreenScript.saveThumbnailWidth, newSaveScreenScript.saveThumbnailHeight);
        save.saveScreen.Save(main.menuBackGroundSaveSprite, "trip");

        // Loading rebuilds the scene; menuhandler reads the save, sets the world from it, and the map places the items.
        Engine.Reset();
        // The second build has no items of its own, so anything found afterwards came from the
        // save.
        BuildScene();
        // GetLastSavePath points at the "trip" save just written.
        save.saveScreen.ReadSave(mainscript.GetLastSavePath());
        save.SetDataFromSave();
        map.UpdInstant();

        var items = Object.FindObjectsOfType<tosaveitemscript>();
        // Single fails if an item is missing or was placed twice.
        var bumper2 = items.Single(t => t.id == BumperID);
        var sausage2 = items.Single(t => t.id == SausageID);
        Assert.True(bumper2.loaded && sausage2.loaded);
        Assert.Equal(new Vector3(3, 0, 4), bumper2.transform.position);
        Assert.Equal(new Color(0.8f, 0.1f, 0.2f, 1f), bumper2.colors[0].color);
        Assert.True(bumper2.colors[0].set);
        Assert.Equal("TLD-042", bumper2.rendszam.text.text);
        Assert.Equal((2, 0.4f, true), (sausage2.food.index, sausage2.food.hp, sausage2.food.ateOnce));
        // With index 2 and four parts, only part 2 is active, giving false, false, true, false.
        Assert.Equal(new[] { false, false, true, false }, sausage2.food.parts.Select(p => p.activeSelf));
    }

    [Fact]
    public void SaveIsNamedCleanlyKeepsItsPropertiesAndBecomesTheOneToContinue()
    {
        BuildScene();
        save.saveScreen.Save(new Texture2D(newSaveScreenScript.saveThumbnailWidth, newSaveScreenScript.saveThumbnailHeight), "trip\u200B"); // TextMeshPro's input text ends in a zero-width space

        // The zero-width space is gone from every name, and each file carries its own prefix and
        // extension around "trip".
        Assert.Equal(new[] { "TLDsaveData_trip.tlds", "TLDsaveProp_trip.tldsp", "TLDsaveThumb_trip.jpg" },
            Directory.GetFiles(SaveFolder).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal("trip", mainscript.GetLastSaveName());
        Assert.True(save.saveScreen.CanContinue());

        save.saveScreen.ReadSaveProperties("trip");
        var shown = save.saveScreen.tempPropertiesDisplay;
        // The seed comes from DataFromMenuScript's 4242, shown as a string, and the version is the
        // application version prefixed with "v".
        Assert.Equal(("4242", "The Long Drive", "v" + Application.version), (shown.seed, shown.mapName, shown.version));
    }

    // A save file from someone else that holds other types than a save's is refused before any of them is made.
    [Fact]
    public void ASaveHoldingAnotherTypeIsRefused()
    {
        BuildScene();
        var file = Path.Combine(Home, "other.tlds");
        // System.Version serializes with BinaryFormatter, so the file is a well-formed stream
        // whose content is simply not a save.
        using (var stream = File.Create(file)) new BinaryFormatter().Serialize(stream, new System.Version(1, 2));
        Assert.Throws<SerializationException>(() => save.saveScreen.ReadSave(file));
    }
}
