// The multiplayer part of "Scene": the Steam lobby window (SteamP2PMenuHandlerScript) laid out as its fields are used,
// its buttons and fields wired to its handlers, syncScript's tuning and the remote player prefab it instantiates.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Built once and kept: Multiplayer builds the remote player prefab only on its first call,
        /// and every later call gets this same prefab.
        /// </summary>
        static GameObject mpPlayerPrefab;

        // The window (kept across scene loads): canvas → main screen → lobby, chat and settings screens, the password and
        // player windows. Fields left out here get FillTree's blank placeholders.
        static void MultiplayerWindow()
        {
            // The root of the whole window; FillTree runs on it at the end, once every child below
            // has been made.
            var g = new GameObject("SteamP2PMenu");
            var m = g.AddComponent<SteamP2PMenuHandlerScript>();
            m.canv = Child(g, "MultiplayerCanvas").AddComponent<Canvas>();
            // GMainScreen and main are one object, so mainRect is the RectTransform that Ui put on
            // it, and IFocus is an Image on that same object.
            var main = m.GMainScreen = Ui(m.canv.gameObject, "MainScreen");
            m.mainRect = main.GetComponent<RectTransform>();
            m.IFocus = main.AddComponent<Image>();
            Btn(main, "Lobby", "Lobby", m.PressedLobby);
            Btn(main, "Chat", "Chat", m.PressedChat);
            Btn(main, "Settings", "Settings", m.PressedSettings);
            Btn(main, "Hide", "Hide", m.PressedHide);

            var lobby = m.GLobbyMainScreen = Ui(main, "LobbyScreen");
            m.buttonRefresh = Btn(lobby, "Refresh", "Refresh", m.APressedRefresh).gameObject;
            m.IFLobbyFilter = Field(lobby, "LobbyFilter", null);
            m.TLobbyCount = Label(lobby, "LobbyCount");
            m.lobbyListContent = Ui(lobby, "LobbyList").GetComponent<RectTransform>();
            // Given no text and no click, Btn adds neither a Text child nor a listener, so this
            // template row holds just the four named labels and the Lock child added next.
            m.prefabLobbyButton = Btn(m.lobbyListContent.gameObject, "LobbyButton", null, null);
            foreach (var n in new[] { "name", "map", "version", "players" }) Label(m.prefabLobbyButton.gameObject, n);
            Ui(m.prefabLobbyButton.gameObject, "Lock");
            // Wrapped in a lambda because a UnityAction takes no arguments; false is passed on
            // each press of this button.
            m.buttonConnect = Btn(lobby, "Connect", "Connect", () => m.APressedConnect(false)).gameObject;
            m.buttonCreate = Btn(lobby, "Create", "Create", m.APressedCreate).gameObject;
            m.buttonDisconnect = Btn(lobby, "Disconnect", "Disconnect", m.APressedDisconnect).gameObject;
            // Field hooks onEndEdit, so AChangedLobbyName runs when editing ends, not on each
            // keystroke, and the entered string is dropped by the lambda.
            m.IFLobbyName = Field(lobby, "LobbyName", m.AChangedLobbyName);
            m.textLobbyName = Label(lobby, "LobbyNameText");
            m.IFMaxPlayers = Field(lobby, "MaxPlayers", m.AChangedMaxPlayers);
            m.textMaxPlayers = Label(lobby, "MaxPlayersText");
            m.playerCountText = Label(lobby, "PlayerCount");
            // the player list stays on screen with the window closed: its buttons are refilled (and their labels looked
            // up among active objects) whenever the lobby's data changes
            m.playerListContent = Ui(m.canv.gameObject, "PlayerList").GetComponent<RectTransform>();
            // The template for a player row, with one Text label; it sits under the player list on
            // the canvas, outside the main screen.
            m.prefabPlayerButton = Btn(m.playerListContent.gameObject, "PlayerButton", null, null);
            Label(m.prefabPlayerButton.gameObject, "Text");
            m.GLobbyServerScreen = Ui(lobby, "ServerScreen");
            m.IFHostPassword = Field(m.GLobbyServerScreen, "HostPassword", m.AChangedPassword);
            // The text goes on the button's own object; with no text given, Btn makes no Text
            // child for it.
            m.TSpawnType = Btn(m.GLobbyServerScreen, "SpawnType", null, m.PressedSpawnType).gameObject.AddComponent<TextMeshProUGUI>();
            m.GLobbyClientScreen = Ui(lobby, "ClientScreen");

            var chat = m.GChatScreen = Ui(main, "ChatScreen");
            m.TPlayersListChat = Label(chat, "Players");
            // The chat log label is a child of the scroll view, so the ScrollRect holds it.
            m.scrollChat = Ui(chat, "ChatScroll").AddComponent<ScrollRect>();
            m.console = Label(m.scrollChat.gameObject, "Chat");
            m.IFChat = Field(chat, "ChatInput", null);
            Btn(chat, "Send", "Send", m.APressedChatSend);
            Btn(chat, "Clear", "Clear", m.APressedClearChat);

            var set = m.GSettingsScreen = Ui(main, "SettingsScreen");
            // Tgl adds its listener with no null check, so each toggle here is given a handler.
            m.TNotification = Tgl(set, "Notification", m.ChangedNotifications);
            m.TAutoShow = Tgl(set, "AutoShow", m.ChangedAutoShow);
            m.TAutoHide = Tgl(set, "AutoHide", m.ChangedAutoHide);
            m.TShowNames = Tgl(set, "ShowNames", m.ChangedShowNames);
            m.TVoiceChat = Tgl(set, "VoiceChat", m.ChangedVoiceChat);
            m.SSize = Ui(set, "Size").AddComponent<Slider>();
            // The slider's new value is dropped; ChangedSize is called with no argument.
            m.SSize.onValueChanged.AddListener(_ => m.ChangedSize());
            m.TextVoiceChat = Btn(set, "VoiceChatType", null, m.ChangedVoiceChatType).gameObject.AddComponent<TextMeshProUGUI>();
            m.micNameText = Label(set, "Microphone");
            // false steps to the previous microphone, true (on the next button) to the next.
            Btn(set, "MicrophonePrevious", "<", () => m.APressedMicrophoneStep(false));
            Btn(set, "MicrophoneNext", ">", () => m.APressedMicrophoneStep(true));
            Btn(set, "MicrophoneRestart", "Microphone", m.APressedVoiceChat);
            Btn(set, "ClearDebug", "Clear", m.APressedClear);
            m.textDataIn = Label(set, "DataIn");
            m.textDataOut = Label(set, "DataOut");

            m.windowPassword = Ui(main, "PasswordWindow");
            m.IFClientPassword = Field(m.windowPassword, "Password", null);
            Btn(m.windowPassword, "Ok", "Ok", m.APressedPasswordOk);
            Btn(m.windowPassword, "Cancel", "Cancel", m.APressedPasswordCancel);
            m.windowWrongPassword = Ui(main, "WrongPassword");
            // The only label here with fixed text; the other labels start empty.
            Label(m.windowWrongPassword, "Text").text = "Wrong Password";
            m.windowPlayer = Ui(main, "PlayerWindow");
            m.playerName = Label(m.windowPlayer, "Name");
            Btn(m.windowPlayer, "Kick", "Kick", m.ApressedKick);
            Btn(m.windowPlayer, "Cancel", "Cancel", m.APressedPlayerCancel);
            FillTree(g);
        }

        // The in-game button that opens the window, syncScript's tuning (chosen here, the scene's own values are not in the
        // project: positions 20 times a second, a silent player dropped after 10 s) and the remote player prefab.
        static void Multiplayer(menuhandler menu)
        {
            // ButtonMulti is the bare UI object that Menu makes, so Menu has to run before this
            // method, and the Button is added here.
            menu.ButtonMulti.AddComponent<Button>().onClick.AddListener(menu.PressedMultiplayerInGame);
            Label(menu.ButtonMulti, "Text").text = "Multiplayer";
            // Searched from the top of the menu's hierarchy, so the syncScript can sit anywhere
            // under that root.
            var sync = menu.transform.root.GetComponentInChildren<syncScript>();
            sync.playerPosSyncTime = 0.05f; sync.playerRemoveTime = 10f;
            sync.playerSmoothPredictLerpTime = 2f; sync.playerSmoothPredictLerpPos = 2f; sync.playerSmoothMovLerp = 10f; sync.playerSmoothRotLerp = 10f;
            sync.itemSmoothPredictLerpTime = 2f; sync.itemSmoothPredictLerpPos = 2f; sync.itemSmoothMovLerp = 10f; sync.itemSmoothRotLerp = 10f;
            sync.syncItemInterwall = 0.1f; sync.syncItemCount = 20f; sync.syncPosLimit = 0.05f; sync.syncRotLimit = 1f; sync.syncTimeLimit = 1f;
            sync.syncTankChangeLimit = 0.1f; sync.syncCarValuesInterval = 0.1f; sync.tryAgains = 5; sync.tryAgainTime = 1f;
            // Builds the prefab on the first call and stores it, so each syncScript gets the same
            // one.
            sync.playerPrefab = mpPlayerPrefab ?? (mpPlayerPrefab = MPPlayer());
        }

        // Another player as syncScript shows them: outfit (man, woman), name tag, IK targets, head and body colliders, the
        // lips that move with their voice, the icons of the menus they have open (pause, multiplayer, console, away).
        static GameObject MPPlayer()
        {
            var p = Engine.NewPrefab("MPPlayer");
            var mp = p.AddComponent<mpplayerscript>();
            mp.outfit = p.AddComponent<playermodeloutfitscript>();
            // The outfit is filled by Characters, the same as for the local player's model.
            Characters(mp.outfit);
            mp.mass = p.AddComponent<massScript>();
            mp.mass.SetMass(80f);
            Add<helptextscript>(p, "Name");
            // The head's pivot at 1.7 m; Head is made as its child, so it follows Th when Th moves
            // or turns.
            mp.Th = PrefabChild(p, "Th").transform;
            mp.THead = PrefabChild(mp.Th.gameObject, "Head").transform;
            mp.Th.localPosition = new Vector3(0f, 1.7f, 0f);
            // The head's height when prone, 0.3 m above the root.
            mp.TProneHeadPos = PrefabChild(p, "ProneHeadPos").transform;
            mp.TProneHeadPos.localPosition = new Vector3(0f, 0.3f, 0f);
            mp.anim = Add<playeranimationscript>(p, "Anim");
            // The animation script is given the root transform and the same head pivot that
            // mpplayerscript uses.
            mp.anim.T = p.transform;
            mp.anim.Th = mp.Th;
            // A 15 cm sphere on its own child object; HeadCollider stores that child's transform,
            // not the collider.
            var head = Add<SphereCollider>(p, "HeadCollider");
            head.radius = 0.15f;
            mp.HeadCollider = head.transform;
            mp.CBody = Add<CapsuleCollider>(p, "Body");
            // The body capsule's radius is kept within 0.3 to 0.5 m.
            mp.minBodyRadius = 0.3f; mp.maxBodyRadius = 0.5f;
            // Both colliders, the head first and then the body.
            mp.cols = new Collider[] { head, mp.CBody };
            // The three lip transforms hang under the head, so they move along with it.
            mp.lipT = PrefabChild(mp.THead.gameObject, "Lip").transform;
            mp.lipC = PrefabChild(mp.THead.gameObject, "LipClosed").transform;
            mp.lipO = PrefabChild(mp.THead.gameObject, "LipOpen").transform;
            mp.lipMax = 0.3f; mp.lipSpeed = 20f;
            // Each menu icon is a child of the head, added in this order: pause, multiplayer,
            // console, away.
            foreach (var n in new[] { "MenuPause", "MenuMultiplayer", "MenuConsole", "MenuAway" }) mp.GMenus.Add(PrefabChild(mp.THead.gameObject, n));
            FillTree(p);
            return p;
        }

        /// <summary>
        /// Every UI element in this file is made through here: a child object that also gets a
        /// RectTransform.
        /// </summary>
        static GameObject Ui(GameObject parent, string name)
        {
            var g = Child(parent, name);
            g.AddComponent<RectTransform>();
            return g;
        }

        static TextMeshProUGUI Label(GameObject parent, string name) => Ui(parent, name).AddComponent<TextMeshProUGUI>();

        /// <summary>
        /// text adds a "Text" label child and click adds an onClick listener; pass null to skip
        /// either one.
        /// </summary>
        static Button Btn(GameObject parent, string name, string text, UnityEngine.Events.UnityAction click)
        {
            var b = Ui(parent, name).AddComponent<Button>();
            if (text != null) Label(b.gameObject, "Text").text = text;
            if (click != null) b.onClick.AddListener(click);
            return b;
        }

        /// <summary>
        /// The handler runs on onEndEdit and the typed text is dropped; with null no listener is
        /// added.
        /// </summary>
        static TMP_InputField Field(GameObject parent, string name, System.Action changed)
        {
            var f = Ui(parent, name).AddComponent<TMP_InputField>();
            if (changed != null) f.onEndEdit.AddListener(_ => changed());
            return f;
        }

        /// <summary>
        /// Every change of the toggle calls changed without its new value; changed must not be
        /// null.
        /// </summary>
        static Toggle Tgl(GameObject parent, string name, System.Action changed)
        {
            var t = Ui(parent, name).AddComponent<Toggle>();
            t.onValueChanged.AddListener(_ => changed());
            return t;
        }
    }
}
