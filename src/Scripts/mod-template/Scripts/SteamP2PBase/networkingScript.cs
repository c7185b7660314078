/*
 * Acts as the single persistent hub of the peer-to-peer session: it holds settings and references
 * to the under-the-hood networking object and the menu, passes per-frame updates to that object,
 * and routes each received message. ProcessMessage drops messages carrying the local Steam ID,
 * then lets the host relay listed types to the other peers with the delivery mode SendType picks.
 * It then optionally logs the message according to the debug level and hands the payload to the
 * hood or to syncScript by type. The hood's forceReliable flag is shared state: HostSendOnJoin
 * raises it around the join data, and SendType checks it before its per-type lists.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorbeTix {
    public class networkingScript : MonoBehaviour {
        /// <summary>
        /// Singleton instance set by the first Awake; Menu, DebugLog and SendType dereference it
        /// without a null check, so that Awake has to have run before they are used.
        /// </summary>
        public static networkingScript s;
        private void Awake() {
            // A second instance destroys its own GameObject and returns before assigning, so the
            // first instance loaded stays in s.
            if (s != null) {
                Destroy(gameObject);
                return;
            }
            s = this;
        }
        /// <summary>
        /// Null-safe: returns false before the instance or the menu exists instead of throwing.
        /// </summary>
        public static bool MenuFocused() {
            return s != null && s.menu != null && s.menu.windowFocused;
        }
        /// <summary>
        /// Finds the menu lazily, including inactive objects (the true argument), and runs its Init
        /// only on that first lookup; later calls reuse the cached field. A menu must exist in the
        /// loaded scene for the first call to succeed.
        /// </summary>
        public static SteamP2PMenuHandlerScript Menu() {
            if (s.menu == null) {
                s.menu = FindObjectOfType<SteamP2PMenuHandlerScript>(true);
                s.menu.Init();
            }
            return s.menu;
        }
        /// <summary>
        /// Writes to the Unity log and appends the same text, after a newline and the hood's time
        /// string, to the menu console. It then starts the menu's scroll coroutine, flags a new
        /// message and calls NewTime. Because every step goes through Menu(), logging also forces
        /// the lazy menu lookup.
        /// </summary>
        public static void DebugLog(string _msg) {
            Debug.Log(_msg);
            Menu().console.text += "\n" + SteamP2PNetworkingUnderTheHoodScript.GetTimeString() + ": " + _msg;
            Menu().StartCoroutine(Menu().DoChatDownScroll());
            Menu().newMessage = true;
            Menu().NewTime();
        }
        [Header("\tSettings")]
        public int voiceSampleRate = 8000;
        public int voiceLengthSec = 1;
        public float playerVoiceChatInterval = 1;
        public float pingInterval = 2;
        public float onJoinInterval = 0.5f;
        /// <summary>
        /// Does the transport work: this class delegates init, per-frame updates, forwarding and
        /// the low-level message handlers to it, and SendType reads its forceReliable flag.
        /// </summary>
        public SteamP2PNetworkingUnderTheHoodScript hood;
        public AudioSource voiceSourcePrefab;
        [Header("\tMisc")]
        public SteamP2PMenuHandlerScript menu;
        public void Init() {
            // Keeps this object alive across scene loads, then initializes the hood before
            // resolving the menu, so the menu is ready before any logging.
            DontDestroyOnLoad(gameObject);
            hood.Init();
            Menu();
        }
        public List<destroyVoiceAudioSourceClass> voiceAudioSources = new List<destroyVoiceAudioSourceClass>();
        private void Update() {
            // The T key reaches the menu's APressedMulti only when mainscript reports no input
            // field selected, so typing a T into a text field doesn't trigger it.
            if (Input.GetKeyDown(KeyCode.T) && !mainscript.s.SomeInputSelected()) {
                Menu().APressedMulti();
            }
            // The hood's Upd runs every frame, whether or not a key was pressed.
            hood.Upd();
        }
        /// <summary>
        /// Sends the map data and, when a napszakvaltakozas instance exists, the time to a newly
        /// joined client. forceReliable is raised around both calls so any SendType lookup made
        /// meanwhile yields reliable delivery, even for time, which the lists otherwise send
        /// unreliably. It is lowered afterwards so normal traffic keeps its per-type mode.
        /// </summary>
        public void HostSendOnJoin(CSteamID _client) {
            hood.forceReliable = true;
            syncScript.s.SendMapStuff(_client);
            if (napszakvaltakozas.s != null) {
                napszakvaltakozas.s.SendTime();
            }
            hood.forceReliable = false;
        }
        public void ClientSendOnJoin() {
            // Only a non-host that has not yet been accepted sends the password, taken from the
            // menu's client password field; the host and accepted clients send nothing.
            if (!SteamP2PNetworkingUnderTheHoodScript.IsHost() && !SteamP2PNetworkingUnderTheHoodScript.HasCorrectPassword()) {
                SteamP2PNetworkingUnderTheHoodScript.Send(msgType.password, Menu().IFClientPassword.text);
            }
        }
        public void ProcessMessage(CSteamID _SenderID, byte[] _bytes, msgType _type) {
            // Messages carrying the local Steam ID are ignored before any forwarding, logging or
            // handling.
            if (_SenderID == SteamP2PNetworkingUnderTheHoodScript.OwnID()) return;
            // The host relays forwardable types to the other peers before handling them itself,
            // using the delivery mode the type gets when sent; clients never forward.
            if (SteamP2PNetworkingUnderTheHoodScript.IsHost() && ForwardType(_type)) {
                hood.ForwardMessage(_SenderID, _bytes, SendType(_type));
            }
            // The log line takes its type from the first payload byte, the slot Receive skips,
            // while the switch below uses _type.
            if (DebugMessageType((msgType)_bytes[0], hood.debugRecMessages)) {
                DebugLog("Received: " + ((msgType)_bytes[0]).ToString() + " Length: " + _bytes.Length.ToString() + " From " + SteamFriends.GetFriendPersonaName(_SenderID));
            }
            // Each case hands the raw payload, still starting with the type byte, to one handler
            // and returns; the handlers that take _SenderID receive it alongside the payload.
            switch (_type) {
                case msgType.voiceChat:
                    hood.RRVoice(_bytes);
                    return;
                case msgType.ping:
                    hood.RRPing(_SenderID);
                    return;
                case msgType.pingBack:
                    hood.RRPingBack();
                    return;
                case msgType.chatMsg:
                    hood.RRChat(_bytes);
                    return;
                case msgType.kick:
                    hood.KickHandle(_bytes);
                    return;
                case msgType.password:
                    hood.PasswordHandle(_SenderID, _bytes);
                    return;
                case msgType.passwordPlayerList:
                    // Only clients act on the player list; a host receiving this type does nothing
                    // with it.
                    if (!SteamP2PNetworkingUnderTheHoodScript.IsHost()) hood.GotPlayerListWithCorrectPassword(_bytes);
                    return;
                case msgType.playerPos:
                    syncScript.s.RecPlayerPos(_bytes);
                    return;
                case msgType.playerAnim:
                    syncScript.s.RecPlayerAnim(_bytes);
                    return;
                case msgType.playerOutfit:
                    syncScript.s.RecPlayerOutfit(_bytes);
                    return;
                case msgType.askPlayerOutfit:
                    syncScript.s.RecPlayerAskOutfit(_bytes);
                    return;
                case msgType.mapStuff:
                    syncScript.s.RecMapStuff(_bytes);
                    return;
                case msgType.time:
                    syncScript.s.RecTime(_bytes);
                    return;
                case msgType.radioChannel:
                    syncScript.s.RecRadioChannel(_bytes);
                    return;
                case msgType.itemPosGlobal:
                    syncScript.s.RecItemPosGlobal(_bytes);
                    return;
                case msgType.itemPosLocal:
                    syncScript.s.RecItemPosLocal(_bytes);
                    return;
                case msgType.itemPosPlayer:
                    syncScript.s.RecItemPosPlayer(_bytes);
                    return;
                case msgType.carPosGlobal:
                    syncScript.s.RecCarPosGlobal(_bytes);
                    return;
                case msgType.askItemData:
                    syncScript.s.RecAskItemData(_SenderID, _bytes);
                    return;
                case msgType.askPoiData:
                    syncScript.s.RecAskPoiData(_SenderID, _bytes);
                    return;
                case msgType.partcondition:
                    syncScript.s.RecPartCondition(_bytes);
                    return;
                case msgType.rndType:
                    syncScript.s.RecRndType(_bytes);
                    return;
                case msgType.food:
                    syncScript.s.RecFood(_bytes);
                    return;
                case msgType.ammo:
                    syncScript.s.RecAmmo(_bytes);
                    return;
                case msgType.push:
                    syncScript.s.RecPush(_bytes);
                    return;
                case msgType.weapon:
                    syncScript.s.RecWeapon(_bytes);
                    return;
                case msgType.weaponShot:
                    syncScript.s.RecWeaponShot(_bytes);
                    return;
                case msgType.color:
                    syncScript.s.RecSprayColor(_bytes);
                    return;
                case msgType.breakable:
                    syncScript.s.RecBreakable(_bytes);
                    return;
                case msgType.dmgPlayer:
                    syncScript.s.RecDmgPlayer(_bytes);
                    return;
                case msgType.soundplay:
                    syncScript.s.RecSound(_bytes);
                    return;
                case msgType.licenseplate:
                    syncScript.s.RecLicensePlate(_bytes);
                    return;
                case msgType.velocity:
                    syncScript.s.RecItemVelocity(_bytes);
                    return;
                case msgType.carVelocity:
                    syncScript.s.RecCarVelocity(_bytes);
                    return;
                case msgType.bus:
                    syncScript.s.RecBusDoors(_bytes);
                    return;
                case msgType.partslot:
                    syncScript.s.RecPartSlot(_bytes);
                    return;
                case msgType.removeItem:
                    syncScript.s.RecRemoveItem(_bytes);
                    return;
                case msgType.askStartStuff:
                    syncScript.s.RecAskStartStuff(_SenderID);
                    return;
                case msgType.carValues:
                    syncScript.s.RecCarValues(_bytes, _SenderID);
                    return;
                case msgType.carHandbrake:
                    syncScript.s.RecCarHandbrake(_bytes);
                    return;
                case msgType.usable:
                    syncScript.s.RecUsable(_bytes);
                    return;
                case msgType.fluid:
                    syncScript.s.RecTank(_bytes);
                    return;
                case msgType.attachable:
                    syncScript.s.RecAttachable(_bytes);
                    return;
                case msgType.ragdoll:
                    syncScript.s.RecRagdoll(_bytes);
                    return;
                case msgType.aiSound:
                    syncScript.s.RecAISound(_bytes);
                    return;
                case msgType.aiState:
                    syncScript.s.RecAIState(_bytes);
                    return;
                case msgType.askItemPos:
                    syncScript.s.RecAskItemPos(_bytes, _SenderID);
                    return;
                case msgType.stepSound:
                    syncScript.s.RecStepSound(_bytes);
                    return;
                // Types without a case are logged with their length and otherwise dropped.
                default:
                    DebugLog("Unknown Message Type: " + _type.ToString() + " Length: " + _bytes.Length.ToString());
                    return;
            }
        }
        /// <summary>
        /// Types the host relays: chat, voice, player state, item and car movement and the various
        /// world-change messages. Ping, password, kick, player list, map, time, radio channel, AI
        /// messages and the ask requests other than askPlayerOutfit are not listed, so they stay
        /// between sender and host.
        /// </summary>
        public static bool ForwardType(msgType _type) {
            if (_type == msgType.chatMsg || _type == msgType.voiceChat || _type == msgType.playerPos || _type == msgType.playerAnim || _type == msgType.playerOutfit || _type == msgType.askPlayerOutfit || _type == msgType.carPosGlobal || _type == msgType.itemPosLocal || _type == msgType.itemPosPlayer || _type == msgType.itemPosGlobal || _type == msgType.velocity || _type == msgType.carVelocity || _type == msgType.partcondition || _type == msgType.rndType || _type == msgType.food || _type == msgType.ammo || _type == msgType.push || _type == msgType.weapon || _type == msgType.weaponShot || _type == msgType.color || _type == msgType.breakable || _type == msgType.dmgPlayer || _type == msgType.soundplay || _type == msgType.licenseplate || _type == msgType.bus || _type == msgType.partslot || _type == msgType.removeItem || _type == msgType.carValues || _type == msgType.carHandbrake || _type == msgType.usable || _type == msgType.fluid || _type == msgType.attachable || _type == msgType.ragdoll || _type == msgType.stepSound) return true;
            return false;
        }
        /// <summary>
        /// forceReliable overrides both lists. Otherwise one-off events and requests map to
        /// reliable delivery, and frequently repeated state (positions, velocities, animation,
        /// time, push, ragdoll, askItemPos) maps to unreliable. A type in neither list also gets
        /// reliable. Example: playerPos returns unreliable, but during HostSendOnJoin it returns
        /// reliable.
        /// </summary>
        public static EP2PSend SendType(msgType _type) {
            if (s.hood.forceReliable) return EP2PSend.k_EP2PSendReliable;
            if (_type == msgType.ping || _type == msgType.pingBack || _type == msgType.chatMsg || _type == msgType.voiceChat || _type == msgType.password || _type == msgType.kick || _type == msgType.passwordPlayerList || _type == msgType.radioChannel || _type == msgType.playerOutfit || _type == msgType.askPlayerOutfit || _type == msgType.mapStuff || _type == msgType.askItemData || _type == msgType.askPoiData || _type == msgType.partcondition || _type == msgType.bus || _type == msgType.rndType || _type == msgType.food || _type == msgType.ammo || _type == msgType.weapon || _type == msgType.weaponShot || _type == msgType.color || _type == msgType.breakable || _type == msgType.dmgPlayer || _type == msgType.soundplay || _type == msgType.licenseplate || _type == msgType.partslot || _type == msgType.removeItem || _type == msgType.askStartStuff || _type == msgType.carValues || _type == msgType.carHandbrake || _type == msgType.usable || _type == msgType.fluid || _type == msgType.attachable || _type == msgType.aiSound || _type == msgType.aiState || _type == msgType.stepSound) {
                return EP2PSend.k_EP2PSendReliable;
            } else if (_type == msgType.playerPos || _type == msgType.playerAnim || _type == msgType.time || _type == msgType.itemPosGlobal || _type == msgType.itemPosLocal || _type == msgType.itemPosPlayer || _type == msgType.carPosGlobal || _type == msgType.velocity || _type == msgType.carVelocity || _type == msgType.push || _type == msgType.ragdoll || _type == msgType.askItemPos) {
                return EP2PSend.k_EP2PSendUnreliable;
            }
            return EP2PSend.k_EP2PSendReliable;
        }
        /// <summary>
        /// Level 2 logs every type, level 1 only the listed types, and any other level nothing.
        /// Level 1 leaves out ping, pingBack, voice, player position and animation, item and car
        /// position, velocities, push and carValues. Example: at level 1, chatMsg returns true and
        /// playerPos false.
        /// </summary>
        public static bool DebugMessageType(msgType _msgType, int _debugMessageType) {
            if (_debugMessageType == 2) {
                return true;
            } else if (_debugMessageType == 1) {
                if (
                    _msgType == msgType.chatMsg ||
                    _msgType == msgType.password ||
                    _msgType == msgType.kick ||
                    _msgType == msgType.passwordPlayerList ||
                    _msgType == msgType.time ||
                    _msgType == msgType.radioChannel ||
                    _msgType == msgType.playerOutfit ||
                    _msgType == msgType.askPlayerOutfit ||
                    _msgType == msgType.mapStuff ||
                    _msgType == msgType.askItemData ||
                    _msgType == msgType.askPoiData ||
                    _msgType == msgType.partcondition ||
                    _msgType == msgType.rndType ||
                    _msgType == msgType.food ||
                    _msgType == msgType.ammo ||
                    _msgType == msgType.weapon ||
                    _msgType == msgType.weaponShot ||
                    _msgType == msgType.color ||
                    _msgType == msgType.breakable ||
                    _msgType == msgType.dmgPlayer ||
                    _msgType == msgType.soundplay ||
                    _msgType == msgType.licenseplate ||
                    _msgType == msgType.bus ||
                    _msgType == msgType.partslot ||
                    _msgType == msgType.removeItem ||
                    _msgType == msgType.askStartStuff ||
                    _msgType == msgType.usable ||
                    _msgType == msgType.fluid ||
                    _msgType == msgType.attachable ||
                    _msgType == msgType.carHandbrake ||
                    _msgType == msgType.ragdoll ||
                    _msgType == msgType.aiSound ||
                    _msgType == msgType.aiState ||
                    _msgType == msgType.askItemPos ||
                    _msgType == msgType.stepSound
                    ) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns false for every type.
        /// </summary>
        public static bool SendBackToSenderType(msgType _type) {
            return false;
        }
    }
}
