using System.IO;
using System.Reflection;
using DorbeTix;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Two game peers in one process, each with its own multiplayer menu and networking objects, on the Steam stand-in.
// The game's networking uses singletons (networkingScript.s, SteamP2PMenuHandlerScript.ss), so each peer's turn makes
// its Steam user current, points the singletons at its objects and runs frames with only its objects awake, as if
// the two were separate processes taking turns. SteamManager (shared) dispatches Steam's callbacks in its Update.
public class SteamTests : GameTest
{
    const ulong HostId = 76561190000000011UL, GuestId = 76561190000000022UL;

    sealed class Peer
    {
        public ulong id;
        public string name;
        public networkingScript net;
        public SteamP2PNetworkingUnderTheHoodScript hood;
        public SteamP2PMenuHandlerScript menu;
    }

    readonly Peer host, guest;

    public SteamTests()
    {
        SteamStandIn.Root = Path.Combine(Home, "steam");
        SteamStandIn.Use(HostId, "Host");
        new GameObject("SteamManager").AddComponent<SteamManager>();

        // The game's objects that the lobby callbacks read; their own start and frame work (the whole game) stays asleep.
        var main = new GameObject("Main");
        Fill(main.AddComponent<menuhandler>());
        main.AddComponent<mainScript2>().inp = main.AddComponent<inputscript>();
        main.AddComponent<syncScript>();
        // Assigned by hand, because this object never wakes to set it.
        settingsscript.s = main.AddComponent<settingsscript>();
        var lang = main.AddComponent<ls>();
        lang.menu = (TMP_Dropdown)UiChild(main, "Language", typeof(TMP_Dropdown));
        lang.FStart();
        // Inactive: the objects are there for the callbacks to find, but their start and frame
        // work never runs.
        main.SetActive(false);

        host = NewPeer(HostId, "Host");
        guest = NewPeer(GuestId, "Guest");
    }

    public override void Dispose()
    {
        SteamStandIn.Reset();
        SteamStandIn.Root = null;
        base.Dispose();
    }

    // One peer's multiplayer objects as the scene has them. The game finds its one menu with FindObjectOfType; with two
    // in one process each peer's networkingScript is given its own, and the menu's Init runs as Menu() would run it.
    Peer NewPeer(ulong id, string name)
    {
        // Cleared so this peer's Init binds its own objects, not the ones left over from the other
        // peer.
        networkingScript.s = null;
        SteamP2PMenuHandlerScript.ss = null;
        var p = new Peer { id = id, name = name };
        // Made current before Init, so this peer's objects start under its own Steam user.
        SteamStandIn.Use(id, name);
        p.menu = new GameObject("SteamP2PMenu", typeof(RectTransform)).AddComponent<SteamP2PMenuHandlerScript>();
        p.menu.prefabLobbyButton = UiChild(p.menu.gameObject, "LobbyButton", typeof(Button)) as Button;
        // The lobby button's children, named as the menu looks them up; FindAndJoin reads "name".
        foreach (string t in new[] { "name", "map", "version", "players" }) UiChild(p.menu.prefabLobbyButton.gameObject, t, typeof(TextMeshProUGUI));
        UiChild(p.menu.prefabLobbyButton.gameObject, "Lock", typeof(Transform));
        p.menu.prefabPlayerButton = UiChild(p.menu.gameObject, "PlayerButton", typeof(Button)) as Button;
        UiChild(p.menu.prefabPlayerButton.gameObject, "Text", typeof(TextMeshProUGUI));
        // Filled after the prefab buttons are set; Fill skips fields that are not null, so they
        // are kept.
        Fill(p.menu);
        var g = new GameObject("Networking");
        p.net = g.AddComponent<networkingScript>();
        p.hood = p.net.hood = g.AddComponent<SteamP2PNetworkingUnderTheHoodScript>();
        // Given its own menu, since FindObjectOfType would return either peer's.
        p.net.menu = p.menu;
        p.menu.Init();
        p.net.Init();
        return p;
    }

