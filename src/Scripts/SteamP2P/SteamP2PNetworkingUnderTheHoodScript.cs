/*
 * Runs peer-to-peer multiplayer over Steam lobbies. Init registers the Steamworks lobby and
 * session callbacks, and Upd is then polled each frame to drain incoming packets, resend join and
 * ping messages and run voice chat. Outgoing values are serialized by DataByteConverterScript with
 * the msgType as byte 0. A host fans each message out to the other lobby members, while a client
 * sends only to the lobby owner. Both directions are gated by a password scheme: the lobby data
 * key "password" holds "1" or "0", and the host keeps and broadcasts playersWithCorrectPassword.
 * The static helpers read state through networkingScript.s.hood, so that instance must exist
 * before any of them run.
 */
using UnityEngine;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorbeTix
{
    public class SteamP2PNetworkingUnderTheHoodScript : MonoBehaviour
    {
		[Header("\tMisc")]
		public bool isHost;
		public bool isConnected;
		/// <summary>
		/// While false and connected, Upd calls ClientSendOnJoin again every onJoinInterval
		/// seconds. OnLobbyEnter and an accepted password reply reset it to false.
		/// </summary>
		public bool sentOnJoin;
		public bool isSelected;
        /// <summary>
        /// Client-side flag: true once the host accepted our password, or at once when the lobby
        /// has no password.
        /// </summary>
        public bool hasCorrectPassword;

        /// <summary>
        /// The host builds this list itself. Clients overwrite their copy from passwordPlayerList
        /// messages in GotPlayerListWithCorrectPassword.
        /// </summary>
        public List<CSteamID> playersWithCorrectPassword = new List<CSteamID>();

        public bool forceReliable;
		/// <summary>
		/// Set by the SetSendUnusual methods until ResetSendUnusual. When true, a host broadcast in
		/// SendBytes reaches only oneSendTarget.
		/// </summary>
		public bool forceOneSendTarget;
		public bool pressedRefresh;
		/// <summary>
		/// Byte counters for the current one-second window. Upd shows them through UpdDataText and
		/// then zeroes them.
		/// </summary>
		public int dataIn;
		public int dataOut;
        public int debugSentMessages;
        /// <summary>
        /// Debug verbosity. A value of 1 or more logs accepted and declined sessions and dropped
        /// unexpected packets.
        /// </summary>
        public int debugRecMessages;
        /// <summary>
        /// Index into Microphone.devices; VoiceChatUpdMic wraps it into range.
        /// </summary>
        public int selectedMic;

        public float lastLobbySelectedTime;
		public float nextTimeUpdTime;
		public float pressedRefreshTime;
		public float voiceChatNextTime;
		public float dataNextTime;
		public float nextPingTime;
        public float nextOnJoinTime;
        /// <summary>
        /// Realtime when the last ping was sent; RRPingBack subtracts it to get the round trip.
        /// </summary>
        public float pingTime;

        /// <summary>
        /// Looping microphone recording that VoiceChat samples in full on each send.
        /// </summary>
        public AudioClip voiceSendClip;

		public CSteamID SelectedLobbyID;
		public CSteamID SelectedPlayerID;
		public CSteamID LastSelectedLobbyID;
		public CSteamID ConnectedLobbyID;
		public CSteamID listCurrentID;
		public CSteamID oneSendTarget;

		public string changedPlayer;
		public string[] lastPlayerList;
		/// <summary>
		/// OnLobbyChange compares these two arrays after refreshing the menu's player list, to name
		/// who joined or left.
		/// </summary>
		public string[] currentPlayerList;
		public string[] currentPlayerList2;
		public CSteamID[] currentPlayerListIDs;

		/// <summary>
		/// The callback handles are kept in fields so the Steamworks registrations stay referenced
		/// for as long as this object lives.
		/// </summary>
		private Callback<LobbyCreated_t> CallbackLobbyCreated;
		private Callback<LobbyMatchList_t> CallbackLobbyListed;
		private Callback<LobbyChatUpdate_t> CallbackLobbyChanged;
		private Callback<LobbyEnter_t> CallbackLobbyEnter;
		private Callback<LobbyDataUpdate_t> CallbackLobbyDataUpdate;
		private Callback<P2PSessionRequest_t> P2PSessionRequest;
        private Callback<P2PSessionConnectFail_t> P2PSessionConnectFailCallback;

		/// <summary>
		/// holdingVoiceChat mirrors the held input each Upd. toggleVoiceChatActive flips on each
		/// key press in toggle mode.
		/// </summary>
		public bool holdingVoiceChat;
		public bool toggleVoiceChatActive;

        /// <summary>
        /// Registers the callbacks only when SteamManager is initialized, but always tries to start
        /// the microphone.
        /// </summary>
        public void Init()
        {
			if (IsSteam())
			{
				CallbackLobbyCreated = Callback<LobbyCreated_t>.Create(new Callback<LobbyCreated_t>.DispatchDelegate(OnCreatedLobby));
				CallbackLobbyListed = Callback<LobbyMatchList_t>.Create(new Callback<LobbyMatchList_t>.DispatchDelegate(OnListedLobbies));
				CallbackLobbyChanged = Callback<LobbyChatUpdate_t>.Create(new Callback<LobbyChatUpdate_t>.DispatchDelegate(OnLobbyChange));
				CallbackLobbyEnter = Callback<LobbyEnter_t>.Create(new Callback<LobbyEnter_t>.DispatchDelegate(OnLobbyEnter));
				CallbackLobbyDataUpdate = Callback<LobbyDataUpdate_t>.Create(new Callback<LobbyDataUpdate_t>.DispatchDelegate(OnLobbyDataUpdate));
				P2PSessionRequest = Callback<P2PSessionRequest_t>.Create(new Callback<P2PSessionRequest_t>.DispatchDelegate(OnP2PSessionRequest));
                P2PSessionConnectFailCallback = Callback<P2PSessionConnectFail_t>.Create(new Callback<P2PSessionConnectFail_t>.DispatchDelegate(OnP2PSessionConnectFail));
            }

			VoiceChatUpdMic();
        }

		/// <summary>
		/// The SetSendUnusual family sets send modes that persist across every later Send until
		/// ResetSendUnusual is called.
		/// </summary>
		public void SetSendUnusualToReliable()
		{
			forceReliable = true;
		}

		public void SetSendUnusualToOneReliable(CSteamID _sender)
		{
			forceReliable = true;
			forceOneSendTarget = true;
			oneSendTarget = _sender;
		}

		public void SetSendUnusualToOne(CSteamID _sender)
		{
			forceOneSendTarget = true;
			oneSendTarget = _sender;
		}

		public void ResetSendUnusual()
		{
			forceReliable = false;
			forceOneSendTarget = false;
		}

        private void OnP2PSessionConnectFail(P2PSessionConnectFail_t error)
        {
            // The error field is a raw number, so it is cast to the enum before being turned into
            // text.
            networkingScript.DebugLog("ConnectFail: " + SessionErrorString((EP2PSessionError)error.m_eP2PSessionError));
        }

        /// <summary>
        /// Enum values without a case here produce an empty string.
        /// </summary>
        private string SessionErrorString(EP2PSessionError error)
        {
            string r = "";
            switch (error)
            {
                case EP2PSessionError.k_EP2PSessionErrorMax:
                    r = "Max";
                    break;
                case EP2PSessionError.k_EP2PSessionErrorNone:
                    r = "None";
                    break;
                case EP2PSessionError.k_EP2PSessionErrorNoRightsToApp:
                    r = "You Have No Rights To This App";
                    break;
                case EP2PSessionError.k_EP2PSessionErrorTimeout:
                    r = "Timeout";
                    break;
            }
            return r;
        }

        /// <summary>
        /// Per-frame driver. It updates the input state first so that VoiceChatEnabled sees the
        /// current key. Packets are read before any sends, and the data counters and voice cleanup
        /// run even when not connected.
        /// </summary>
        public void Upd()
        {
			holdingVoiceChat = mainScript2.s.inp.voiceChat;

			if (networkingScript.Menu().settings.voiceChat == SteamP2PMenuHandlerScript.voiceChatSetting.toggle && mainScript2.s.inp.voiceChatDown)
			{
				toggleVoiceChatActive = !toggleVoiceChatActive;
			}

			if (mainScript2.s.inp.voiceChatDown)
			{
				// The microphone is restarted on every key press so that recording starts or stops
				// to match the new push-to-talk or toggle state.
				VoiceChatUpdMic();
			}

			if (IsConnected())
			{
				ReadMessage();

                if (!sentOnJoin && GetTime() > nextOnJoinTime)
                {
                    nextOnJoinTime = GetTime() + networkingScript.s.onJoinInterval;
                    networkingScript.s.ClientSendOnJoin();
                }

				// Only clients ping. The host and offline play never do, and the reply comes back
				// through RRPingBack.
				if (GetTime() > nextPingTime && !IsHostOrSingle())
				{
					nextPingTime = GetTime() + networkingScript.s.pingInterval;
					SSPing();
				}


				VoiceChat();
            }

			// Once per second. For example, if 2048 bytes arrived during the window, the menu
			// shows 2048 and dataIn starts again from 0.
			if (GetTime() > dataNextTime)
			{
				dataNextTime = GetTime() + 1; 
				networkingScript.Menu().UpdDataText();
				dataIn = 0;
				dataOut = 0;
			}

			// Expired voice sources are destroyed along with the clip created for them in
			// PlayVoice. The index is decremented after each RemoveAt so that the element shifted
			// into slot i is not skipped.
			for (int i = 0; i < networkingScript.s.voiceAudioSources.Count; i++)
			{
				if (networkingScript.s.voiceAudioSources[i] != null)
				{
					if (GetTime() > networkingScript.s.voiceAudioSources[i].destroyTime)
					{
						if (networkingScript.s.voiceAudioSources[i].obj != null)
						{
							AudioSource voiceSource = networkingScript.s.voiceAudioSources[i].obj.GetComponent<AudioSource>();
							if (voiceSource != null && voiceSource.clip != null)
							{
								Destroy(voiceSource.clip);
							}
							Destroy(networkingScript.s.voiceAudioSources[i].obj);
						}

						networkingScript.s.voiceAudioSources.RemoveAt(i);
						i -= 1;

					}
				}
				else
				{
					// Null entries, which includes destroyed objects, are pruned in the same pass.
					networkingScript.s.voiceAudioSources.RemoveAt(i);
					i -= 1;
				}
			}
		}

		/// <summary>
		/// These four methods are whitelists of message types that pass the password gate for
		/// unverified peers. The host may send password replies and kicks, and may receive only
		/// password attempts.
		/// </summary>
		public static bool SendWithoutPasswordHost(msgType _type)
		{
			if(_type == msgType.password || _type == msgType.kick)
			{
				return true;
			}
			return false;
		}

		public static bool ReceiveWithoutPasswordHost(msgType _type)
		{
			if (_type == msgType.password)
			{
				return true;
			}
			return false;
		}

		public static bool SendWithoutPasswordClient(msgType _type)
		{
			if (_type == msgType.password || _type == msgType.kick)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A client accepts password replies and kicks from the owner before it is verified.
		/// </summary>
		public static bool ReceiveWithoutPasswordClient(msgType _type)
		{
			if (_type == msgType.password || _type == msgType.kick)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces the whole local list. A null or empty decoded list leaves it empty.
		/// </summary>
		public void GotPlayerListWithCorrectPassword(byte[] _bytes)
		{
			DataByteConverterScript.Receive(_bytes, out List<CSteamID> list);

			playersWithCorrectPassword.Clear();
            if (list != null && list.Count > 0)
			{
				for (int i = 0; i < list.Count; i++)
				{
					playersWithCorrectPassword.Add(list[i]);
				}
			}
		}

        /// <summary>
        /// Lobby search results are handed straight to the menu.
        /// </summary>
        public void OnListedLobbies(LobbyMatchList_t lobbies)
		{
            networkingScript.Menu().UpdLobbies(lobbies);
		}

		/// <summary>
		/// On success this user becomes host. It publishes the lobby's name, map and version, then
		/// the password flag through UpdPassword. The player list is refreshed whether or not
		/// creation succeeded.
		/// </summary>
		public void OnCreatedLobby(LobbyCreated_t lobby)
		{
			if (lobby.m_eResult == EResult.k_EResultOK)
			{
				networkingScript.DebugLog("Created lobby");
				isHost = true;
				ConnectedLobbyID = new CSteamID(lobby.m_ulSteamIDLobby);
				SteamMatchmaking.SetLobbyData(ConnectedLobbyID, "name", networkingScript.Menu().IFLobbyName.text);
				SteamMatchmaking.SetLobbyData(ConnectedLobbyID, "map", menuhandler.s.selectedMapName);
				SteamMatchmaking.SetLobbyData(ConnectedLobbyID, "version", Application.version);

				networkingScript.Menu().UpdSpawnType();
                syncScript.UpdPhysicsLockServer();

				UpdPassword();
			}
			else
			{
				networkingScript.DebugLog("Couldn't create lobby: " + lobby.m_eResult.ToString());
			}
			networkingScript.Menu().UpdPlayersList();
		}

		/// <summary>
		/// Called when members join or leave. If ownership has moved to this user, the host
		/// password box is cleared. UpdPassword then writes "0", so the lobby becomes passwordless
		/// and every member is admitted below.
		/// </summary>
		public void OnLobbyChange(LobbyChatUpdate_t _upd)
		{
			if (SteamMatchmaking.GetLobbyOwner(ConnectedLobbyID) == OwnID())
			{
				if (!isHost)
				{
					networkingScript.Menu().IFHostPassword.SetTextWithoutNotify("");
				}

				isHost = true;
			}

			// Ids that have left the lobby are pruned before any list is broadcast.
			UpdPlayersWithCorrectPassword();

			if (IsHost())
			{
				UpdPassword();

				if (!HasPassword(ConnectedLobbyID))
				{
					// With no password, each other member is added without sending. The full list
					// is then broadcast once after the loop. New ids also trigger HostSendOnJoin
					// inside AddPlayersWithCorrectPassword.
					for (int i = 0; i < SteamMatchmaking.GetNumLobbyMembers(ConnectedLobbyID); i++)
					{
						CSteamID id = SteamMatchmaking.GetLobbyMemberByIndex(ConnectedLobbyID, i);

						if (id != OwnID())
						{
							AddPlayersWithCorrectPassword(id, false);
						}
					}
				}

				Send(msgType.passwordPlayerList, playersWithCorrectPassword);
			}

			networkingScript.Menu().UpdPlayersList();
			if (IsConnected())
			{
				// When the lengths differ, the first name found in the longer array but not in the
				// shorter one is logged. For example, last {A,B} and current {A,B,C} logs "C
				// Connected".
				if (currentPlayerList.Length > lastPlayerList.Length)
				{
					for (int i = 0; i < currentPlayerList.Length; i++)
					{
						if (!lastPlayerList.Contains(currentPlayerList[i]))
						{
							changedPlayer = currentPlayerList[i];
							break;
						}
					}
					networkingScript.DebugLog(changedPlayer + " Connected");
				}
				else if(currentPlayerList.Length < lastPlayerList.Length)
				{
					for (int i = 0; i < lastPlayerList.Length; i++)
					{
						if (!currentPlayerList.Contains(lastPlayerList[i]))
						{
							changedPlayer = lastPlayerList[i];
							break;
						}
					}
					networkingScript.DebugLog(changedPlayer + " Disconnected");

				}
				else
				{
					// On equal lengths it falls back to the state flag. Only an exact Entered
					// value counts as a join, and anything else is logged as a disconnect.
					if (_upd.m_rgfChatMemberStateChange == (uint)EChatMemberStateChange.k_EChatMemberStateChangeEntered)
					{
						networkingScript.DebugLog("Someone Connected");
					}
					else
					{
						networkingScript.DebugLog("Someone Disconnected");
					}

				}
			}
			else
			{
				if (_upd.m_rgfChatMemberStateChange == (uint)EChatMemberStateChange.k_EChatMemberStateChangeEntered)
				{
					networkingScript.DebugLog("Someone Connected??");
				}
				else
				{
					networkingScript.DebugLog("Someone Disconnected??");
				}
			}
		}

		/// <summary>
		/// Password state is reset first so verification from a previous lobby never carries over.
		/// </summary>
		public void OnLobbyEnter(LobbyEnter_t _enter)
		{
			hasCorrectPassword = false;
            playersWithCorrectPassword.Clear();
			if (_enter.m_EChatRoomEnterResponse == (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
			{
				isConnected = true;
				ConnectedLobbyID = new CSteamID(_enter.m_ulSteamIDLobby);
				sentOnJoin = false;
				// A lobby without a password counts as verified at once. Otherwise the client
				// waits for the host's "1" reply in PasswordHandle.
				hasCorrectPassword = !HasPassword(ConnectedLobbyID);

				if (hasCorrectPassword)
				{
					networkingScript.Menu().IFClientPassword.SetTextWithoutNotify("");
				}

				networkingScript.DebugLog("Connected to: " + SteamMatchmaking.GetLobbyData(new CSteamID(_enter.m_ulSteamIDLobby), "name"));
			}
			else
			{
				networkingScript.DebugLog("Couldn't enter lobby " + SteamMatchmaking.GetLobbyData(new CSteamID(_enter.m_ulSteamIDLobby), "name") + ", " + GetCouldntEnterReason(_enter.m_EChatRoomEnterResponse));
			}
			networkingScript.Menu().UpdPlayersList();
		}

		public void OnLobbyDataUpdate(LobbyDataUpdate_t _data)
		{
			networkingScript.Menu().UpdPlayersList();
		}

        /// <summary>
        /// Builds a message and always disconnects. kickType values not handled here disconnect
        /// with an empty message.
        /// </summary>
        public void Kick(kickType _type)
        {
			networkingScript.Menu().PressedAnything();

            string disconnectMessage = "";
			switch (_type)
			{
				case kickType.kicked:
                    if (IsConnected())
                    {
                        disconnectMessage = "Disconnected from " + SteamMatchmaking.GetLobbyData(ConnectedLobbyID, "name") + ": Kicked";
                    }
                    else
                    {
                        disconnectMessage = "Disconnected: Kicked";
                    }
                    break;
				case kickType.wrongPassword:
					if (IsConnected())
					{
						// A wrong password reopens the menu on a refreshed lobby list and shows
						// the wrong-password window.
						networkingScript.Menu().menuOpen = true;
						networkingScript.Menu().SetWindowFocused(true);
						networkingScript.Menu().OpenRefresh();
						networkingScript.Menu().APressedRefresh();
						networkingScript.Menu().windowWrongPassword.SetActive(true);

                        disconnectMessage = "Disconnected from " + SteamMatchmaking.GetLobbyData(ConnectedLobbyID, "name") + ": Wrong Password";
                    }
                    else
                    {
                        disconnectMessage = "Disconnected: Wrong Password";
                    }
                    break;
			}
            Disconnect(disconnectMessage);
        }

        /// <summary>
        /// Leaves the Steam lobby only when connected, but resets the local connection and password
        /// state in every case.
        /// </summary>
        public void Disconnect(string _DisplayMSG)
        {
			networkingScript.DebugLog(_DisplayMSG);

			if (IsConnected())
			{
				SteamMatchmaking.LeaveLobby(ConnectedLobbyID);
			}

            playersWithCorrectPassword.Clear();
			isConnected = false;
			isHost = false;
            hasCorrectPassword = false;
			networkingScript.Menu().UpdPlayersList();
		}

        /// <summary>
        /// Wraps the index before use. With 3 devices, 3 becomes 0 and -1 becomes 2. Every device
        /// is stopped, and only the selected one restarts when voice chat is enabled. With no
        /// devices the index ends at 0 and nothing starts.
        /// </summary>
        public void VoiceChatUpdMic()
        {
			if (selectedMic >= Microphone.devices.Length)
			{
				selectedMic = 0;
			}
			if (selectedMic < 0)
			{
				selectedMic = Microphone.devices.Length - 1;
			}

			for (int i = 0; i < Microphone.devices.Length; i++)
			{
				Microphone.End(Microphone.devices[i]);
			}

			if (VoiceChatEnabled() && selectedMic >= 0 && selectedMic < Microphone.devices.Length)
			{
				voiceSendClip = Microphone.Start(Microphone.devices[selectedMic], true, networkingScript.s.voiceLengthSec, networkingScript.s.voiceSampleRate);
			}
		}

		/// <summary>
		/// True only when voice chat is on in settings and the mode allows it: continuous mode
		/// always, push-to-talk while held, and toggle while toggled on.
		/// </summary>
		public bool VoiceChatEnabled()
		{
			return networkingScript.Menu().settings.BVoiceChat && (networkingScript.Menu().settings.voiceChat == SteamP2PMenuHandlerScript.voiceChatSetting.continous || (networkingScript.Menu().settings.voiceChat == SteamP2PMenuHandlerScript.voiceChatSetting.pushToTalk && holdingVoiceChat) || (networkingScript.Menu().settings.voiceChat == SteamP2PMenuHandlerScript.voiceChatSetting.toggle && toggleVoiceChatActive));
		}

		/// <summary>
		/// Every playerVoiceChatInterval seconds, sends the whole looping buffer together with the
		/// microphone's current write position. The next time is set before the null check, so a
		/// missing clip is retried one interval later.
		/// </summary>
		public void VoiceChat()
		{
			if (VoiceChatEnabled())
			{
				if (GetTime() > voiceChatNextTime)
				{
					voiceChatNextTime = GetTime() + networkingScript.s.playerVoiceChatInterval;

					if (voiceSendClip == null)
					{
						return;
					}

					// The buffer length equals voiceLengthSec times voiceSampleRate. For example,
					// 1 second at 16000 Hz gives 16000 floats per send.
					float[] floats = new float[voiceSendClip.samples];
					voiceSendClip.GetData(floats, 0);

					int start = Microphone.GetPosition(Microphone.devices[selectedMic]);

                    Send(msgType.voiceChat, OwnID(), floats, start);
					
				}
			}
		}
		/// <summary>
		/// Decodes in the same order VoiceChat sends: id, samples, start position.
		/// </summary>
		public void RRVoice(byte[] _bytes)
		{
			DataByteConverterScript.Receive(_bytes, out CSteamID id, out float[] floats, out int start);
			PlayVoice(id, floats, start);
		}
		/// <summary>
		/// Each packet spawns a new voice source at the speaker's Th transform. Its mono clip uses
		/// voiceSampleRate and playback jumps to the sender's recording position. The source is
		/// queued for destruction after the clip's length, and random numbers are added to the clip
		/// name.
		/// </summary>
		public void PlayVoice(CSteamID _id, float[] _voice, int _tart)
		{
            if (syncScript.s != null && syncScript.s.players != null)
            {
                syncScript.playerSyncClass player = syncScript.s.GetPlayerBySteamID(_id);

				if (player != null && player.mpscript != null)
				{
					AudioSource source = Instantiate(networkingScript.s.voiceSourcePrefab.gameObject, player.mpscript.Th.position, player.mpscript.Th.rotation, player.mpscript.Th.parent).GetComponent<AudioSource>();

					AudioClip voiceClip = AudioClip.Create(
						SteamFriends.GetFriendPersonaName(_id) + "_voiceClip_" + UnityEngine.Random.Range(100, 100000).ToString() + "_" + UnityEngine.Random.Range(100, 100000).ToString(), 
						_voice.Length, 1, networkingScript.s.voiceSampleRate, false);

					voiceClip.SetData(_voice, 0);

					source.clip = voiceClip;

					if (!source.isPlaying)
					{
						source.Play();
					}

					// Set after Play so that playback starts from the sender's write position
					// rather than from sample 0.
					source.timeSamples = _tart;

					networkingScript.s.voiceAudioSources.Add(new destroyVoiceAudioSourceClass(source.gameObject, voiceClip.length));

					player.mpscript.Speak(source);
				}
            }
        }
		/// <summary>
		/// Decodes sender id then text, matching how chat is sent.
		/// </summary>
		public void RRChat(byte[] _bytes)
		{
			DataByteConverterScript.Receive(_bytes, out CSteamID id, out string msg);
			WriteToChat(id, msg);
		}

        public void WriteToChat(CSteamID _id, string _msg)
        {
			networkingScript.DebugLog(SteamFriends.GetFriendPersonaName(_id) + ": " + _msg);
		}

		public void SSPing()
		{
			// The send time is stored before sending. On a client, Send routes only to the lobby
			// owner.
			pingTime = GetTime();
            Send(msgType.ping);
		}

		public void RRPing(CSteamID _ID)
		{
            // The reply goes only to the pinging peer.
            SSPingBack(_ID);
		}

        public void SSPingBack(CSteamID _target)
        {
			SendToTarget(_target, msgType.pingBack);
        }

		public void RRPingBack()
		{
			// Round trip in milliseconds. Sent at 10.000 and answered at 10.085 gives "85". It is
			// published as lobby member data together with the game version.
			SteamMatchmaking.SetLobbyMemberData(ConnectedLobbyID, "ping", Mathf.Round((GetTime() - pingTime) * 1000).ToString());
			SteamMatchmaking.SetLobbyMemberData(ConnectedLobbyID, "version", Application.version);
			networkingScript.Menu().UpdPlayersList();
		}

		/// <summary>
		/// Linear scan of the connected lobby's members; returns false when not connected.
		/// </summary>
		public static bool IsPlayerInLobby(CSteamID _sid)
		{
			if (IsConnected())
			{
				for (int i = 0; i < SteamMatchmaking.GetNumLobbyMembers(networkingScript.s.hood.ConnectedLobbyID); i++)
				{
					if (SteamMatchmaking.GetLobbyMemberByIndex(networkingScript.s.hood.ConnectedLobbyID, i) == _sid)
					{
						return true;
					}
				}
			}
			return false;
		}

        /// <summary>
        /// The host checks the received string against the host password box. A match, or a lobby
        /// without a password, replies "1" and admits the sender; a mismatch kicks and removes
        /// them. The client treats "1" as acceptance.
        /// </summary>
        public void PasswordHandle(CSteamID _SenderID, byte[] _bytes)
		{
			if (IsConnected())
			{
				DataByteConverterScript.Receive(_bytes, out string pw);
				if (IsHost())
				{
					if (HasPassword(ConnectedLobbyID))
					{
						if (networkingScript.Menu().IFHostPassword.text == pw)
						{
							SendToTarget(_SenderID, msgType.password, "1");
							AddPlayersWithCorrectPassword(_SenderID, true);
						}
						else
						{
							SendToTarget(_SenderID, msgType.kick, kickType.wrongPassword);
							RemovePlayersWithCorrectPassword(_SenderID, true);
						}
					}
					else
					{
						SendToTarget(_SenderID, msgType.password, "1");
						AddPlayersWithCorrectPassword(_SenderID, true);
					}
				}
				else
				{
					// A client ignores any reply other than "1".
					if (pw == "1")
					{
						hasCorrectPassword = true;
                        sentOnJoin = false;
						networkingScript.Menu().IFClientPassword.SetTextWithoutNotify("");
					}
				}
			}
		}

		/// <summary>
		/// Prunes first. HostSendOnJoin runs only for an id that is new to the list, so repeated
		/// accepts do not resend it. When _send is true the whole list is broadcast.
		/// </summary>
		public void AddPlayersWithCorrectPassword(CSteamID _id, bool _send)
		{
            UpdPlayersWithCorrectPassword();
            if (!playersWithCorrectPassword.Contains(_id))
			{
				playersWithCorrectPassword.Add(_id);
                networkingScript.s.HostSendOnJoin(_id);
            }
			if (_send)
			{
				Send(msgType.passwordPlayerList, playersWithCorrectPassword);
			}
		}

		public void RemovePlayersWithCorrectPassword(CSteamID _id, bool _send)
		{
            UpdPlayersWithCorrectPassword();
            if (playersWithCorrectPassword.Contains(_id))
			{
				playersWithCorrectPassword.Remove(_id);
			}
			if (_send)
			{
                Send(msgType.passwordPlayerList, playersWithCorrectPassword);
			}
		}

        /// <summary>
        /// Removes ids no longer in the lobby. i-- keeps the next element from being skipped after
        /// RemoveAt.
        /// </summary>
        public void UpdPlayersWithCorrectPassword()
        {
            for (int i = 0; i < playersWithCorrectPassword.Count; i++)
            {
				if (!IsPlayerInLobby(playersWithCorrectPassword[i]))
				{
					playersWithCorrectPassword.RemoveAt(i);
                    i--;
				}
            }
		}

        public void KickHandle(byte[] _bytes)
        {
			// The host and offline play ignore kick messages.
			if (!IsHostOrSingle())
			{
				DataByteConverterScript.Receive(_bytes, out kickType type);
				Kick(type);
			}
        }

        /// <summary>
        /// The first value must be a msgType; it becomes byte 0, which every receiver reads to
        /// dispatch. The delivery mode comes from networkingScript.SendType.
        /// </summary>
        public static void Send(params object[] _values)
		{
			msgType type = (msgType)_values[0];
			SendBytes(DataByteConverterScript.GetBytes(_values), networkingScript.SendType(type));
		}

		public static void SendToTarget(CSteamID _target, params object[] _values)
		{
			msgType type = (msgType)_values[0];
			SendBytesToTarget(_target, DataByteConverterScript.GetBytes(_values), networkingScript.SendType(type));
		}

		/// <summary>
		/// Host: sends to every other member who is verified or for whom the type is exempt,
		/// narrowed to oneSendTarget when forced. Client: sends only to the owner, and only when
		/// verified or the type is exempt.
		/// </summary>
		public static void SendBytes(byte[] _bytes, EP2PSend sendType)
		{
			if (IsHost())
			{
				for (int i = 0; i < SteamMatchmaking.GetNumLobbyMembers(networkingScript.s.hood.ConnectedLobbyID); i++)
				{
					CSteamID id = SteamMatchmaking.GetLobbyMemberByIndex(networkingScript.s.hood.ConnectedLobbyID, i);
					if (id != OwnID())
					{
						if (HasCorrectPassword(id) || SendWithoutPasswordHost((msgType)_bytes[0]))
						{
							if (!networkingScript.s.hood.forceOneSendTarget || (networkingScript.s.hood.forceOneSendTarget && id == networkingScript.s.hood.oneSendTarget))
							{
								SendBytesToTarget(id, _bytes, sendType);
							}
						}
					}
				}
			}
			else
			{
				if (IsConnected())
				{
					if (HasCorrectPassword() || SendWithoutPasswordClient((msgType)_bytes[0]))
					{
						SendBytesToTarget(SteamMatchmaking.GetLobbyOwner(networkingScript.s.hood.ConnectedLobbyID), _bytes, sendType);
					}
				}
			}
		}

        /// <summary>
        /// Does nothing when not connected. dataOut counts only packets Steam accepted for sending.
        /// </summary>
        public static void SendBytesToTarget(CSteamID _id, byte[] _bytes, EP2PSend _sendType)
        {
			if (IsConnected())
			{
				if (SteamNetworking.SendP2PPacket(_id, _bytes, (uint)_bytes.Length, _sendType))
				{
					networkingScript.s.hood.dataOut += _bytes.Length;
					if (networkingScript.DebugMessageType((msgType)_bytes[0], networkingScript.s.hood.debugSentMessages)) networkingScript.DebugLog("Sent " + ((msgType)_bytes[0]).ToString() + " Length: " + _bytes.Length + " To " + SteamFriends.GetFriendPersonaName(_id));
				}
				else
				{
					networkingScript.DebugLog("Couldn't send " + ((msgType)_bytes[0]).ToString() + " , " + _sendType.ToString() + " , Length: " + _bytes.Length);
				}
			}
        }

		/// <summary>
		/// Session-level filter: the host accepts lobby members and a client accepts only the
		/// owner. Requests that are declined are only logged.
		/// </summary>
		public void OnP2PSessionRequest(P2PSessionRequest_t _request)
		{
			if (Expected(_request.m_steamIDRemote))
			{
				SteamNetworking.AcceptP2PSessionWithUser(_request.m_steamIDRemote);
				if (debugRecMessages >= 1) networkingScript.DebugLog("Accepted P2PS Session: " + SteamFriends.GetFriendPersonaName(_request.m_steamIDRemote));
			}
			else
			{
				if (debugRecMessages >= 1) networkingScript.DebugLog("Declined P2P Session: " + SteamFriends.GetFriendPersonaName(_request.m_steamIDRemote));
			}
		}

		/// <summary>
		/// Per-packet gate. On the host the sender must be in the lobby and either verified or
		/// sending an exempt type. On a client the sender must be the owner. For example, an
		/// unverified member's voiceChat packet is dropped by the host.
		/// </summary>
		public static bool Expected(CSteamID _ID, msgType _type)
		{
			bool inLobby = false;

			if (IsHost())
			{
				for (int i = 0; i < SteamMatchmaking.GetNumLobbyMembers(networkingScript.s.hood.ConnectedLobbyID); i++)
				{
					if (SteamMatchmaking.GetLobbyMemberByIndex(networkingScript.s.hood.ConnectedLobbyID, i) == _ID)
					{
						inLobby = true;

                        if (HasCorrectPassword(_ID) || ReceiveWithoutPasswordHost(_type))
						{
							return true;
						}
					}
				}
			}
			else
			{
				if (IsConnected())
				{
					if (HasCorrectPassword() || ReceiveWithoutPasswordClient(_type))
					{
                        if (SteamMatchmaking.GetLobbyOwner(networkingScript.s.hood.ConnectedLobbyID) == _ID)
						{
							return true;
						}
					}
				}
			}

			if (networkingScript.s.hood.debugRecMessages >= 1)
				networkingScript.DebugLog(
                    "Not Expected Message\n" + IsHost().ToString() + 
                    "\n" + (inLobby ? "In Lobby" : "Not In Lobby") +
                    "\nReceiveWithoutPasswordHost(" + _type.ToString() + "): " + ReceiveWithoutPasswordHost(_type).ToString()
                    );
			return false;
		}

		/// <summary>
		/// Session variant without any password or type check.
		/// </summary>
		public bool Expected(CSteamID _ID)
		{
			if (IsHost())
			{
				if (IsPlayerInLobby(_ID))
				{
					return true;
				}
			}
			else
			{
				if (IsConnected())
				{
					if (SteamMatchmaking.GetLobbyOwner(ConnectedLobbyID) == _ID)
					{
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Drains every queued packet each frame. dataIn counts the size before reading. Packets
		/// that pass Expected are dispatched on byte 0 to ProcessMessage.
		/// </summary>
		public void ReadMessage()
		{
			while (SteamNetworking.IsP2PPacketAvailable(out uint msgSize))
			{
				dataIn += (int)msgSize;

				byte[] bytes = new byte[msgSize];

				// Get the message
				if (SteamNetworking.ReadP2PPacket(bytes, msgSize, out _, out CSteamID _SenderID))
				{
					if (Expected(_SenderID, (msgType)bytes[0]))
					{
						networkingScript.s.ProcessMessage(_SenderID, bytes, (msgType)bytes[0]);
					}
					else
					{
						if (debugRecMessages >= 1) networkingScript.DebugLog("Unexpected Message From: " + SteamFriends.GetFriendPersonaName(_SenderID) + " Type: " + ((msgType)bytes[0]).ToString() + " , Length: " + bytes.Length);
					}
				}
			}
		}

		/// <summary>
		/// Relays a received packet to every verified member except this user. The original sender
		/// gets it back only for types where SendBackToSenderType is true. The one-target mode and
		/// the exempt-type rules are not applied here.
		/// </summary>
		public void ForwardMessage(CSteamID _SenderID, byte[] _bytes, EP2PSend _type)
        {
			for (int i = 0; i < SteamMatchmaking.GetNumLobbyMembers(ConnectedLobbyID); i++)
			{
				CSteamID id = SteamMatchmaking.GetLobbyMemberByIndex(ConnectedLobbyID, i);

				if (id != OwnID())
				{
					if (id != _SenderID || networkingScript.SendBackToSenderType((msgType)_bytes[0]))
					{
						if (HasCorrectPassword(id))
						{
                            SendBytesToTarget(id, _bytes, _type);
						}
					}
                }
			}
		}

		/// <summary>
		/// Only the host writes the flag: "0" for an empty host password box and "1" otherwise.
		/// </summary>
		public void UpdPassword()
		{
			if (IsHost())
			{
				if (networkingScript.Menu().IFHostPassword.text == "")
				{
					SteamMatchmaking.SetLobbyData(ConnectedLobbyID, "password", "0");
				}
				else
				{
					SteamMatchmaking.SetLobbyData(ConnectedLobbyID, "password", "1");
                }
			}
		}

		/// <summary>
		/// Any value other than "1", including missing data, means no password.
		/// </summary>
		public bool HasPassword(CSteamID _lobbyID)
		{
			return SteamMatchmaking.GetLobbyData(_lobbyID, "password") == "1";
		}

        public string GetCouldntEnterReason(uint _reason)
        {
			switch(_reason)
            {
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess:
					return "Success";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist:
					return "Doesn't Exist";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseNotAllowed:
					return "Not Allowed";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseFull:
					return "Full";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseError:
					return "Unexpected Error";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseBanned:
					return "You Are Banned";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseLimited:
					return "Your Are Limited";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseClanDisabled:
					return "Clan Locked";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseCommunityBan:
					return "You Have Community Ban";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseMemberBlockedYou:
					return "Somone Blocked You In There";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseYouBlockedMember:
					return "You Have Someone Blocked In There";
				case (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseRatelimitExceeded:
					return "Too Many Attempts";
				// Unlisted codes are shown as their raw number.
				default:
					return "Reason: " + _reason;
			}
        }

		public static string GetTimeString()
		{
			try
			{
				DateTime d = DateTime.Now;

				// 24-hour hours and minutes, then seconds after a space. The dashes are returned
				// if formatting throws.
				return d.ToString("HH:mm ss");
            }
            catch
            {
				return "--:-- --";
            }
		}

		/// <summary>
		/// Every timer in this class uses unscaled realtime, so game pauses and timeScale do not
		/// affect them.
		/// </summary>
		public static float GetTime()
        {
			return Time.realtimeSinceStartup;
        }

		public static bool IsSteam()
        {
			return SteamManager.Initialized;
		}

		public static bool IsHostOrSingle()
        {
			// Also true when offline, which makes single play act with host authority.
			return !networkingScript.s.hood.isConnected || networkingScript.s.hood.isHost;
		}

		public static bool IsHost()
		{
			return networkingScript.s.hood.isHost;
		}

		public static bool IsConnected()
		{
			return networkingScript.s.hood.isConnected;
		}

		public static bool HasCorrectPassword()
		{
			return networkingScript.s.hood.hasCorrectPassword;
		}

		/// <summary>
		/// Every id passes when the connected lobby has no password.
		/// </summary>
		public static bool HasCorrectPassword(CSteamID _id)
		{
			return !networkingScript.s.hood.HasPassword(networkingScript.s.hood.ConnectedLobbyID) || networkingScript.s.hood.playersWithCorrectPassword.Contains(_id);
		}

		/// <summary>
		/// Returns an id of 0 when Steam is not initialized.
		/// </summary>
		public static CSteamID OwnID()
		{
			if (IsSteam())
			{
				return SteamUser.GetSteamID();
			}
			else
			{
				return new CSteamID(0);
			}
		}

		[System.Serializable]
		public class arrayclass
		{
			public float[] floats;
		}
    }
}
