/*
 * Tests settings that outlast a start by building the main menu and multiplayer window by hand
 * rather than through the scene builder. StartMenu and MultiplayerWindow create those objects,
 * wire their listeners as the inspector would, and give every empty widget field a blank child
 * through Child. In each test, files are written under Home, the menu is started, and Engine.Reset
 * then stands in for the next start, which must read back what the first half saved. The
 * constructor points TLD_DATA_PATH at a Data folder under Home, and Dispose clears it, so it holds
 * only for one test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DorbeTix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The settings that outlive a start: the multiplayer window's settings file, the driven-distance counter and the language.
public class SettingsTests : GameTest
{
    /// <summary>
    /// Data folder under Home; the language test puts its Languages folder here.
    /// </summary>
    readonly string data;

    public SettingsTests()
    {
        data = Path.Combine(Home, "Data");
        Environment.SetEnvironmentVariable("TLD_DATA_PATH", data);
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("TLD_DATA_PATH", null);
        base.Dispose();
    }

    [Fact]
    public void MultiplayerSettingsChangedOnTheirWidgetsAreSavedAsJsonAndLoadedByTheNextStart()
    {
        // Documents/TheLongDrive exists by now: the settings screen's start makes it.
        string dir = Path.Combine(Home, "Documents", "TheLongDrive");
        // Created here because this test builds no settings screen that would make it.
        Directory.CreateDirectory(dir);
        StartMenu().language.FStart();
        var mp = MultiplayerWindow();
        networkingScript.s.Init();
        Assert.True(mp.TShowNames.isOn);
        Assert.Equal(0.5f, mp.SSize.value);

        // Setting the widgets fires the listeners wired in MultiplayerWindow, which write the file
        // at once, without any save call.
        mp.TShowNames.isOn = false;
        mp.SSize.value = 0.75f;
        string json = File.ReadAllText(Path.Combine(dir, "multiplayerSettings.tldc"));
        Assert.Contains("\"BShowNames\":false", json);
        Assert.Contains("\"FSize\":0.75", json);

        // A fresh start with new objects; only the file carries the changes over.
        Engine.Reset();
        StartMenu().language.FStart();
        var next = MultiplayerWindow();
        networkingScript.s.Init();
        Assert.False(next.TShowNames.isOn);
        Assert.True(next.TNotification.isOn);
        Assert.Equal(0.75f, next.SSize.value);
        // With size 0.75 the window is (1270, -250); the default 0.5 gives (1020, -400) in the
        // next test.
        Assert.Equal(new Vector2(1270f, -250f), next.mainRect.sizeDelta);
    }

    [Fact]
    public void ADamagedMultiplayerSettingsFileGivesTheDefaults()
    {
        string dir = Path.Combine(Home, "Documents", "TheLongDrive");
        Directory.CreateDirectory(dir);
        // A JSON text cut off mid-value; loading it must fall back to every default.
        File.WriteAllText(Path.Combine(dir, "multiplayerSettings.tldc"), "{\"BShowNames\":fal");
        StartMenu().language.FStart();
        var mp = MultiplayerWindow();
        networkingScript.s.Init();
        Assert.True(mp.TShowNames.isOn);
        Assert.Equal(0.5f, mp.SSize.value);
        Assert.Equal(new Vector2(1020f, -400f), mp.mainRect.sizeDelta);
    }

    [Fact]
    public void DrivenDistanceAddsUpInPlayerPrefsAndTheMenuButtonResetsIt()
    {
        var save = new GameObject("Main").AddComponent<savedatascript>();
        // The two writes add up: 1.25 + 0.5 = 1.75 km.
        mainscript.DistanceWrite(1.25f);
        mainscript.DistanceWrite(0.5f);
        Assert.Equal(1.75f, save.properties.driven);
        Assert.Equal(1.75f, mainscript.DistanceRead());

        var menu = StartMenu();
        menu.language.FStart();
        var reset = new GameObject("ResetDistance").AddComponent<Button>();
        // Stands in for the scene's button wiring.
        reset.onClick.AddPersistentListener(menu, nameof(menuhandler.PressedResetDist));
        reset.OnPointerClick(null);
        Assert.Equal(" Distance Driven: 0km", menu.DistanceDriven.text);
        // The -1 fallback tells a missing key apart from a stored 0.
        Assert.Equal(0f, PlayerPrefs.GetFloat("DistanceDriven", -1f));
    }

    [Fact]
    public void ALanguageFilePickedInTheMenuIsUsedAndRememberedForTheNextStart()
    {
        string dir = Path.Combine(data, "Languages");
        Directory.CreateDirectory(dir);
        // Every word of ls.w becomes "hu " plus its name, except mseed, which is left empty; the
        // assert below expects English "Seed" for it.
        var words = Enum.GetNames(typeof(ls.w)).Select(n => n == nameof(ls.w.mseed) ? "" : "hu " + n);
        File.WriteAllLines(Path.Combine(dir, "magyar.txt"), new[] { "Magyar" }.Concat(words));
        // A file with only its title line and a non-.txt file; the expected list holds neither.
        File.WriteAllLines(Path.Combine(dir, "sample.txt"), new[] { "Sample" });
        File.WriteAllLines(Path.Combine(dir, "notes.md"), new[] { "Notes" });

        var menu = StartMenu();
        menu.language.FStart();
        Assert.Equal(new[] { "English", "Magyar" }, menu.language.menu.options.Select(o => o.text));
        Assert.Equal("START", ls.l.g(ls.w.mstart));

        // Goes through the listener wired in StartMenu, which calls SelectedLanguage.
        menu.language.menu.value = 1;
        Assert.Equal("hu mstart", ls.l.g(ls.w.mstart));
        Assert.Equal("Seed", ls.l.g(ls.w.mseed));
        Assert.Equal("hu mapname: ", menu.textMapName.text);

        Engine.Reset();
        var next = StartMenu();
        next.language.FStart();
        // The next start selects the remembered language without being told.
        Assert.Equal(1, next.language.menu.value);
        Assert.Equal("hu mstart", ls.l.g(ls.w.mstart));
    }

    // The main menu as the scene has it: menuhandler with its texts, and the language picker whose dropdown calls ls.SelectedLanguage.
    static menuhandler StartMenu()
    {
        var menu = new GameObject("Canvas").AddComponent<menuhandler>();
        menu.textMapName = Child<TextMeshProUGUI>(menu, "MapName");
        menu.DistanceDriven = Child<TextMeshProUGUI>(menu, "DistanceDriven");
        menu.language = new GameObject("Main").AddComponent<ls>();
        menu.language.menu = Child<TMP_Dropdown>(menu, "Language");
        // Without this listener, changing the dropdown value would not switch the language.
        menu.language.menu.onValueChanged.AddPersistentListener(menu.language, nameof(ls.SelectedLanguage));
        return menu;
    }

    // The multiplayer window and the networking object that finds it; every widget the window's inspector names is there.
    static SteamP2PMenuHandlerScript MultiplayerWindow()
    {
        var net = new GameObject("Networking").AddComponent<networkingScript>();
        net.hood = net.gameObject.AddComponent<SteamP2PNetworkingUnderTheHoodScript>();
        var mp = new GameObject("SteamP2PMenu").AddComponent<SteamP2PMenuHandlerScript>();
        foreach (var f in typeof(SteamP2PMenuHandlerScript).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields already holding a live Unity object are kept; the cast makes Unity's null
            // check apply.
            if (f.GetValue(mp) as Object != null) continue;
            // GameObject fields get the child itself and component fields get a child carrying
            // that component; other field types stay untouched.
            if (f.FieldType == typeof(GameObject)) f.SetValue(mp, Child<Transform>(mp, f.Name).gameObject);
            else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(mp, Child(mp, f.Name, f.FieldType));
        }
        mp.TShowNames.onValueChanged.AddPersistentListener(mp, nameof(SteamP2PMenuHandlerScript.ChangedShowNames));
        mp.SSize.onValueChanged.AddPersistentListener(mp, nameof(SteamP2PMenuHandlerScript.ChangedSize));
        return mp;
    }

    static T Child<T>(Component parent, string name) where T : Component => (T)Child(parent, name, typeof(T));

    static Component Child(Component parent, string name, Type type)
    {
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent.transform, false);
        // A GameObject has exactly one Transform, so Transform types return the child's
        // RectTransform instead of adding one.
        return typeof(Transform).IsAssignableFrom(type) ? g.transform : g.AddComponent(type);
    }
}
