/*
 * Runs the Steam multiplayer menu as one persistent singleton. It covers the lobby browser, the
 * player list with host kick, chat, voice-chat and debug toggles, and UI settings saved as JSON.
 * Init must be called to load settings and reset every screen. After that, Update calls
 * UpdateRefresh each frame to sync buttons, screens, focus, auto-hide and auto-show with the
 * connection state. OnGUI handles Enter and mouse clicks. Most shared state lives in
 * networkingScript.s.hood fields such as the selected lobby, the refresh flags and the player
 * arrays. APressedRefresh asks Steam for lobbies, and UpdLobbies builds one button per result from
 * a LobbyMatchList_t.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Steamworks;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.EventSystems;
using TMPro;
using DorbeTix;



public class SteamP2PMenuHandlerScript : MonoBehaviour {
	/// <summary>
	/// The single live instance. Awake keeps the first one and destroys any later copy, so other
	/// code reaches the menu through this field.
	/// </summary>
	public static SteamP2PMenuHandlerScript ss;

	public Canvas canv;
	public GameObject windowMenu;
	public Button prefabLobbyButton;
	public Button prefabPlayerButton;
	public GameObject buttonConnect;
	public GameObject buttonDisconnect;
	public GameObject buttonCreate;
	public GameObject buttonRefresh;
	public GameObject windowPassword;
	public GameObject windowWrongPassword;
	public GameObject windowPlayer;
	public RectTransform lobbyListContent;
	public RectTransform playerListContent;
    /// <summary>
    /// Buttons cloned from the prefabs are kept here so that each rebuild can destroy the previous
    /// set before it creates new ones.
    /// </summary>
    public List<Button> lobbyButtons = new List<Button>();
    public List<Button> playerButtons = new List<Button>();
    public TMP_InputField IFLobbyName;
    public TMP_InputField IFMaxPlayers;
    public TMP_InputField IFChat;
    public TMP_InputField IFHostPassword;
    public TMP_InputField IFClientPassword;
    public TMP_InputField IFLobbyFilter;
    public TextMeshProUGUI textLobbyName;
    public TextMeshProUGUI textMaxPlayers;
    public TextMeshProUGUI textDataIn;
    public TextMeshProUGUI textDataOut;
    public TextMeshProUGUI textDebugMessageSentButton;
    public TextMeshProUGUI textDebugMessageRecButton;
    public TextMeshProUGUI micNameText;
    public TextMeshProUGUI micButtonText;
    public TextMeshProUGUI console;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI playerCountText;
    public TextMeshProUGUI deguText;
    public TextMeshProUGUI playerName;
    public TextMeshProUGUI TPlayersListChat;
    public TextMeshProUGUI TLobbyCount;
    public ScrollRect scrollChat;

    [Header("\tMisc")]
	public bool menuOpen;
    public Button currentButton;
    public GameObject currentButtonGameObject;
    public bool inited;
    /// <summary>
    /// While the menu is open, UpdateRefresh paints IFocus with CFocused or CDeFocused depending on
    /// windowFocused.
    /// </summary>
    public Color CFocused;
    public Color CDeFocused;
    public Image IFocus;
    public enum startSpawnType {
        nearHost,
        atStart
    }
    /// <summary>
    /// The host's spawn choice. PressedSpawnType cycles it, and it is published to the lobby data
    /// key "spawntype" as its integer value (nearHost 0, atStart 1).
    /// </summary>
    startSpawnType startSpawn;

    /// <summary>
    /// Set by PressedChat2 and cleared by the lobby and settings screens. While it and menuOpen are
    /// true, newMessage is cleared every frame and auto-hide may close the menu.
    /// </summary>
    public bool chatOpen;
    public bool windowFocused;
    /// <summary>
    /// Read every frame to drive the red chat marker, the notification popup and auto-show.
    /// </summary>
    public bool newMessage;
    public GameObject GMainScreen;
    public GameObject GChatScreen;
    public GameObject GSettingsScreen;
    public GameObject GLobbyMainScreen;
    public GameObject GLobbyServerScreen;
    public GameObject GLobbyClientScreen;
    public GameObject GMessage;
    public GameObject GChatRed;
    public GameObject GMicrophone;
    // Toggles
    public Toggle TNotification;
    public Toggle TAutoShow;
    public Toggle TAutoHide;
    public Toggle TShowNames;
    public Toggle TVoiceChat;
    public Slider SSize;
    public RectTransform mainRect;

    /// <summary>
    /// Unscaled time of the last click outside any UI element. Auto-hide waits until 2.5 s have
    /// passed since then.
    /// </summary>
    public float lastNewTime;

    public TextMeshProUGUI TextVoiceChat;
    public TextMeshProUGUI TSpawnType;

    /// <summary>
    /// Loaded by LoadSettings and written back to disk by SaveSettings after every settings change.
    /// </summary>
    public multiplayerSettings settings;

    /// <summary>
    /// The first instance survives scene loads. Any later instance destroys its own GameObject.
    /// </summary>
    private void Awake() {
        if (ss == null) {
            ss = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    public void APressedClearChat() {
        console.text = "";
    }

    /// <summary>
    /// Puts the Steam persona name (or "No Steam") in the lobby name field and loads the settings.
    /// It then hides every sub-screen and popup, closes the menu, and calls OpenRefresh to lay out
    /// the closed state.
    /// </summary>
    public void Init() {
        if (SteamP2PNetworkingUnderTheHoodScript.IsSteam()) {
            IFLobbyName.SetTextWithoutNotify(SteamFriends.GetPersonaName());
        } else {
            IFLobbyName.SetTextWithoutNotify("No Steam");

        }
        // The default of 4 is written only on the first call, so later calls keep whatever
        // max-player value was typed.
        if (!inited) {
            IFMaxPlayers.SetTextWithoutNotify("4");
        }
        inited = true;
        LoadSettings();
        GSettingsScreen.SetActive(false);
        GLobbyMainScreen.SetActive(false);
        GChatScreen.SetActive(false);
        GMicrophone.SetActive(false);
        GMessage.SetActive(false);
        GMainScreen.SetActive(false);
        windowWrongPassword.SetActive(false);
        SetWindowFocused(false);

        menuOpen = false;
        OpenRefresh();

    }

    private void Update() {
        UpdateRefresh();
    }

    public void NewTime() {
        lastNewTime = Time.unscaledTime;
    }

	/// <summary>
	/// Input is handled only while the menu is open. NoInput() is true when any input field has
	/// focus, so the !NoInput() checks move focus only when nothing is being typed into.
	/// </summary>
	private void OnGUI() {
		if (menuOpen) {
			// Any key press dismisses the wrong-password notice.
			if (windowWrongPassword.activeSelf && Input.anyKeyDown) {
				windowWrongPassword.SetActive(false);
			}
			// Enter sends chat if the chat field has focus. With the password window open, it
			// confirms if the password field has focus and otherwise focuses that field. In all
			// other cases it focuses the chat field.
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
				if (IFChat.isFocused) {
					APressedChatSend();
				} else if (windowPassword.activeSelf) {
					if (IFClientPassword.isFocused) {
						APressedPasswordOk();
					} else {
						if (!NoInput()) {
							IFClientPassword.ActivateInputField();
						}
					}
				} else {
                    if (!NoInput()) {
                        IFChat.ActivateInputField();
                    }
				}
			}
			// A click that lands outside every UI element unfocuses the window and stamps
			// lastNewTime. This starts the 2.5 s auto-hide countdown in UpdateRefresh.
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)) {
                if (!EventSystem.current.IsPointerOverGameObject()) {
                    SetWindowFocused(false);
                    NewTime();
                }
			}
		}
	}

    /// <summary>
    /// Closes the password and player popups and matches the main screen to menuOpen. It then
    /// rebuilds the microphone, player list, data rate and debug texts.
    /// </summary>
    public void OpenRefresh() {
        windowPassword.SetActive(false);
        windowPlayer.SetActive(false);
        // The prefabs sit inside the lists as templates that clones are offset from, so they
        // themselves stay inactive.
        prefabLobbyButton.gameObject.SetActive(false);
        prefabPlayerButton.gameObject.SetActive(false);

        GMainScreen.SetActive(menuOpen);

        UpdVoiceChatMenu();
        UpdPlayersList();
        UpdDataText();
        UpdDebugMessages();
    }
    /// <summary>
    /// Runs every frame. Button visibility, the debug text, the player count and the clock update
    /// even without Steam, while everything after the early return needs Steam initialised and
    /// multiplayer enabled.
    /// </summary>
    public void UpdateRefresh() {
        buttonConnect.SetActive(networkingScript.s.hood.isSelected);
        buttonDisconnect.SetActive(SteamP2PNetworkingUnderTheHoodScript.IsConnected());
        buttonCreate.SetActive((!SteamP2PNetworkingUnderTheHoodScript.IsConnected() && SteamP2PNetworkingUnderTheHoodScript.IsSteam()));
        IFHostPassword.gameObject.SetActive(SteamP2PNetworkingUnderTheHoodScript.IsHostOrSingle());
        // The refresh button stays hidden for 5 s after a press, or until UpdLobbies clears
        // pressedRefresh when results arrive.
        if (SteamP2PNetworkingUnderTheHoodScript.GetTime() > networkingScript.s.hood.pressedRefreshTime + 5f) {
            networkingScript.s.hood.pressedRefresh = false;
        }
        buttonRefresh.SetActive((SteamP2PNetworkingUnderTheHoodScript.IsSteam() && !networkingScript.s.hood.pressedRefresh));
        
        deguText.text = "IsSteam(): " + SteamP2PNetworkingUnderTheHoodScript.IsSteam().ToString() + "\n" + "IsConnected(): " + (SteamP2PNetworkingUnderTheHoodScript.IsConnected()).ToString() + "\nIsHost(): " + SteamP2PNetworkingUnderTheHoodScript.IsHost().ToString() + "\nHasCorrectPassword(): " + SteamP2PNetworkingUnderTheHoodScript.HasCorrectPassword().ToString();

        if (SteamP2PNetworkingUnderTheHoodScript.IsConnected()) {
            playerCountText.text = "Player Count: " + SteamMatchmaking.GetNumLobbyMembers(networkingScript.s.hood.ConnectedLobbyID).ToString() + "/" + SteamMatchmaking.GetLobbyMemberLimit(networkingScript.s.hood.ConnectedLobbyID).ToString();
        } else {
            playerCountText.text = "";
        }
        // The clock text is rewritten at most once every 0.5 s of GetTime.
        if (SteamP2PNetworkingUnderTheHoodScript.GetTime() > networkingScript.s.hood.nextTimeUpdTime) {
            networkingScript.s.hood.nextTimeUpdTime = SteamP2PNetworkingUnderTheHoodScript.GetTime() + 0.5f;
            timeText.text = SteamP2PNetworkingUnderTheHoodScript.GetTimeString();
        }

        // Without Steam, or with multiplayer disabled, only focus is cleared, so screens keep
        // whatever state they last had.
        if (!SteamManager.Initialized || mainScript2.s.disableMultiplayer) {
            SetWindowFocused(false);
            return;
        }
        if (menuOpen) {
            IFocus.color = windowFocused ? CFocused : CDeFocused;
            if (chatOpen) {
                // Auto-hide needs chat shown, the setting on, the window unfocused and more than
                // 2.5 s since the last outside click. Example: a click outside at t=10 closes the
                // menu on the first frame after t=12.5.
                if (settings.BAutoHide) {
                    if (!windowFocused) {
                        if (Time.unscaledTime - lastNewTime > 2.5f) {
                            menuOpen = false;
                        }
                    }
                }
                newMessage = false;
            }
            if (IFChat.isFocused) {
                SetWindowFocused(true);
            }
        } else {
            windowWrongPassword.SetActive(false);
            SetWindowFocused(false);
        }

        GChatRed.SetActive(newMessage);
        // With notifications off this block is skipped, so GMessage keeps its current state.
        if (settings.BNotification) {
            GMessage.SetActive(!menuOpen && newMessage && mainscript.ShowStuff());
        }
        // The microphone indicator shows only in push-to-talk and toggle modes, and only when
        // voice chat is enabled and ShowStuff() allows it.
        GMicrophone.SetActive(mainscript.ShowStuff() && settings.voiceChat != voiceChatSetting.continous && networkingScript.s.hood.VoiceChatEnabled());
        if (menuOpen) {
            GMainScreen.SetActive(true);
            // The server and client panels are recomputed only while the lobby screen is active,
            // and both are hidden in the main menu. The server panel also shows in single mode
            // through IsHostOrSingle.
            if (GLobbyMainScreen.activeSelf) {
                GLobbyServerScreen.SetActive(SteamP2PNetworkingUnderTheHoodScript.IsHostOrSingle() && !DataFromMenuScript.s.mainmenu);
                GLobbyClientScreen.SetActive(!SteamP2PNetworkingUnderTheHoodScript.IsHost() && SteamP2PNetworkingUnderTheHoodScript.IsConnected() && !DataFromMenuScript.s.mainmenu);
            }
        } else {
            GMainScreen.SetActive(false);
        }

        // Auto-show opens chat through PressedChat2, which does not set window focus.
        if (newMessage) {
            if (settings.BAutoShow) {
                if (!menuOpen) {
                    if (mainscript.ShowStuff()) {
                        PressedChat2();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Maps levels 0, 1 and 2 to Off, Some and All. Any other value leaves only the prefix, but the
    /// two APressedDebug methods keep both counters within 0..2.
    /// </summary>
    public void UpdDebugMessages() {
        textDebugMessageSentButton.text = "Debug MSG Out: ";
        switch (networkingScript.s.hood.debugSentMessages) {
            case 0:
                textDebugMessageSentButton.text += "Off";
                break;
            case 1:
                textDebugMessageSentButton.text += "Some";
                break;
            case 2:
                textDebugMessageSentButton.text += "All";
                break;
        }
        textDebugMessageRecButton.text = "Debug MSG In: ";
        switch (networkingScript.s.hood.debugRecMessages) {
            case 0:
                textDebugMessageRecButton.text += "Off";
                break;
            case 1:
                textDebugMessageRecButton.text += "Some";
                break;
            case 2:
                textDebugMessageRecButton.text += "All";
                break;
        }
    }

    /// <summary>
    /// "#,##0" adds group separators and drops decimals, so 12345 becomes "12,345" in an English
    /// culture.
    /// </summary>
    public void UpdDataText() {
        textDataIn.text = "  In: " + networkingScript.s.hood.dataIn.ToString("#,##0") + " B/s";
        textDataOut.text = "Out: " + networkingScript.s.hood.dataOut.ToString("#,##0") + " B/s";
    }

    /// <summary>
    /// selectedMic is an index into Microphone.devices. A negative index or one past the end shows
    /// "No Microphone".
    /// </summary>
    public void UpdVoiceChatMenu() {
        if (networkingScript.s.hood.selectedMic >= 0 && networkingScript.s.hood.selectedMic < Microphone.devices.Length) {
            micNameText.text = Microphone.devices[networkingScript.s.hood.selectedMic];
        } else {
            micNameText.text = "No Microphone";
        }
    }

    /// <summary>
    /// The host or a single player gets editable name and limit fields, and a client gets read-only
    /// texts. Only a real host refills the fields from lobby data. When connected, the player
    /// arrays are rebuilt from the lobby members, and then the player buttons are rebuilt from
    /// them.
    /// </summary>
    public void UpdPlayersList() {
        if (SteamP2PNetworkingUnderTheHoodScript.IsHostOrSingle()) {
            IFLobbyName.gameObject.SetActive(true);
            IFMaxPlayers.gameObject.SetActive(true);

            textLobbyName.gameObject.SetActive(false);
            textMaxPlayers.gameObject.SetActive(false);
            if (SteamP2PNetworkingUnderTheHoodScript.IsHost()) {
                IFLobbyName.SetTextWithoutNotify(SteamMatchmaking.GetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "name"));
                IFMaxPlayers.SetTextWithoutNotify(SteamMatchmaking.GetLobbyMemberLimit(networkingScript.s.hood.ConnectedLobbyID).ToString());
            }
        } else {
            IFLobbyName.gameObject.SetActive(false);
            IFMaxPlayers.gameObject.SetActive(false);

            textLobbyName.gameObject.SetActive(true);
            textMaxPlayers.gameObject.SetActive(true);
            textLobbyName.text = SteamMatchmaking.GetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "name");
            textMaxPlayers.text = SteamMatchmaking.GetLobbyMemberLimit(networkingScript.s.hood.ConnectedLobbyID).ToString();
        }

        if (SteamP2PNetworkingUnderTheHoodScript.IsConnected()) {
            // The previous names are copied into lastPlayerList before the rebuild, which keeps a
            // before/after pair of lists.
            networkingScript.s.hood.lastPlayerList = new string[networkingScript.s.hood.currentPlayerList.Length];
            for (int i = 0; i < networkingScript.s.hood.lastPlayerList.Length; i++) {
                networkingScript.s.hood.lastPlayerList[i] = networkingScript.s.hood.currentPlayerList[i];
            }
            // Three parallel arrays share size and index: plain name, display label and Steam ID.
            networkingScript.s.hood.currentPlayerList = new string[SteamMatchmaking.GetNumLobbyMembers(networkingScript.s.hood.ConnectedLobbyID)];
            networkingScript.s.hood.currentPlayerList2 = new string[networkingScript.s.hood.currentPlayerList.Length];
            networkingScript.s.hood.currentPlayerListIDs = new CSteamID[networkingScript.s.hood.currentPlayerList2.Length];
            for (int i = 0; i < networkingScript.s.hood.currentPlayerList.Length; i++) {
                networkingScript.s.hood.listCurrentID = SteamMatchmaking.GetLobbyMemberByIndex(networkingScript.s.hood.ConnectedLobbyID, i);
                networkingScript.s.hood.currentPlayerListIDs[i] = networkingScript.s.hood.listCurrentID;
                networkingScript.s.hood.currentPlayerList[i] = SteamFriends.GetFriendPersonaName(networkingScript.s.hood.listCurrentID);
                networkingScript.s.hood.currentPlayerList2[i] = networkingScript.s.hood.currentPlayerList[i];
                // The lobby owner's label gets a "(Host) " prefix. Everyone else gets a ping
                // suffix.
                if (SteamMatchmaking.GetLobbyOwner(networkingScript.s.hood.ConnectedLobbyID) == networkingScript.s.hood.listCurrentID) {
                    networkingScript.s.hood.currentPlayerList2[i] = "(Host) " + networkingScript.s.hood.currentPlayerList2[i];
                } else {
                    string ping = SteamMatchmaking.GetLobbyMemberData(networkingScript.s.hood.ConnectedLobbyID, SteamMatchmaking.GetLobbyMemberByIndex(networkingScript.s.hood.ConnectedLobbyID, i), "ping");
                    // Ping comes from the member data key "ping". An empty value shows as "--",
                    // for example "Name  -- ms" instead of "Name  48 ms".
                    if (ping == "") {
                        ping = "--";
                    }
                    networkingScript.s.hood.currentPlayerList2[i] += "  " + ping + " ms";
                }
            }
        } else {
            // When not connected, both name arrays become empty, so the button loop below runs
            // zero times and never reads currentPlayerListIDs.
            networkingScript.s.hood.currentPlayerList = new string[0];
            networkingScript.s.hood.currentPlayerList2 = new string[0];
        }

        TPlayersListChat.text = "";
        for (int i = 0; i < playerButtons.Count; i++) {
            Destroy(playerButtons[i].gameObject);
        }
        playerButtons.Clear();
        // Content height is the player count times the prefab row height, so 3 players with
        // 30-unit rows give 90.
        playerListContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, networkingScript.s.hood.currentPlayerList2.Length * prefabPlayerButton.GetComponent<RectTransform>().rect.size.y);
        for (int j = 0; j < networkingScript.s.hood.currentPlayerList2.Length; j++) {
            TPlayersListChat.text += networkingScript.s.hood.currentPlayerList2[j] + "\n";
            // The ID is copied into a loop-local variable so that each button's lambda captures
            // its own player.
            CSteamID CurrentID = networkingScript.s.hood.currentPlayerListIDs[j];
            // Each clone is placed j row heights below the template along its up axis, under the
            // same parent.
            currentButtonGameObject = Instantiate(prefabPlayerButton.gameObject, prefabPlayerButton.transform.position + prefabPlayerButton.transform.up * -prefabPlayerButton.GetComponent<RectTransform>().rect.size.y * j, prefabPlayerButton.transform.rotation, prefabPlayerButton.transform.parent);
            currentButtonGameObject.SetActive(true);
            currentButton = currentButtonGameObject.GetComponent<Button>();
            currentButton.onClick.AddListener(() => APressedPlayer(CurrentID));
            currentButton.GetComponentInChildren<TextMeshProUGUI>().text = networkingScript.s.hood.currentPlayerList2[j];
            playerButtons.Add(currentButton);
        }
    }

    public void UpdLobbyCountText(uint _count) {
        TLobbyCount.text = _count.ToString();
    }

    /// <summary>
    /// Sets the count text, destroys the old buttons, sizes the content to the match count, and
    /// makes one button per lobby from GetLobbyByIndex. It then clears pressedRefresh so the
    /// refresh button returns.
    /// </summary>
    public void UpdLobbies(LobbyMatchList_t lobbies) {
        UpdLobbyCountText(lobbies.m_nLobbiesMatching);
        for (int i = 0; i < lobbyButtons.Count; i++) {
            Destroy(lobbyButtons[i].gameObject);
        }
        lobbyButtons.Clear();
        lobbyListContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)lobbies.m_nLobbiesMatching * prefabLobbyButton.GetComponent<RectTransform>().rect.size.y);
        for (int i = 0; i < (long)lobbies.m_nLobbiesMatching; i++) {
            CSteamID CurrentID = SteamMatchmaking.GetLobbyByIndex(i);
            currentButtonGameObject = Instantiate(prefabLobbyButton.gameObject, prefabLobbyButton.transform.position + prefabLobbyButton.transform.up * -prefabLobbyButton.GetComponent<RectTransform>().rect.size.y * i, prefabLobbyButton.transform.rotation, prefabLobbyButton.transform.parent);
            currentButtonGameObject.SetActive(true);
            currentButton = currentButtonGameObject.GetComponent<Button>();
            currentButton.onClick.AddListener(() => APressedLobby(CurrentID));
            foreach (TextMeshProUGUI current in currentButton.GetComponentsInChildren<TextMeshProUGUI>()) {
                // Child texts are filled by their GameObject name, ignoring case. Children with
                // any other name keep the prefab text.
                if (current.gameObject.name.Equals("name", StringComparison.OrdinalIgnoreCase)) {
                    current.text = SteamMatchmaking.GetLobbyData(CurrentID, "name");
                } else if (current.gameObject.name.Equals("map", StringComparison.OrdinalIgnoreCase)) {
                    current.text = SteamMatchmaking.GetLobbyData(CurrentID, "map");
                } else if (current.gameObject.name.Equals("version", StringComparison.OrdinalIgnoreCase)) {
                    current.text = SteamMatchmaking.GetLobbyData(CurrentID, "version");
                } else if (current.gameObject.name.Equals("players", StringComparison.OrdinalIgnoreCase)) {
                    current.text = SteamMatchmaking.GetNumLobbyMembers(CurrentID).ToString() + "/" + SteamMatchmaking.GetLobbyMemberLimit(CurrentID).ToString();
                }
            }
            // The prefab needs a direct child named "Lock". It shows when the lobby has a
            // password.
            currentButtonGameObject.transform.Find("Lock").gameObject.SetActive(networkingScript.s.hood.HasPassword(CurrentID));
            lobbyButtons.Add(currentButton);
        }
        networkingScript.s.hood.pressedRefresh = false;
    }

    /// <summary>
    /// Returns true when any of the six input fields has focus.
    /// </summary>
    public bool NoInput() {
        return IFChat.isFocused || IFLobbyName.isFocused || IFMaxPlayers.isFocused || IFClientPassword.isFocused || IFHostPassword.isFocused || IFLobbyFilter.isFocused;
    }

    public void DebugClear() {
        console.text = "";
        DownScroll();
    }

    /// <summary>
    /// Waits 0.1 s of real time, unaffected by timeScale, and then sets the scroll position to 0,
    /// which is the bottom.
    /// </summary>
    public void DownScroll() {
        StartCoroutine(DoChatDownScroll());
    }

    public void ChatDownScroll() {
        scrollChat.verticalNormalizedPosition = 0f;
    }

    public IEnumerator DoChatDownScroll() {
        yield return new WaitForSecondsRealtime(0.1f);
        ChatDownScroll();
    }

    /// <summary>
    /// Toggles the menu, refreshes the layout and requests a new lobby list. Opening with no
    /// sub-screen active falls back to the lobby screen. In VR, the canvas is mirrored through
    /// mpcanvasmimic.
    /// </summary>
    public void APressedMulti() {
        menuOpen = !menuOpen;
        OpenRefresh();
        APressedRefresh();
        if (menuOpen) {
            SetWindowFocused(true);
            menuOpen = true;
            if (!GChatScreen.activeSelf && !GLobbyMainScreen.activeSelf && !GSettingsScreen.activeSelf) {
                PressedLobby();
            }

            if (mainscript.IsVR()) {
                mainScript2.s.mpcanvasmimic.MimicToMain(canv);
            }
        } else {
            SetWindowFocused(false);
            menuOpen = false;
        }
    }

    /// <summary>
    /// Forces menuOpen to true first, so the toggle in APressedMulti always closes the menu
    /// whatever its current state.
    /// </summary>
    public void Close() {
		menuOpen = true;
		APressedMulti();
	}

	/// <summary>
	/// Every press or change routed through here hides the wrong-password notice.
	/// </summary>
	public void Anything() {
		windowWrongPassword.SetActive(false);
	}

	public void PressedAnything() {
        SetWindowFocused(true);
        Anything();
    }

	public void ChangedAnything() {
		Anything();
	}
	
	public void APressedVoiceChat() {
		PressedAnything();
		networkingScript.s.hood.VoiceChatUpdMic();
		UpdVoiceChatMenu();
	}

	/// <summary>
	/// Steps the microphone index by ±1 with no bounds. UpdVoiceChatMenu shows "No Microphone" once
	/// the index leaves the device range.
	/// </summary>
	public void APressedMicrophoneStep(bool _upOrDown) {
		PressedAnything();
		networkingScript.s.hood.selectedMic += _upOrDown ? 1 : -1;
		networkingScript.s.hood.VoiceChatUpdMic();
		UpdVoiceChatMenu();
	}

	public void APressedClear() {
		PressedAnything();
		DebugClear();
	}
	
	public void APressedCreate() {
		PressedAnything();
		// Creates a public lobby with the typed player limit, or 4 when the text is not a number.
		// Steam reports the result through its callbacks.
		SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, MaxPlayersTyped());
	}

    public void APressedPasswordCancel() {
        PressedAnything();
        windowPassword.SetActive(false);
    }

    public void APressedPasswordOk() {
        PressedAnything();
        windowPassword.SetActive(false);
        APressedConnect(true);
    }

	/// <summary>
	/// The first pass on a lobby with a password opens the prompt. APressedPasswordOk re-enters
	/// with _fromPassword true to skip that check. Otherwise it leaves the current lobby with a
	/// message, hides the menu and joins the selected lobby.
	/// </summary>
	public void APressedConnect(bool _fromPassword) {
		PressedAnything();
        if (!_fromPassword && networkingScript.s.hood.HasPassword(networkingScript.s.hood.SelectedLobbyID)) {
            windowPassword.SetActive(true);
            IFClientPassword.ActivateInputField();
        } else {
            if (SteamP2PNetworkingUnderTheHoodScript.IsConnected()) {
                networkingScript.s.hood.Disconnect("Disconnected from " + SteamMatchmaking.GetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "name") + ": Connecting Other Lobby");
            }
            PressedHide();
            SteamMatchmaking.JoinLobby(networkingScript.s.hood.SelectedLobbyID);
        }
    }
	
	public void APressedDisconnect() {
        string text = "";
        // The disconnect message names the lobby only while connected.
        if (SteamP2PNetworkingUnderTheHoodScript.IsConnected()) {
            text = "Disconnected from " + SteamMatchmaking.GetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "name") + ": Pressed Disconnect";
        } else {
            text = "Disconnected: Pressed Disconnect";
        }
        networkingScript.s.hood.Disconnect(text);
	}
	
	/// <summary>
	/// A second click on the same lobby within 0.75 s connects. Clicks at 3.0 and 3.5 connect,
	/// while clicks at 3.0 and 4.0 only select. The time and ID are stored after the check, so a
	/// third click is compared with the second.
	/// </summary>
	public void APressedLobby(CSteamID _id) {
		PressedAnything();
		networkingScript.s.hood.isSelected = true;
		networkingScript.s.hood.SelectedLobbyID = _id;
		if (SteamP2PNetworkingUnderTheHoodScript.GetTime() - networkingScript.s.hood.lastLobbySelectedTime < 0.75f && networkingScript.s.hood.SelectedLobbyID == networkingScript.s.hood.LastSelectedLobbyID) {
			APressedConnect(false);
		}
		networkingScript.s.hood.LastSelectedLobbyID = networkingScript.s.hood.SelectedLobbyID;
		networkingScript.s.hood.lastLobbySelectedTime = SteamP2PNetworkingUnderTheHoodScript.GetTime();
	}
	
	/// <summary>
	/// Resets the count, marks a refresh in progress, drops the selection and destroys the lobby
	/// buttons. Steam list filters apply to the next RequestLobbyList only, so they are added just
	/// before it.
	/// </summary>
	public void APressedRefresh() {
        UpdLobbyCountText(0);
        PressedAnything();
		networkingScript.s.hood.pressedRefreshTime = SteamP2PNetworkingUnderTheHoodScript.GetTime();
		networkingScript.s.hood.pressedRefresh = true;
		networkingScript.s.hood.isSelected = false;
        for (int i = 0; i < lobbyButtons.Count; i++) {
            Destroy(lobbyButtons[i].gameObject);
        }
        lobbyButtons.Clear();
        if (SteamP2PNetworkingUnderTheHoodScript.IsSteam()) {
			SteamMatchmaking.AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter.k_ELobbyDistanceFilterWorldwide);
			if (IFLobbyFilter.text.Length > 0) {
				// The filter matches the lobby "name" data exactly. An empty filter adds no name
				// filter.
				SteamMatchmaking.AddRequestLobbyListStringFilter("name", IFLobbyFilter.text, ELobbyComparison.k_ELobbyComparisonEqual);
			}
			SteamMatchmaking.RequestLobbyList();
		}
	}
	
	public void APressedDebugSendMessages() {
		PressedAnything();
		// Cycles 0→1→2→0.
		networkingScript.s.hood.debugSentMessages++;
		if (networkingScript.s.hood.debugSentMessages > 2) {
			networkingScript.s.hood.debugSentMessages = 0;
		}
		UpdDebugMessages();
	}
	
	public void APressedDebugRecMessages() {
		PressedAnything();
		networkingScript.s.hood.debugRecMessages++;
		if (networkingScript.s.hood.debugRecMessages > 2) {
			networkingScript.s.hood.debugRecMessages = 0;
		}
		UpdDebugMessages();
	}
	
	public void APressedChatSend() {
        PressedAnything();
        // Empty text is ignored. Otherwise the message is sent to the others, written to the local
        // chat as our own line, and the field is cleared and refocused.
        if (IFChat.text.Length > 0) {
            SteamP2PNetworkingUnderTheHoodScript.Send(msgType.chatMsg, SteamP2PNetworkingUnderTheHoodScript.OwnID(), IFChat.text);
            networkingScript.s.hood.WriteToChat(SteamP2PNetworkingUnderTheHoodScript.OwnID(), IFChat.text);
            IFChat.text = "";
            IFChat.ActivateInputField();
        }
    }

    public void APressedPlayer(CSteamID _id) {
        // The ID is stored on every click, but the kick popup opens only for the host clicking
        // another player.
        networkingScript.s.hood.SelectedPlayerID = _id;
        PressedAnything();
        if (SteamP2PNetworkingUnderTheHoodScript.IsHost() && SteamP2PNetworkingUnderTheHoodScript.OwnID() != _id) {
            windowPlayer.SetActive(true);
            playerName.text = SteamFriends.GetFriendPersonaName(_id);
        }
    }

    public void ApressedKick() {
        PressedAnything();
        // Host status and lobby membership are checked again at press time, since the player may
        // have left while the popup was open.
        if (SteamP2PNetworkingUnderTheHoodScript.IsHost() && SteamP2PNetworkingUnderTheHoodScript.IsPlayerInLobby(networkingScript.s.hood.SelectedPlayerID)) {
            SteamP2PNetworkingUnderTheHoodScript.SendToTarget(networkingScript.s.hood.SelectedPlayerID, msgType.kick, kickType.justKick);
            networkingScript.s.hood.RemovePlayersWithCorrectPassword(networkingScript.s.hood.SelectedPlayerID, true);
        }
        windowPlayer.SetActive(false);
    }

    public void APressedPlayerCancel() {
        PressedAnything();
        windowPlayer.SetActive(false);
    }
	
	public void AChangedPassword() {
		ChangedAnything();
		// Only the host writes the password. Clients just dismiss the notice.
		if (SteamP2PNetworkingUnderTheHoodScript.IsHost()) {
			networkingScript.s.hood.UpdPassword();
		}
	}
	
	public void AChangedLobbyName() {
		ChangedAnything();
		// Only the host writes the lobby name to Steam lobby data.
		if (SteamP2PNetworkingUnderTheHoodScript.IsHost()) {
			SteamMatchmaking.SetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "name", IFLobbyName.text);
		}
	}

	int MaxPlayersTyped() {
		int maxPlayers;
		return int.TryParse(IFMaxPlayers.text, out maxPlayers) ? maxPlayers : 4; // not a number: the field's start value
	}

	public void AChangedMaxPlayers() {
		ChangedAnything();
		// Clamps the value to 2..250 and writes it back without notify, so this handler is not
		// triggered again. For example, "300" becomes 250, "1" becomes 2 and "abc" becomes 4. The
		// int.Parse below then always gets a number.
		IFMaxPlayers.SetTextWithoutNotify(Mathf.Clamp(MaxPlayersTyped(), 2, 250).ToString());
		if (SteamP2PNetworkingUnderTheHoodScript.IsHost()) {
			SteamMatchmaking.SetLobbyMemberLimit(networkingScript.s.hood.ConnectedLobbyID, int.Parse(IFMaxPlayers.text));
		}
	}

    /// <summary>
    /// PressedChat focuses the window, while PressedChat2 opens chat without focusing it and is the
    /// path auto-show uses.
    /// </summary>
    public void PressedChat() {
        SetWindowFocused(true);
        PressedChat2();
    }
    public void PressedChat2() {
        menuOpen = true;
        chatOpen = true;
        GChatScreen.SetActive(true);
        GLobbyMainScreen.SetActive(false);
        GSettingsScreen.SetActive(false);
        DownScroll();
    }
    /// <summary>
    /// Every visit requests a fresh lobby list. In VR, the mimic is taken from the player when none
    /// is set yet.
    /// </summary>
    public void PressedLobby() {
        menuOpen = true;
        chatOpen = false;
        SetWindowFocused(true);
        GChatScreen.SetActive(false);
        GLobbyMainScreen.SetActive(true);
        GSettingsScreen.SetActive(false);
        APressedRefresh();
        if (mainscript.IsVR()) {
            if (mainScript2.s.mpcanvasmimic == null) {
                mainScript2.s.mpcanvasmimic = mainscript.s.player.canvMimic;
            }
            mainScript2.s.mpcanvasmimic.MimicToMain(canv);
        }
    }

    public void PressedSettings() {
        menuOpen = true;
        chatOpen = false;
        SetWindowFocused(true);
        GChatScreen.SetActive(false);
        GLobbyMainScreen.SetActive(false);
        GSettingsScreen.SetActive(true);
    }

    /// <summary>
    /// Closes the menu and relays out the closed state through OpenRefresh.
    /// </summary>
    public void PressedHide() {
        menuOpen = false;
        SetWindowFocused(false);
        OpenRefresh();
    }

    /// <summary>
    /// Toggles between the two spawn types. Only a host publishes the new value to lobby data.
    /// </summary>
    public void PressedSpawnType() {
        SetWindowFocused(true);
        Debug.Log("CLOG PressedSpawnType");

        switch (startSpawn) {
            case startSpawnType.nearHost:
                startSpawn = startSpawnType.atStart;
                break;
            case startSpawnType.atStart:
                startSpawn = startSpawnType.nearHost;
                break;
            default:
                startSpawn = startSpawnType.nearHost;
                break;
        }
        UpdSpawnTypeText();
        if (SteamP2PNetworkingUnderTheHoodScript.IsHost()) {
            UpdSpawnType();
        }
    }

    public void UpdSpawnType() {
        SteamMatchmaking.SetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "spawntype", ((int)startSpawn).ToString());
    }

    public startSpawnType GetSpawnType() {
        // Reads the "spawntype" value written by UpdSpawnType, so "1" gives atStart. int.Parse
        // needs a numeric value here.
        return (startSpawnType)int.Parse(SteamMatchmaking.GetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "spawntype"));
    }

    public void UpdSpawnTypeText() {
        switch (startSpawn) {
            case startSpawnType.nearHost:
                TSpawnType.text = ls.l.g(ls.w.xnearhost);
                break;
            case startSpawnType.atStart:
                TSpawnType.text = ls.l.g(ls.w.xatstart);
                break;
        }
    }

    public void ChangedVoiceChat() {
        SetWindowFocused(true);
        settings.BVoiceChat = TVoiceChat.isOn;
        SaveSettings();
    }

    public void ChangedVoiceChatType() {
        SetWindowFocused(true);
        // Cycles pushToTalk → toggle → continous → pushToTalk. It then updates the label, saves,
        // and re-applies the microphone mode.
        switch (settings.voiceChat) {
            case voiceChatSetting.pushToTalk:
                settings.voiceChat = voiceChatSetting.toggle;
                break;
            case voiceChatSetting.toggle:
                settings.voiceChat = voiceChatSetting.continous;
                break;
            default:
                settings.voiceChat = voiceChatSetting.pushToTalk;
                break;
        }
        UpdVoiceChatText();
        SaveSettings();
        networkingScript.s.hood.VoiceChatUpdMic();
    }

    public void UpdVoiceChatText() {
        switch (settings.voiceChat) {
            case voiceChatSetting.pushToTalk:
                TextVoiceChat.text = ls.l.g(ls.w.xvoicepushtotalk);
                break;
            case voiceChatSetting.toggle:
                TextVoiceChat.text = ls.l.g(ls.w.xvoicetoggle);
                break;
            case voiceChatSetting.continous:
                TextVoiceChat.text = ls.l.g(ls.w.xvoicecontinous);
                break;
        }
    }

    public void SaveSettings() {
        // The settings file is "multiplayerSettings.tldc" in the pathscript.path() directory.
        // Write failures are logged, not thrown.
        string text = (pathscript.path() + "/" + filename + kit);
        try {
            File.WriteAllText(text, JsonUtility.ToJson(settings));
            Debug.Log("CLOG MP SaveSettings: " + text);
        } catch {
            Debug.Log("CLOG MP SaveSettings ERROR (couldn't save): " + text);
        }
    }

    /// <summary>
    /// Falls back to ResetSettings when the file is missing, unreadable or parses to null. The
    /// values are then pushed to the controls without notify, so their Changed handlers do not fire
    /// and save again.
    /// </summary>
    private void LoadSettings() {
        string text = pathscript.path() + "/" + filename + kit;
        Debug.Log("CLOG MP LoadSettings: " + text);
        if (File.Exists(text)) {
            Debug.Log("CLOG multiplayerSettings exists");
            try {
                settings = JsonUtility.FromJson<multiplayerSettings>(File.ReadAllText(text));
                if (settings == null) {
                    Debug.Log("CLOG MP settings null");
                    ResetSettings();
                }
            } catch {
                Debug.Log("CLOG MP multiplayerSettings Error");
                ResetSettings();
            }
        } else {
            Debug.Log("multiplayerSettings file not exists: " + text);
            ResetSettings();
        }

        TNotification.SetIsOnWithoutNotify(settings.BNotification);
        TAutoShow.SetIsOnWithoutNotify(settings.BAutoShow);
        TAutoHide.SetIsOnWithoutNotify(settings.BAutoHide);
        TShowNames.SetIsOnWithoutNotify(settings.BShowNames);
        SSize.SetValueWithoutNotify(settings.FSize);
        TVoiceChat.SetIsOnWithoutNotify(settings.BVoiceChat);
        UpdVoiceChatText();
        RefreshMainSize();
    }

    /// <summary>
    /// Creates the settings object only if none exists, then overwrites every field with its
    /// default.
    /// </summary>
    public void ResetSettings() {
        if (settings == null) {
            settings = new multiplayerSettings();
        }

        settings.BNotification = true;
        settings.BAutoShow = false;
        settings.BAutoHide = false;
        settings.BShowNames = true;
        settings.FSize = 0.5f;
        settings.BVoiceChat = true;
        settings.voiceChat = voiceChatSetting.pushToTalk;
        SSize.value = 0.5f;
        UpdVoiceChatText();
    }

    /// <summary>
    /// FSize scales the window. At 0 it is (520, −700), at 0.5 it is (1020, −400), and at 1 it is
    /// (1520, −100), relative to the anchors.
    /// </summary>
    public void RefreshMainSize() {
        mainRect.sizeDelta = new Vector2(520f + settings.FSize * 1000f, -700f + settings.FSize * 600f);
    }

    public void ChangedNotifications() {
        SetWindowFocused(true);
        settings.BNotification = TNotification.isOn;
        SaveSettings();
    }

    public void ChangedAutoShow() {
        SetWindowFocused(true);
        settings.BAutoShow = TAutoShow.isOn;
        SaveSettings();
    }

    public void ChangedAutoHide() {
        SetWindowFocused(true);
        settings.BAutoHide = TAutoHide.isOn;
        SaveSettings();
    }

    public void ChangedShowNames() {
        SetWindowFocused(true);
        settings.BShowNames = TShowNames.isOn;
        SaveSettings();
        // The name setting is also pushed to syncScript when an instance exists.
        if (syncScript.s != null) {
            syncScript.s.UpdShowNames();
        }
        
    }

    public void ChangedSize() {
        SetWindowFocused(true);
        settings.FSize = SSize.value;
        SaveSettings();
        RefreshMainSize();
    }

    /// <summary>
    /// Only stores the flag. UpdateRefresh applies the focus colour.
    /// </summary>
    public void SetWindowFocused(bool _value) {
        windowFocused = _value;
    }

    /// <summary>
    /// JsonUtility serialises these public fields, storing the enum as its integer.
    /// </summary>
    [Serializable]
    public class multiplayerSettings {
        public bool BNotification;
        public bool BAutoShow;
        public bool BAutoHide;
        public bool BShowNames;
        public float FSize;
        public bool BVoiceChat;
        public voiceChatSetting voiceChat;
    }
    /// <summary>
    /// Numeric values are pushToTalk 0, continous 1 and toggle 2. Saved files hold these integers,
    /// so reordering the members would change what existing files mean.
    /// </summary>
    public enum voiceChatSetting {
        pushToTalk,
        continous,
        toggle
    }
    /// <summary>
    /// filename and kit together form the settings file name used by SaveSettings and LoadSettings.
    /// </summary>
    string filename = "multiplayerSettings";
    string kit = ".tldc";
} // class end
