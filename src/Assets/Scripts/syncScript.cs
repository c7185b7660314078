/*
 * Keeps remote players and items in step over Steam. A singleton set in Awake holds the tuning
 * values and the players dictionary keyed by Steam id. While connected, Update sends the local
 * player's pose at a fixed interval and advances every remote player's interpolation. The
 * SyncStuff coroutine, started by FStart, walks all items a few per frame and calls MultiUpd on
 * each. playerSyncClass turns received poses into smoothed, seated or free motion of a spawned
 * avatar. Static helpers forward connection state and message routing to the networking scripts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO.Compression;
using Steamworks;
using DorbeTix;

public partial class syncScript : MonoBehaviour {

    /// <summary>
    /// Singleton assigned in Awake; playerSyncClass reads its settings, prefab and player list
    /// through it.
    /// </summary>
    public static syncScript s;
    /// <summary>
    /// Prediction and easing factors for item smoothing, read by SmoothMove.
    /// </summary>
    public float itemSmoothPredictLerpTime;
    public float itemSmoothPredictLerpPos;
    public float itemSmoothMovLerp;
    public float itemSmoothRotLerp;
    /// <summary>
    /// Player counterparts read by playerSyncClass: prediction factors in GotUpd, easing rates in
    /// Upd.
    /// </summary>
    public float playerSmoothPredictLerpTime;
    public float playerSmoothPredictLerpPos;
    public float playerSmoothMovLerp;
    public float playerSmoothRotLerp;
    /// <summary>
    /// Seconds of waiting between full item sweeps in SyncStuff.
    /// </summary>
    public float syncItemInterwall;
    /// <summary>
    /// Maximum number of items handled per frame during a sweep.
    /// </summary>
    public float syncItemCount;
    public float syncPosLimit;
    public float syncRotLimit;
    public float syncTimeLimit;
    public float syncTankChangeLimit;
    public float syncCarValuesInterval;
    public int sendMorePickedup;
    public int sendMoreCar;
    /// <summary>
    /// Retry count and spacing for the coroutines that wait for items or points of interest to
    /// appear.
    /// </summary>
    public int tryAgains;
    public float tryAgainTime;
    /// <summary>
    /// When true, player pose, animation and outfit messages are also looped back locally as if
    /// from another player.
    /// </summary>
    public bool test;

    /// <summary>
    /// Per-remote-player state: the spawned avatar, the last received poses and the pose
    /// interpolated for the current frame.
    /// </summary>
    [Serializable]
    public class playerSyncClass {

        [Serializable]
        public struct posStruct {

            /// <summary>
            /// Real time since startup; pos is global, or seat-local while sitting.
            /// </summary>
            public float time;
            public Vector3d pos;
            public Quaternion rot;
        }

        public ulong steamID;
        public GameObject player;
        /// <summary>
        /// Real time of the last received pose; Upd removes the avatar once this is older than
        /// playerRemoveTime.
        /// </summary>
        public float lastTime;
        public mpplayerscript mpscript;
        public bool sitting;

        public float lerp;

        public Vector3 tempV;
        /// <summary>
        /// Seat transform the avatar is parented to while sitting.
        /// </summary>
        public Transform sitObjParent;
        /// <summary>
        /// current is the newest pose, last the one before it, next a prediction from both, and
        /// lerped the pose for this frame.
        /// </summary>
        public posStruct current;
        public posStruct next;
        public posStruct last;
        public posStruct lerped;

        public playerSyncClass(CSteamID _id) {
            this.steamID = (ulong)_id;
        }

        /// <summary>
        /// Called every frame from Update. Example: last.time 10.0, next.time 10.4 and now 10.1
        /// give lerp 0.25, a quarter of the way from last to next. A standing avatar then moves
        /// toward that pose by the unscaled frame time times playerSmoothMovLerp, so it eases in
        /// rather than snapping. A seated avatar is placed directly at the current seat-local pose.
        /// </summary>
        public void Upd() {
            if (mpscript != null) mpscript.Upd();
            // After more than playerRemoveTime without a pose, the avatar is destroyed but the
            // entry stays in players. A later GotUpd spawns a new avatar, because a destroyed
            // Unity object compares equal to null.
            if (Time.realtimeSinceStartup - lastTime > s.playerRemoveTime) {
                RemovePlayer();
            } else if (player != null) {
                lerped.time = Time.realtimeSinceStartup;
                lerp = Mathf.InverseLerp(last.time, next.time, lerped.time);
                
                lerped.pos = Vector3d.Lerp(last.pos, next.pos, lerp);
                lerped.rot = Quaternion.Slerp(last.rot, next.rot, lerp);

                if (sitting) {
                    if (sitObjParent != null) {
                        UpdSit(sitObjParent, current.pos, current.rot.eulerAngles);
                    }
                } else {
                    player.transform.position = Vector3.Lerp(player.transform.position, mainscript.UnityPosFromGlobal(lerped.pos), Time.unscaledDeltaTime * s.playerSmoothMovLerp);
                    player.transform.rotation = Quaternion.Slerp(player.transform.rotation, lerped.rot, Time.unscaledDeltaTime * s.playerSmoothRotLerp);
                }
                
            }
        }

        /// <summary>
        /// Stores a new pose, spawning and setting up the avatar on first use. A sitting pose
        /// parents the avatar to the seat, found by item id or by the poi path, and places it at
        /// once; any missing link unparents it instead. A standing pose unparents the avatar and
        /// computes next by extrapolation.
        /// </summary>
        public void GotUpd(Vector3d _pos, Vector3 _rot, float _duckValue, bool _sitting, bool _sitAtPoi, uint _sitObjID, int _seatID, int _sitPoiGenID, Vector3d _sitPoiID) {
            lastTime = Time.realtimeSinceStartup;
            if (player == null) {
                // New avatars start at the origin turned -90 degrees; their IK components are
                // started, the outfit is marked as multiplayer, and the mpplayerscript gets the
                // Steam id.
                player = Instantiate(s.playerPrefab, Vector3.zero, Quaternion.Euler(0, -90, 0));
                IKscript[] iks = player.GetComponentsInChildren<IKscript>();
                for (int i = 0; i < iks.Length; i++) {
                    iks[i].FStart();
                }
                player.GetComponent<playermodeloutfitscript>().isMultiplayer = true;
                mpscript = player.GetComponent<mpplayerscript>();
                mpscript.steamID = this.steamID;
                mpscript.nameText = player.GetComponentInChildren<helptextscript>();
                
                // The label keeps "Unknown" if the Steam persona lookup throws.
                mpscript.nameText.Text = new string[] { "Unknown" };
                try {
                    mpscript.nameText.Text[0] = SteamFriends.GetFriendPersonaName((CSteamID)steamID);
                } catch {
                }
                s.UpdShowNames();

                //spawn around
                if (menuhandler.s.currentMainMap != null) {
                    menuhandler.s.currentMainMap.AddGenAround(player.transform);
                }

            }

            // Poses shift here: the old current becomes last before the new one is written with
            // the receive time.
            last = current;
            current.time = Time.realtimeSinceStartup;
            current.pos = _pos;
            current.rot = Quaternion.Euler(_rot);

            if (_sitting) {
                if (_sitAtPoi) {
                    if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && _sitPoiGenID >= 0 && _sitPoiGenID < menuhandler.s.currentMainMap.poiGens.Count) {
                        Vector3d chunkPos = mainscript.GetChunkPos(_sitPoiID, menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunkSize);
                        if (menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks.ContainsKey(chunkPos)) {
                            if (menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[chunkPos].pois.ContainsKey(_sitPoiID)) {
                                if (menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[chunkPos].pois[_sitPoiID].pobj != null) {
                                    if (menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[chunkPos].pois[_sitPoiID].pobj.seats != null) {
                                        if (_seatID >= 0 && _seatID < menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[chunkPos].pois[_sitPoiID].pobj.seats.Count) {
                                            if (menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[chunkPos].pois[_sitPoiID].pobj.seats[_seatID] != null) {
                                                
                                                ParentPlayer(menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[chunkPos].pois[_sitPoiID].pobj.seats[_seatID].parentObj);
                                                this.sitObjParent = menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[chunkPos].pois[_sitPoiID].pobj.seats[_seatID].parentObj;
                                                UpdSit(sitObjParent, _pos, _rot);
                                                // inUseMulti and its time mark the seat as occupied
                                                // by a remote player.
                                                menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[chunkPos].pois[_sitPoiID].pobj.seats[_seatID].inUseMulti = true;
                                                menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[chunkPos].pois[_sitPoiID].pobj.seats[_seatID].inUseMultiTime = Time.realtimeSinceStartup;
                                            } else {
                                                ParentPlayer(null);
                                            }
                                        } else {
                                            ParentPlayer(null);
                                        }
                                    } else {
                                        ParentPlayer(null);
                                    }
                                } else {
                                    ParentPlayer(null);
                                }
                            } else {
                                ParentPlayer(null);
                            }
                        } else {
                            ParentPlayer(null);
                        }
                    } else {
                        ParentPlayer(null);
                    }

                } else {
                    if (savedatascript.s.items.ContainsKey(_sitObjID)) {
                        if (_seatID >= 0 && _seatID < savedatascript.s.items[_sitObjID].seats.Length) {
                            if (savedatascript.s.items[_sitObjID].seats[_seatID] != null) {
                                ParentPlayer(savedatascript.s.items[_sitObjID].seats[_seatID].parentObj);
                                this.sitObjParent = savedatascript.s.items[_sitObjID].seats[_seatID].parentObj;
                                UpdSit(sitObjParent, _pos, _rot);
                                savedatascript.s.items[_sitObjID].seats[_seatID].inUseMulti = true;

                                savedatascript.s.items[_sitObjID].seats[_seatID].inUseMultiTime = Time.realtimeSinceStartup;
                            } else {
                                ParentPlayer(null);
                            }
                        } else {
                            ParentPlayer(null);
                        }
                    } else {
                        ParentPlayer(null);
                    }
                }
            } else {
                ParentPlayer(null);
                // On standing up, last is still seat-local; converting it to global through the
                // seat transform keeps the interpolation from starting at a wrong point.
                if (sitting && sitObjParent != null) {
                    last.pos = mainscript.GlobalFromUnityPos(sitObjParent.TransformPoint((Vector3)last.pos));
                    last.rot = Quaternion.Euler(sitObjParent.eulerAngles) * last.rot;
                }
                // Factors above 1 push the prediction past current. Example: last.time 10.0, now
                // 10.2 and playerSmoothPredictLerpTime 2 give next.time 10.4. Position and
                // rotation use playerSmoothPredictLerpPos in the same way.
                next.time = Mathf.LerpUnclamped(last.time, Time.realtimeSinceStartup, s.playerSmoothPredictLerpTime);
                next.pos = Vector3d.LerpUnclamped(last.pos, current.pos, s.playerSmoothPredictLerpPos);
                next.rot = Quaternion.SlerpUnclamped(last.rot, current.rot, s.playerSmoothPredictLerpPos);
            }

            sitting = _sitting;
            // mpscript is set here because the spawn block above assigns it on first use.
            mpscript.UpdCollider(_duckValue, _sitting);
        }

        public void ParentPlayer(Transform _parent) {
            this.player.transform.SetParent(_parent);
        }

        /// <summary>
        /// Places the avatar from seat-local values: the point goes through the seat transform, and
        /// the Euler angles are added to the seat's.
        /// </summary>
        public void UpdSit(Transform _sitObjParent, Vector3d _pos, Vector3 _rot) {
            this.player.transform.position = _sitObjParent.TransformPoint((Vector3)_pos);
            this.player.transform.eulerAngles = _sitObjParent.transform.eulerAngles + _rot;
        }

        public void RemovePlayer() {
            if (player != null) {
                // Carried items are released first, so they are not destroyed together with the
                // avatar.
                DropStuff();
                UnityEngine.Object.Destroy(player);

            }
        }

        /// <summary>
        /// Frees every tosaveitemscript under the avatar, including inactive ones: flags cleared,
        /// unparented, reactivated, and collisions with all avatars restored. UpdItemParent then
        /// runs with id 0.
        /// </summary>
        public void DropStuff() {
            if (player != null) {
                tosaveitemscript[] tsis = player.GetComponentsInChildren<tosaveitemscript>(true);
                for (int i = 0;  i < tsis.Length; i++) {
                    tsis[i].mpequipped = false;
                    tsis[i].mppickedup = false;
                    tsis[i].mpstored = false;
                    tsis[i].mpweared = false;
                    tsis[i].transform.SetParent(null);
                    tsis[i].gameObject.SetActive(true);
                    foreach (KeyValuePair<CSteamID, playerSyncClass> p in s.players) {
                        if (p.Value.mpscript != null) p.Value.mpscript.IgnoreCollision(tsis[i].transform, false);
                    }
                    s.UpdItemParent((CSteamID)0, tsis[i]);
                }
            }
        }
    }

    private void Awake() {
        s = this;
    }

    public static bool IsSteam() {
        return SteamP2PNetworkingUnderTheHoodScript.IsSteam();
    }

    public static bool IsHostOrSingle() {
        return SteamP2PNetworkingUnderTheHoodScript.IsHostOrSingle();
    }

    public static bool IsHost() {
        return SteamP2PNetworkingUnderTheHoodScript.IsHost();
    }

    public static bool IsConnected() {
        return SteamP2PNetworkingUnderTheHoodScript.IsConnected();
    }

    public static CSteamID OwnID() {
        return SteamP2PNetworkingUnderTheHoodScript.OwnID();
    }

    public static void Disconnect() {
        SteamP2PMenuHandlerScript.ss.APressedDisconnect();
    }

    public static bool MenuOpen() {
        return networkingScript.Menu().menuOpen;
    }

    public static void Close() {
        networkingScript.Menu().Close();
    }

    public static bool InputFocused() {
        return networkingScript.Menu().NoInput();
    }

    /// <summary>
    /// Reads the lobby's physicslock value; int.Parse throws if it is missing or not a number.
    /// </summary>
    public static int GetPhysicsLock() {
        return int.Parse(SteamMatchmaking.GetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "physicslock"));
    }

    /// <summary>
    /// Writes the local IPhysicsLock setting into the lobby data.
    /// </summary>
    public static void UpdPhysicsLockServer() {
        SteamMatchmaking.SetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "physicslock", settingsscript.s.S.IPhysicsLock.ToString() ?? "");
    }

    /// <summary>
    /// Routing helpers: the SetSendUnusual variants redirect the sends that follow, and
    /// ResetSendUnusual restores normal routing, so callers wrap their replies between the two.
    /// </summary>
    public static void SetSendUnusualToReliable() {
        networkingScript.s.hood.SetSendUnusualToReliable();
    }

    public static void SetSendUnusualToOneReliable(CSteamID _sender) {
        networkingScript.s.hood.SetSendUnusualToOneReliable(_sender);
    }

    public static void SetSendUnusualToOne(CSteamID _sender) {
        networkingScript.s.hood.SetSendUnusualToOne(_sender);
    }

    public static void ResetSendUnusual() {
        networkingScript.s.hood.ResetSendUnusual();
    }

    public static SteamP2PMenuHandlerScript.startSpawnType GetSpawnType() {
        return networkingScript.Menu().GetSpawnType();
    }

    /// <summary>
    /// Shows or hides every avatar's name label according to the BShowNames menu setting.
    /// </summary>
    public void UpdShowNames() {
        if (players != null) {
            foreach (KeyValuePair<CSteamID, playerSyncClass> p in players) {
                if (p.Value.mpscript != null) {
                    p.Value.mpscript.nameText.enabled = networkingScript.Menu().settings.BShowNames;
                }
            }
        }
    }

    public void FStart() {
            // Starts the endless item sweep; each call starts a separate sweep coroutine.
            StartCoroutine(SyncStuff());
    }

    /// <summary>
    /// Real time of the last pose sent; Update compares it with playerPosSyncTime.
    /// </summary>
    float lastPlayerPosSyncTime;
    [Header("Player")]
    public float playerPosSyncTime;
    public float playerRemoveTime;

    /// <summary>
    /// Remote players by Steam id; RecPlayerPos adds an entry on a sender's first pose message.
    /// </summary>
    public Dictionary<CSteamID, playerSyncClass> players = new Dictionary<CSteamID, playerSyncClass>();
    public GameObject playerPrefab;

    /// <summary>
    /// Example: playerPosSyncTime 0.1 sends about ten poses per second whatever the frame rate,
    /// measured in real time rather than game time.
    /// </summary>
    private void Update() {
        if (IsConnected()) {
            if (Time.realtimeSinceStartup -lastPlayerPosSyncTime> playerPosSyncTime) {
                lastPlayerPosSyncTime = Time.realtimeSinceStartup;
                if (mainscript.s.player != null) {
                    SendPlayerPos(mainscript.s.player);
                }
            }
        }
        IsHost();

        if (players.Count != 0) {
            foreach (playerSyncClass p in players.Values) {
                p.Upd();
            }
        }
    }

    /// <summary>
    /// Round-robin over savedatascript.s.items. Each frame skips the items already handled in this
    /// sweep and calls MultiUpd on up to syncItemCount more, then the sweep waits syncItemInterwall
    /// before starting again. Example: 25 items with syncItemCount 10 take three frames, with
    /// progress 10, 20, then 25. Skipping relies on the dictionary enumerating in the same order
    /// each frame, so items added or removed mid-sweep shift which ones are handled.
    /// </summary>
    public IEnumerator SyncStuff() {
        WaitForSeconds wf = new WaitForSeconds(syncItemInterwall);
        while (true) {
            if (!IsConnected()) {
                yield return wf;
            }
            uint progress = 0;
            while (progress < savedatascript.s.items.Count) {
                uint itemsSentInOneF = 0;
                uint j = 0;
                foreach (KeyValuePair<uint, tosaveitemscript> p in savedatascript.s.items) {
                    if (j < progress) {
                        j++;
                    } else {
                        // Null entries are skipped but still advance progress.
                        if (p.Value != null) {
                            p.Value.MultiUpd();
                        }
                        progress = ++j;
                        if (++itemsSentInOneF >= syncItemCount) {
                            break;
                        }
                    }
                }
                yield return null;
            }
            yield return wf;
        }
    }
}