    // The scene's widgets: every empty engine-object field gets a blank one of its type.
    static void Fill(MonoBehaviour mb)
    {
        foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(mb) is Object o && o != null) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(mb, UiChild(mb.gameObject, f.Name, typeof(Transform)).gameObject);
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType.Assembly == typeof(Object).Assembly) f.SetValue(mb, UiChild(mb.gameObject, f.Name, f.FieldType));
        }
    }

    static Component UiChild(GameObject parent, string name, System.Type type)
    {
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent.transform, false);
        return typeof(Transform).IsAssignableFrom(type) ? g.transform : g.AddComponent(type);
    }

    // Makes the peer current (its Steam user, the singletons, only its objects awake), then runs its frames.
    void Turn(Peer p, int frames = 0)
    {
        foreach (Peer q in new[] { host, guest })
        {
            // Only the current peer's objects are active, so Engine.Frames runs only its Update.
            q.net.gameObject.SetActive(q == p);
            q.menu.gameObject.SetActive(q == p);
        }
        SteamStandIn.Use(p.id, p.name);
        networkingScript.s = p.net;
        SteamP2PMenuHandlerScript.ss = p.menu;
        Engine.Frames(frames);
    }

    // The guest's Refresh lists the host's lobby; picking it and pressing Connect joins it.
    void FindAndJoin()
    {
        Turn(guest);
        guest.menu.APressedRefresh();
        // A frame lets the refresh's answer arrive and the lobby list be built.
        Turn(guest, 1);
        Button lobby = Assert.Single(guest.menu.lobbyButtons);
        Assert.Equal("Host", lobby.transform.Find("name").GetComponent<TextMeshProUGUI>().text);
        // The click selects the lobby; Connect then joins it.
        lobby.onClick.Invoke();
        guest.menu.APressedConnect(false);
    }

    [Fact]
    public void GuestFindsAndJoinsTheHostsLobbyAndTheirMessagesArriveDecoded()
    {
        Turn(host);
        host.menu.APressedCreate();
        Turn(host, 1);
        Assert.True(host.hood.isHost && host.hood.isConnected);

        FindAndJoin();
        Turn(guest, 1);
        Assert.True(guest.hood.isConnected && !guest.hood.isHost);

        Turn(host, 1);                       // the host hears the guest enter and sends it the admitted players
        Turn(guest, 1);
        // The admitted list holds just the guest.
        Assert.Equal(new[] { new CSteamID(GuestId) }, guest.hood.playersWithCorrectPassword);

        guest.menu.IFChat.text = "hello from the guest";
        guest.menu.APressedChatSend();
        // Nothing reaches the host until it takes a turn.
        Assert.DoesNotContain("hello from the guest", host.menu.console.text);
        Turn(host, 1);
        Assert.Contains("Guest: hello from the guest", host.menu.console.text);
    }

    [Fact]
    public void PasswordedLobbyKicksAGuestWithTheWrongPasswordAndAdmitsTheRightOne()
    {
        Turn(host);
        host.menu.IFHostPassword.text = "secret";
        host.menu.APressedCreate();
        Turn(host, 1);

        FindAndJoin();
        // A lobby with a password asks the guest for it before letting it in.
        Assert.True(guest.menu.windowPassword.activeSelf);
        guest.menu.IFClientPassword.text = "wrong";
        guest.menu.APressedPasswordOk();
        Turn(guest, 1);                      // enters the lobby and sends its password
        Assert.True(guest.hood.isConnected && !guest.hood.hasCorrectPassword);
        Turn(host, 1);
        Turn(guest, 1);
        // After the host's turn the wrong password gets the guest kicked.
        Assert.False(guest.hood.isConnected);
        Assert.True(guest.menu.windowWrongPassword.activeSelf);

        // The second try starts again from the lobby list.
        FindAndJoin();
        guest.menu.IFClientPassword.text = "secret";
        guest.menu.APressedPasswordOk();
        Turn(guest, 30);                    // the password goes out on the game's on-join interval
        Turn(host, 1);
        Turn(guest, 1);
        Assert.True(guest.hood.isConnected && guest.hood.hasCorrectPassword);
    }

    // The voice chat toggle in the multiplayer settings: off, holding the voice key sends no voice; on, it does.
    [Fact]
    public void WithVoiceChatOffHoldingTheVoiceKeySendsNoVoice()
    {
        Turn(host);
        host.menu.APressedCreate();
        Turn(host, 1);
        FindAndJoin();
        Turn(guest, 1);
        Turn(host, 1);
        Turn(guest, 1);
        host.hood.debugSentMessages = 2; // the host's chat lists what it sends
        void Voice(bool on)
        {
            host.menu.TVoiceChat.isOn = on;
            host.menu.ChangedVoiceChat();
            // Set straight on the input object, which never wakes; set again on every call.
            mainScript2.s.inp.voiceChat = mainScript2.s.inp.voiceChatDown = true; // N held
            // Sixty frames give the host time to send voice while the key is held.
            Turn(host, 60);
        }
        Voice(false);
        Assert.DoesNotContain("Sent voiceChat", host.menu.console.text);
        Voice(true);
        Assert.Contains("Sent voiceChat", host.menu.console.text);
    }
}
