/*
 * Game-state sync over Steam peer-to-peer messaging: each Send method packs a msgType tag and its
 * fields into an object array for SteamP2PNetworkingUnderTheHoodScript, and the matching Rec
 * method unpacks the same fields in the same order with DataByteConverterScript.Receive and
 * applies them to remote players, saved items, cars or map points of interest. Messages that carry
 * optional parts put boolean or byte flags first; the receiver reads those flags, then reads again
 * from the start with the full layout they select. Receivers that meet an unknown item id call
 * SendAskItemData, which is rate-limited per id through sendAskItemDataDictionary. Receivers that
 * apply changes to objects that may not exist yet (local item positions, part slots, attachables)
 * retry in coroutines every tryAgainTime seconds, up to tryAgains times. Request handlers bracket
 * their SyncAll calls between SetSendUnusualToOne or SetSendUnusualToOneReliable for the requester
 * and ResetSendUnusual.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO.Compression;
using Steamworks;
using DorbeTix;

public partial class syncScript {

    

    /// <summary>
    /// Broadcasts the local player's pose in one of three layouts: standing, seated on a
    /// point-of-interest seat, or seated on a saved item's seat. RecPlayerPos reads the two leading
    /// booleans (sitting, then setidpoi) to pick the same layout, so field order here must match it
    /// exactly.
    /// </summary>
    public void SendPlayerPos(fpscontroller _player) {
        // The player counts as seated only when both the flag and a seat reference are set, so a
        // stale Bsitting with no seat falls through to the standing layout.
        bool sitting = mainscript.s.player.Bsitting && mainscript.s.player.seat != null;
        Vector3d pos;
        Vector3 rot;
        if (sitting) {
            // While seated the position is sent in the seat parent's local space, so the remote
            // copy follows the vehicle or object it sits on rather than a world point that moves
            // with it.
            Vector3 po = mainscript.s.player.seat.parentObj.InverseTransformPoint(mainscript.s.player.transform.position);
            pos = new Vector3d(po.x, po.y, po.z);
            // Relative rotation is a plain Euler difference: a body yaw of 30 on a seat whose
            // parent has yaw 350 gives -320, which is the same heading as 40.
            rot = mainscript.s.player.BodyRot.eulerAngles - mainscript.s.player.seat.parentObj.eulerAngles;
        } else {
            // Standing players send a global double-precision position, converted from Unity
            // space, so peers with a different Unity origin still agree on the location.
            pos = mainscript.GlobalFromUnityPos(_player.transform.position);
            rot = _player.BodyRot.eulerAngles;
        }
        if (test) {
            if (!sitting) {
                // The echoed standing copy is moved 3 units along the body's forward vector and
                // turned 180 degrees in yaw, so it stands in front of the local player and faces
                // back at them.
                pos += _player.BodyRot.forward * 3;
                rot.y += 180;
            }
            // This echo is built with both flags false and without any seat fields, so the
            // receiver always decodes it with the standing layout.
            RecPlayerPos(DataByteConverterScript.GetBytes(
                        msgType.playerPos, OwnID(), false, false, pos, rot, _player.duckValue));
        }
        // The three Send calls below differ only in their trailing fields; the first seven entries
        // (type, sitting, setidpoi, sender id, pos, rot, duck value) share one order.
        if (sitting) {
            // A point-of-interest seat is addressed by generator index, point id and seat index,
            // because such seats have no saved-item id.
            if (mainscript.s.player.seat.setidpoi) {
                SteamP2PNetworkingUnderTheHoodScript.Send(
                   new object[] {
                    msgType.playerPos, sitting, mainscript.s.player.seat.setidpoi, OwnID(), pos, rot, _player.duckValue, mainscript.s.player.seat.poigenid, mainscript.s.player.seat.poiid , mainscript.s.player.seat.seatID
                   }
                   );
            } else {
                // A seat on a saved item is addressed by that item's save id plus the seat index.
                SteamP2PNetworkingUnderTheHoodScript.Send(
                   new object[] {
                    msgType.playerPos, sitting, mainscript.s.player.seat.setidpoi, OwnID(), pos, rot, _player.duckValue, mainscript.s.player.seat.tosaveid, mainscript.s.player.seat.seatID
                   }
                   );
            }
        } else {
            // The standing layout sends false for setidpoi so the receiver's second flag is always
            // defined.
            SteamP2PNetworkingUnderTheHoodScript.Send(
                   new object[] {
                    msgType.playerPos, sitting, false, OwnID(), pos, rot, _player.duckValue
                   }
                   );
        }
    }

    /// <summary>
    /// Decodes a pose message and hands it to the sender's playerSyncClass, creating that entry the
    /// first time a sender is seen.
    /// </summary>
    public void RecPlayerPos(byte[] _bytes) {
        CSteamID sen;
        Vector3d pos;
        Vector3 rot;
        float duckValue;
        // Seat fields keep these sentinels (uint.MaxValue, -1, -1, zero) when the chosen layout
        // does not carry them, so GotUpd always receives a full argument set.
        uint sitObjID = uint.MaxValue;
        int seatID = -1;
        int sitGenID = -1;
        Vector3d sitPoiID = Vector3d.zero;
        bool sitting;
        bool sitAtPoi;
        // First pass reads only the two leading flags; each branch below then reads the whole
        // message again from its start with the layout those flags name.
        DataByteConverterScript.Receive(_bytes, out sitting, out sitAtPoi);
        if (sitting) {
            if (sitAtPoi) {
                // Point-of-interest seat layout: generator index, point id and seat index after
                // the shared fields, matching the setidpoi branch of SendPlayerPos.
                DataByteConverterScript.Receive(_bytes, out sitting, out sitAtPoi, out sen, out pos, out rot, out duckValue, out sitGenID, out sitPoiID, out seatID);
            } else {
                // Saved-item seat layout: the item id lands in sitObjID and the point-of-interest
                // fields keep their sentinels.
                DataByteConverterScript.Receive(_bytes, out sitting, out sitAtPoi, out sen, out pos, out rot, out duckValue, out sitObjID, out seatID);
            }
        } else {
            DataByteConverterScript.Receive(_bytes, out sitting, out sitAtPoi, out sen, out pos, out rot, out duckValue);
        }
        // A position message is what registers a new remote player; other receivers such as
        // RecPlayerAnim only act on players already in this dictionary.
        if (!players.ContainsKey(sen)) {
            //spawn player
            players.Add(sen, new playerSyncClass(sen));
        }

        players[sen].GotUpd(pos, rot, duckValue, sitting, sitAtPoi, sitObjID, seatID, sitGenID, sitPoiID);
    }

    /// <summary>
    /// Returns null for an unknown Steam id instead of throwing, so callers must null-check.
    /// </summary>
    public playerSyncClass GetPlayerBySteamID(CSteamID _sid) {
        if (players.ContainsKey(_sid)) {
            return players[_sid];
        }
        return null;
    }

    /// <summary>
    /// Reverse lookup by linear scan over all remote players, matching on the mpplayerscript
    /// reference; reports 0 and false when none matches.
    /// </summary>
    public bool GetSteamIDByPlayer(mpplayerscript _mp, out ulong _steamID) {
        foreach (KeyValuePair<CSteamID, playerSyncClass> p in players) {
            if (p.Value.mpscript == _mp) {
                _steamID = (ulong)p.Key;
                return true;
            }
        }
        _steamID = 0;
        return false;
    }

    /// <summary>
    /// Yields null both for an unknown id and for a known player whose model script is not set yet.
    /// </summary>
    public playermodeloutfitscript PlayerOutfit(CSteamID _id) {
        if (players.ContainsKey(_id) && players[_id].mpscript != null) {
            return players[_id].mpscript.outfit;
        }
        return null;
    }

    /// <summary>
    /// Sends the six IK targets (head, both hands, both legs, pelvis) as positions local to the
    /// animator root T, and their rotations as Euler differences from T, followed by zoom state,
    /// camera pitch and the open-menu byte.
    /// </summary>
    public void SendPlayerAnim(playeranimationscript _anim) {
        // Test mode loops the same values back through RecPlayerAnim, using GetBytes in the same
        // field order as the Send below.
        if (test) {
            RecPlayerAnim(DataByteConverterScript.GetBytes(msgType.playerAnim, OwnID(),
                        _anim.T.InverseTransformPoint(_anim.HHTarget.position),
                        _anim.T.InverseTransformPoint(_anim.LHTarget.position),
                        _anim.T.InverseTransformPoint(_anim.RHTarget.position),
                        _anim.T.InverseTransformPoint(_anim.LLTarget.position),
                        _anim.T.InverseTransformPoint(_anim.RLTarget.position),
                        _anim.T.InverseTransformPoint(_anim.Pelvis.position),
                        _anim.HHTarget.eulerAngles - _anim.T.eulerAngles,
                        _anim.LHTarget.eulerAngles - _anim.T.eulerAngles,
                        _anim.RHTarget.eulerAngles - _anim.T.eulerAngles,
                        _anim.LLTarget.eulerAngles - _anim.T.eulerAngles,
                        _anim.RLTarget.eulerAngles - _anim.T.eulerAngles,
                        _anim.Pelvis.eulerAngles - _anim.T.eulerAngles,
                        mainscript.s.player.zooming,
                        mainscript.s.player.Th.localEulerAngles.x,
                        mainscript.s.WhichMenusOpen()
                ));
        }
        // The object array must keep the exact order RecPlayerAnim reads: six positions, six
        // rotations, zooming, pitch, menu byte.
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.playerAnim, OwnID(),
                _anim.T.InverseTransformPoint(_anim.HHTarget.position),
                _anim.T.InverseTransformPoint(_anim.LHTarget.position),
                _anim.T.InverseTransformPoint(_anim.RHTarget.position),
                _anim.T.InverseTransformPoint(_anim.LLTarget.position),
                _anim.T.InverseTransformPoint(_anim.RLTarget.position),
                _anim.T.InverseTransformPoint(_anim.Pelvis.position),
                _anim.HHTarget.eulerAngles - _anim.T.eulerAngles,
                _anim.LHTarget.eulerAngles - _anim.T.eulerAngles,
                _anim.RHTarget.eulerAngles - _anim.T.eulerAngles,
                _anim.LLTarget.eulerAngles - _anim.T.eulerAngles,
                _anim.RLTarget.eulerAngles - _anim.T.eulerAngles,
                _anim.Pelvis.eulerAngles - _anim.T.eulerAngles,
                mainscript.s.player.zooming,
                mainscript.s.player.Th.localEulerAngles.x,
                mainscript.s.WhichMenusOpen()
            }
            );
    }

    /// <summary>
    /// Applies a remote player's pose; messages for players with no spawned model are dropped, not
    /// queued.
    /// </summary>
    public void RecPlayerAnim(byte[] _bytes) {
        CSteamID sen;

        DataByteConverterScript.Receive(_bytes, out sen, out Vector3 hh, out Vector3 lh, out Vector3 rh, out Vector3 ll, out Vector3 rl, out Vector3 p, out Vector3 hhr, out Vector3 lhr, out Vector3 rhr, out Vector3 llr, out Vector3 rlr, out Vector3 pr,
            out bool _zooming, out float _rotx, out byte _whichMenu);
        // Requires both a sync entry and its model script, since the pose, pitch and menus are all
        // set on mpscript.
        if (players.ContainsKey(sen) && players[sen].mpscript != null) {
            players[sen].mpscript.zooming = _zooming;
            players[sen].mpscript.anim.setPose(hh,lh,rh,ll,rl,p,hhr,lhr,rhr,llr,rlr,pr);
            players[sen].mpscript.anim.SetThRotX(_rotx);
            // The menu byte is decoded by mainscript.SetMenus against this remote player's own
            // menu objects.
            mainscript.s.SetMenus(_whichMenu, players[sen].mpscript.GMenus);
        }
    }

    /// <summary>
    /// Sends the FM and AM state as two pairs of arrays, clip indices with their playback times, in
    /// the order RecRadioChannel reads them.
    /// </summary>
    public void SendRadioChannel(int[] _fmClips, float[] _fmTimes, int[] _amClips, float[] _amTimes) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.radioChannel, _fmClips, _fmTimes, _amClips, _amTimes
            }
            );
    }

    /// <summary>
    /// Hands the four arrays unchanged to mainscript, which applies them to the local radio.
    /// </summary>
    public void RecRadioChannel(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out int[] _fmClips, out float[] _fmTimes, out int[] _amClips, out float[] _amTimes);
        mainscript.s.RadioChannelFromMultiplayerUpd(_fmClips, _fmTimes, _amClips, _amTimes);
    }

    /// <summary>
    /// Broadcasts the sender's time value t for the day-night cycle.
    /// </summary>
    public void SendTime(float _t) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.time, _t
            }
            );
    }

    /// <summary>
    /// Rather than setting the clock directly, the receiver adds the gap to tekeres.
    /// </summary>
    public void RecTime(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out float _t);
        // The gap between the received and the local time is added to tekeres: local t of 10 and
        // received 12 adds 2, received 8 adds -2. Skipped when no day-night instance exists.
        if (napszakvaltakozas.s != null) napszakvaltakozas.s.tekeres += _t - napszakvaltakozas.s.t;
    }

    /// <summary>
    /// Sends which character model is selected and, for each of its segments, an enabled flag and a
    /// colour, as two arrays of equal length.
    /// </summary>
    public void SendPlayerOutfit(playermodeloutfitscript _outfit) {
        // The character index comes from the saved outfit settings, not from _outfit, and is also
        // used to index _outfit.characters.
        int selectedCharacter = settingsscript.s.playerOutfitSettings.outfitToSave.selectedCharacter;
        int segsLength = _outfit.characters[selectedCharacter].ch.segments.Length;
        bool[] beabled = new bool[segsLength];
        Color[] colors = new Color[segsLength];
        // Both arrays are filled per segment index, so entry i in each describes the same segment.
        for (int i = 0; i < segsLength; i++) {
            beabled[i] = _outfit.characters[selectedCharacter].ch.segments[i].BEnabled;
            colors[i] = _outfit.characters[selectedCharacter].ch.segments[i].Ccolor;
        }
        // Test mode applies the outfit locally through the same receive path.
        if (test) {
            RecPlayerOutfit(DataByteConverterScript.GetBytes(msgType.playerOutfit, OwnID(), selectedCharacter, beabled, colors));
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.playerOutfit, OwnID(), selectedCharacter, beabled, colors
            }
            );
    }

    /// <summary>
    /// Applies a remote player's outfit to their model; does nothing if that player has no model
    /// yet.
    /// </summary>
    public void RecPlayerOutfit(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out CSteamID sen, out int _selectedCharacter, out bool[] _beabled, out Color[] _colors);
        playermodeloutfitscript po = PlayerOutfit(sen);
        if (po != null) {
            po.selectedCharacter = _selectedCharacter;
            // The loop runs over the local model's segment count for the chosen character and
            // reads the received arrays at the same indices.
            for (int i = 0; i < po.characters[_selectedCharacter].ch.segments.Length; i++) {
                po.characters[_selectedCharacter].ch.segments[i].BEnabled = _beabled[i];
                po.characters[_selectedCharacter].ch.segments[i].Ccolor = _colors[i];
            }
            // The Steam id is stored on the outfit before Refresh(true) rebuilds the model.
            po.steamID = sen;
            po.Refresh(true);
        }
    }

    /// <summary>
    /// Broadcast request with no payload; every peer that gets it answers with its own outfit.
    /// </summary>
    public void SendPlayerAskOutfit() {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.askPlayerOutfit
            }
            );
    }

    /// <summary>
    /// Replies by sending the local player's outfit through its own SendForMulti.
    /// </summary>
    public void RecPlayerAskOutfit(byte[] _bytes) {
        mainscript.s.player.outfit.SendForMulti();
    }

    /// <summary>
    /// Broadcasts the current map description so peers can load the same world; nothing is sent
    /// when no main map is loaded.
    /// </summary>
    public void SendMapStuff() {
        if (menuhandler.s.currentMainMap != null) {
            // The host's player position goes in every layout so joiners can be placed near it.
            Vector3d plpos = mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position);
            // A BSP-loaded map sends only the common fields; null ids and names become empty
            // strings before sending.
            if (menuhandler.s.currentMainMap.bspOpen != null) {
                SteamP2PNetworkingUnderTheHoodScript.Send(
                new object[] {
                msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip, 
                    menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "",
                    menuhandler.s.currentMainMap.seed, plpos
            }
                );
            } else if (menuhandler.s.currentMainMap.imageMapLoad != null) {
                // An image-based map appends its seven load settings after the common fields;
                // RecMapStuff reads them only when the map type is image.
                SteamP2PNetworkingUnderTheHoodScript.Send(
                new object[] {
                msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip, 
                    menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "",
                    menuhandler.s.currentMainMap.seed, plpos,
                menuhandler.s.currentMainMap.imageMapLoad.repeat,
                menuhandler.s.currentMainMap.imageMapLoad.hasScale,
                menuhandler.s.currentMainMap.imageMapLoad.scaleColumn,
                menuhandler.s.currentMainMap.imageMapLoad.pixelSize,
                menuhandler.s.currentMainMap.imageMapLoad.maxHeight,
                menuhandler.s.currentMainMap.imageMapLoad.imageMaxWidth,
                menuhandler.s.currentMainMap.imageMapLoad.imageMaxHeight
            }
                );
            } else {
                // Any other map type uses the same short layout as BSP.
                SteamP2PNetworkingUnderTheHoodScript.Send(
                new object[] {
                msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip, 
                    menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "",
                    menuhandler.s.currentMainMap.seed, plpos
            }
                );
            }
        }
    }

    /// <summary>
    /// Same three layouts as SendMapStuff(), but sent only to the given peer, for example a player
    /// who has just joined.
    /// </summary>
    public void SendMapStuff(CSteamID _cid) {
        if (menuhandler.s.currentMainMap != null) {
            Vector3d plpos = mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position);
            if (menuhandler.s.currentMainMap.bspOpen != null) {
                SteamP2PNetworkingUnderTheHoodScript.SendToTarget(_cid,
                new object[] {
                msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip,
                    menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "",
                    menuhandler.s.currentMainMap.seed, plpos
            }
                );
            } else if (menuhandler.s.currentMainMap.imageMapLoad != null) {
                SteamP2PNetworkingUnderTheHoodScript.SendToTarget(_cid,
                new object[] {
                msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip,
                    menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "",
                    menuhandler.s.currentMainMap.seed, plpos,
                menuhandler.s.currentMainMap.imageMapLoad.repeat,
                menuhandler.s.currentMainMap.imageMapLoad.hasScale,
                menuhandler.s.currentMainMap.imageMapLoad.scaleColumn,
                menuhandler.s.currentMainMap.imageMapLoad.pixelSize,
                menuhandler.s.currentMainMap.imageMapLoad.maxHeight,
                menuhandler.s.currentMainMap.imageMapLoad.imageMaxWidth,
                menuhandler.s.currentMainMap.imageMapLoad.imageMaxHeight
            }
                );
            } else {
                SteamP2PNetworkingUnderTheHoodScript.SendToTarget(_cid,
                new object[] {
                msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip,
                    menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "",
                    menuhandler.s.currentMainMap.seed, plpos
            }
                );
            }
        }
    }

    /// <summary>
    /// Rebuilds the multiplayer map description from a mapStuff message and starts loading the
    /// scene.
    /// </summary>
    public void RecMapStuff(byte[] _bytes) {
        // Menu data is reset and switched to multiplayer before any field is written, so nothing
        // from an earlier map remains.
        DataFromMenuScript.s.ResetStuff();
        DataFromMenuScript.s.SetMulti(true);
        // First read takes only the map type; the branches below read the full message again from
        // its start.
        DataByteConverterScript.Receive(_bytes, out int _tip);
        menuhandler.mapType tip = (menuhandler.mapType)_tip;
        string defmapid; 
        string mapName; 
        int seed; 
        Vector3d plpos;
        // The receiver picks the layout from the map type, while the sender picks it from which
        // loader is set; the two must agree for image maps to decode.
        if (tip == menuhandler.mapType.bsp) {
            DataByteConverterScript.Receive(_bytes, out _tip, out defmapid, out mapName, out seed, out plpos);
        } else if (tip == menuhandler.mapType.image) {
            DataByteConverterScript.Receive(_bytes, out _tip, out defmapid, out mapName, out seed, out plpos, 
                out bool rep, out bool hasScale, out int scaleColumn, out float pixelSize, out float terrainHeight, out int width, out int height);
            // The received booleans are stored as 2 for true and 1 for false, so a repeat flag of
            // true becomes 2.
            DataFromMenuScript.s.multiMap.imageMapRepeat = rep ? 2 : 1;
            DataFromMenuScript.s.multiMap.imageMapHasScale = hasScale ? 2 : 1;
            DataFromMenuScript.s.multiMap.imageMapScaleColumn = scaleColumn;
            DataFromMenuScript.s.multiMap.imageMapPixelSize = pixelSize;
            DataFromMenuScript.s.multiMap.imageMapTerrainHeight = terrainHeight;
            DataFromMenuScript.s.multiMap.imageMapWidth = width;
            DataFromMenuScript.s.multiMap.imageMapHeight = height;
        } else {
            DataByteConverterScript.Receive(_bytes, out _tip, out defmapid, out mapName, out seed, out plpos);
        }

        // Fields common to all layouts are copied after the branch, so they are set whichever
        // layout was read.
        DataFromMenuScript.s.seed = seed;
        DataFromMenuScript.s.multiMap.map.tip = tip;
        DataFromMenuScript.s.multiMap.map.defmapID = defmapid;
        DataFromMenuScript.s.multiMap.map.mapName = mapName;

        // The host's global position is kept for placing the local player after the load.
        DataFromMenuScript.s.multiHostPos = plpos;
        // Loading starts last, once seed, map id, name and image settings are all in place.
        menuhandler.s.LoadScene();
    }

    /// <summary>
    /// Player ithas changed the item, next is its singles usings stuff
    /// </summary>
    public void SendItemPosPlayer(uint _id, bool _hasVelocity, Vector3 _lpos, Vector3 _lrot, tosaveitemscript.holdType _ht,
        Vector3 _velocity, Vector3 _angularVelocity) {
        // Velocity and angular velocity are appended only when _hasVelocity is true; that flag is
        // the first field so RecItemPosPlayer can choose its read.
        if (_hasVelocity) {
            SteamP2PNetworkingUnderTheHoodScript.Send(
                new object[] {
            msgType.itemPosPlayer, _hasVelocity, OwnID(), _id, _lpos, _lrot, (int)_ht, _velocity, _angularVelocity
                }
                );
        } else {
            SteamP2PNetworkingUnderTheHoodScript.Send(
                new object[] {
            msgType.itemPosPlayer, _hasVelocity, OwnID(), _id, _lpos, _lrot, (int)_ht
                }
                );
        }
    }

    /// <summary>
    /// Applies a remote player holding, storing, wearing or equipping an item: sets the mp flags
    /// from the hold type, takes the item from the local player if needed, reparents it onto the
    /// remote model and eases it toward the sent local pose.
    /// </summary>
    public void RecItemPosPlayer(byte[] _bytes) {
        // First pass reads only the velocity flag; the full read below repeats it from the start.
        DataByteConverterScript.Receive(_bytes, out bool _hasVelocity);
        Vector3 velocity = Vector3.zero;
        Vector3 angularvelocity = Vector3.zero;
        CSteamID sid; uint id; Vector3 lpos, lrot; int _ht;
        if (_hasVelocity) {
            DataByteConverterScript.Receive(_bytes, out _hasVelocity, out sid, out id,
                out lpos, out lrot, out _ht, out velocity, out angularvelocity);
        } else {
            DataByteConverterScript.Receive(_bytes, out _hasVelocity, out sid, out id,
                 out lpos, out lrot, out _ht);
        }
        // The hold type arrives as an int and is cast back to the enum, so the enum order must
        // match on both sides.
        tosaveitemscript.holdType ht = (tosaveitemscript.holdType)_ht;
        if (savedatascript.s.items.ContainsKey(id)) {
            // Any of the four inventory hold types counts as stored.
            savedatascript.s.items[id].mpstored = (ht == tosaveitemscript.holdType.inventory1) ||
                 (ht == tosaveitemscript.holdType.inventory2) ||
                    (ht == tosaveitemscript.holdType.inventory3) ||
                        (ht == tosaveitemscript.holdType.inventory4);
            savedatascript.s.items[id].mpequipped = ht == tosaveitemscript.holdType.equiped; ;
            savedatascript.s.items[id].mppickedup = ht == tosaveitemscript.holdType.pickedup;
            savedatascript.s.items[id].mpweared = ht == tosaveitemscript.holdType.weared;
            // When a remote player now holds this item, the local player lets go: right-hand
            // release, drop if held, and take off if it is among the worn items.
            if (savedatascript.s.items[id].P != null && savedatascript.s.items[id].mppickedup) {
                savedatascript.s.items[id].P.Pick();
                if (savedatascript.s.items[id].P.inRightHand) {
                    mainscript.s.player.RightHandRelease();
                }
                if (savedatascript.s.items[id].P.pickedUp) {
                    mainscript.s.player.Drop();
                }
                if (savedatascript.s.items[id].P.wear != null && savedatascript.s.items[id].P.wear.wearing
                    && mainscript.s.player.weared.Contains(savedatascript.s.items[id].P)) {
                    mainscript.s.player.TakeOff(savedatascript.s.items[id].P, true);
                }
            }
            // Reparenting onto the sender's model happens before the smooth move so the local pose
            // is interpreted against the right transform.
            UpdItemParent(sid, savedatascript.s.items[id]);
            playerSyncClass pl = GetPlayerBySteamID(sid);
            // Smooth movement needs the sender's sync entry, player object and model script, and
            // an item with no attachment.
            if (pl != null && pl.player != null && pl.mpscript != null && savedatascript.s.items[id].HasNoAttachment()) {
                if (savedatascript.s.items[id].mpequipped) {
                    savedatascript.s.items[id].SmoothMove(lpos, Quaternion.Euler(lrot), pl.mpscript.Th);
                } else if (savedatascript.s.items[id].mppickedup) {
                    savedatascript.s.items[id].SmoothMove(lpos, Quaternion.Euler(lrot), pl.player.transform);
                } else {
                    savedatascript.s.items[id].SmoothMove(lpos, Quaternion.Euler(lrot), pl.mpscript.THead);
                }
            } else {
                // Otherwise any running smoothing coroutine is stopped so it does not keep pulling
                // the item toward an old target.
                if (savedatascript.s.items[id].smove != null) StopCoroutine(savedatascript.s.items[id].smove);
            }
            // The Rigidbody reference is fetched lazily and cached on the item the first time
            // velocity arrives.
            if (_hasVelocity) {
                if (savedatascript.s.items[id].RB == null) {
                    savedatascript.s.items[id].RB = savedatascript.s.items[id].GetComponent<Rigidbody>();
                }
                if (savedatascript.s.items[id].RB != null) {
                    savedatascript.s.items[id].RB.velocity = velocity;
                    savedatascript.s.items[id].RB.angularVelocity = angularvelocity;
                }
            }
            // Stamps the time of this sync on the item.
            savedatascript.s.items[id].UpdGotSyncTime();
        } else {
            // Unknown item id: ask the peers for its full data.
            SendAskItemData(id);

        }
    }


    //actual items upd, not singles

    public void SendCarPosGlobal(uint _id, int _type, Vector3d _gpos, Vector3 _rot, int _whatdoing) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.carPosGlobal, _id, _type, _gpos, _rot, _whatdoing
            }
            );
    }
    /// <summary>
    /// Car pose in global coordinates; the int state is cast to carWhatDoing before UpdItem.
    /// </summary>
    public void RecCarPosGlobal(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint id, out int type, out Vector3d gpos, out Vector3 rot, out int _whatDoing);
        UpdItem(id, type, gpos, rot, (tosaveitemscript.carWhatDoing)_whatDoing);
    }

    public void SendItemPosGlobal(uint _id, int _type, Vector3d _gpos, Vector3 _rot) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.itemPosGlobal, _id, _type, _gpos, _rot
            }
            );
    }
    /// <summary>
    /// Plain items go through the same path with the notCar state.
    /// </summary>
    public void RecItemPosGlobal(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint id, out int type, out Vector3d gpos, out Vector3 rot);
        UpdItem(id, type, gpos, rot, tosaveitemscript.carWhatDoing.notCar);
    }

    /// <summary>
    /// Reconciles a global position update with both the saved-data store (items not spawned) and
    /// the spawned world items. A matching record is updated in place, a record whose prefab type
    /// differs is dropped, and if neither store ends up handling it the item is spawned and its
    /// full data requested.
    /// </summary>
    public void UpdItem(uint id, int type, Vector3d gpos, Vector3 rot, tosaveitemscript.carWhatDoing whatDoing) {
        bool done = false;
        Vector3 upos = mainscript.UnityPosFromGlobal(gpos);
        // Example: id 12 saved as prefab 5 and a message for type 5 only updates the stored
        // transform; a message for type 7 removes the record, and if no world item exists the item
        // is spawned as type 7.
        if (savedatascript.s.data.items.ContainsKey(id)) {
            if (savedatascript.s.data.items[id].prefabID == type) {

                done = true;
                UpdInMemory(id, gpos, rot);
            } else {
                // A type mismatch means the stored record no longer describes this id.
                savedatascript.s.data.items.Remove(id);
            }
        }
        if (savedatascript.s.items.ContainsKey(id)) {
            // Steam id 0 makes UpdItemParent clear every mp hold flag and unparent the item, since
            // a global position means no player holds it.
            UpdItemParent((CSteamID)0, savedatascript.s.items[id]);
            if (savedatascript.s.items[id].id == type) {

                done = true;
                UpdInWorld(id, upos, rot, whatDoing);
            } else {
                done = true;
                // A world item of the wrong type is destroyed; Unity destroys it at the end of the
                // frame, so the dictionary entry is removed explicitly here.
                Destroy(savedatascript.s.items[id].gameObject);
                if (savedatascript.s.items.ContainsKey(id)) {
                    savedatascript.s.items.Remove(id);
                }

            }
        }
        // Reached when no store handled the id, including after a type mismatch in memory with no
        // world copy.
        if (!done) {
            AddObj(id, type, upos, rot);
            UpdInWorld(id, upos, rot, whatDoing);
            // A full-data request is skipped within 2 seconds of SendAskStartStuff, when a full
            // sync is already expected.
            if (Time.realtimeSinceStartup - sentAskStartTime > 2f) {
                SendAskItemData(id);
            }
        }
    }

    /// <summary>
    /// Last realtime a data request was sent for each item id, used by SendAskItemData to allow at
    /// most one request per id per second.
    /// </summary>
    public Dictionary<uint, float> sendAskItemDataDictionary = new Dictionary<uint, float>();
    

    /// <summary>
    /// Position of item _id relative to item _pid; a non-negative _physlockID names a physics lock
    /// on the parent to store the item in.
    /// </summary>
    public void SendItemPosLocal(uint _pid, uint _id, int _physlockID, Vector3 _lpos, Vector3 _lrot) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.itemPosLocal, _physlockID, _pid, _id, _lpos, _lrot
            }
            );
    }

    /// <summary>
    /// Applied in a coroutine because the parent or the child may not have spawned yet.
    /// </summary>
    public void RecItemPosLocal(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out int physlockID, out uint pId, out uint id, out Vector3 lpos, out Vector3 lrot);
        StartCoroutine(ItemPosLocal(pId, id, physlockID, lpos, lrot));
    }

    /// <summary>
    /// Retries up to tryAgains times, tryAgainTime seconds apart, asking for whichever item is
    /// missing; it stops after a successful placement.
    /// </summary>
    public IEnumerator ItemPosLocal(uint pid, uint id, int physlockID, Vector3 lpos, Vector3 lrot) {
        WaitForSeconds wf = new WaitForSeconds(tryAgainTime);
        int tries = 0;
        // Each pass checks parent and child again, as either may have spawned during the wait.
        while (tries < tryAgains) {
            tries++;
            if (savedatascript.s.items.ContainsKey(pid)) {
                if (savedatascript.s.items.ContainsKey(id)) {
                    // Locked case: place the item in world space from the parent's transform, then
                    // store it in the lock.
                    if (physlockID >= 0) {
                        UpdInWorld(id, savedatascript.s.items[pid].transform.TransformPoint(lpos),
                                (savedatascript.s.items[pid].transform.rotation * Quaternion.Euler(lrot)).eulerAngles, tosaveitemscript.carWhatDoing.notCar);
                        // When the lock index is out of range the loop does not break, so the
                        // position is applied again on each retry until tries run out.
                        if (savedatascript.s.items[pid].physLocks != null && physlockID >= 0 && physlockID < savedatascript.s.items[pid].physLocks.Count) {
                            savedatascript.s.items[id].GotSyncLocal(pid, lpos, lrot);
                            savedatascript.s.items[pid].physLocks[physlockID].Store(savedatascript.s.items[id].P, true);
                            break;
                        }
                    } else {
                        UpdInWorld(id, savedatascript.s.items[pid].transform.TransformPoint(lpos),
                                (savedatascript.s.items[pid].transform.rotation * Quaternion.Euler(lrot)).eulerAngles, tosaveitemscript.carWhatDoing.notCar);
                        savedatascript.s.items[id].GotSyncLocal(pid, lpos, lrot);
                        break;
                    }
                } else {
                    SendAskItemData(id);
                }
            } else {
                SendAskItemData(pid);
            }
            // A single WaitForSeconds instance is reused for every wait.
            yield return wf;
        }

    }

    /// <summary>
    /// Spawns prefab _type at the given Unity position and registers it under the received id.
    /// </summary>
    public void AddObj(uint id, int _type, Vector3 _upos, Vector3 _rot) {
        GameObject go = Instantiate(itemdatabase.s.Item(_type), _upos, Quaternion.Euler(_rot));
        tosaveitemscript t = go.GetComponentInChildren<tosaveitemscript>();
        // The save component is searched under the spawned object and, failing that, under the
        // object linked by childunparent.
        if (t == null) {
            childunparent ch = go.GetComponentInChildren<childunparent>();
            if (ch != null && ch.g != null)
                t = ch.g.GetComponentInChildren<tosaveitemscript>();
        }
        // dontSyncOnSpawn is set before InitAfterSpawn so the spawn is flagged as coming from the
        // network.
        t.dontSyncOnSpawn = true;
        savedatascript.s.InitAfterSpawn(go, id);
    }

    /// <summary>
    /// Writes position and rotation into the saved-data record of an item that is not spawned;
    /// rotation is copied component by component.
    /// </summary>
    public void UpdInMemory(uint _id, Vector3d _pos, Vector3 _rot) {
        savedatascript.s.data.items[_id].transform.pos = _pos;
        savedatascript.s.data.items[_id].transform.rot.x = _rot.x;
        savedatascript.s.data.items[_id].transform.rot.y = _rot.y;
        savedatascript.s.data.items[_id].transform.rot.z = _rot.z;
    }

    /// <summary>
    /// Applies a world pose unless this client is in charge of the object: cars check per driving
    /// state, other items also skip when they are a part sitting in a slot.
    /// </summary>
    public void UpdInWorld(uint _id, Vector3 _upos, Vector3 _rot, tosaveitemscript.carWhatDoing _whatDoing) {
        if (savedatascript.s.items[_id].car != null) {
            // A car controlled locally in this state ignores remote positions; otherwise
            // MultiPosUpdate is told the remote state before the pose is applied.
            if (savedatascript.s.items[_id].ThisOneInChargeCar(_whatDoing)) return;
            savedatascript.s.items[_id].car.MultiPosUpdate(_whatDoing);
        } else if (savedatascript.s.items[_id].ThisOneInCharge() || (savedatascript.s.items[_id].part != null && savedatascript.s.items[_id].part.slot != null)) {
            return;
        }
        // Gravity is updated before the new pose is handed to GotSync.
        savedatascript.s.items[_id].UpdGravity();
        savedatascript.s.items[_id].GotSync(_upos, _rot);
    }

    /// <summary>
    /// Eases an item toward a predicted next pose built from the last two sync samples, once per
    /// frame, until the time reaches the prediction's timestamp.
    /// </summary>
    public IEnumerator SmoothMove(tosaveitemscript _tosave, tosaveitemscript.smoothSyncClass _last, tosaveitemscript.smoothSyncClass _current) {
        tosaveitemscript.smoothSyncClass next = new tosaveitemscript.smoothSyncClass(_last, _current,
            itemSmoothPredictLerpTime, itemSmoothPredictLerpPos);
        // With a parent, the predicted pose is turned into that parent's local space.
        if (next.parent != null) {
            next.pos = next.parent.InverseTransformPoint(next.pos);
            next.rot = Quaternion.Inverse(next.parent.rotation) * next.rot;
        }
        float lerp = 0;
        while (lerp < 1) {
            // Stops as soon as the item is destroyed, loses its parent, or becomes attached.
            if (_tosave == null || _tosave.transform.parent == null || !_tosave.HasNoAttachment()) {
                yield break;
            }

            // InverseLerp clamps to 0..1: last.tim 5, next.tim 6 and time 5.5 give 0.5, and at 6
            // or later the loop ends.
            lerp = Mathf.InverseLerp(_last.tim, next.tim, Time.unscaledTime);
            tosaveitemscript.smoothSyncClass sync = new tosaveitemscript.smoothSyncClass(_last, next, lerp, lerp);

            // Each frame covers a share of the remaining distance: a factor of 10 and a 0.02 s
            // frame move 0.2 of the gap, so the item settles without snapping.
            SetPosRotG(_tosave, Vector3.Lerp(_tosave.useThisForDistance.position, sync.pos, itemSmoothMovLerp * Time.unscaledDeltaTime),
                Quaternion.Lerp(_tosave.useThisForDistance.rotation, sync.rot, itemSmoothRotLerp * Time.unscaledDeltaTime));
            yield return null;
        }
    }

    /// <summary>
    /// Places an item directly from a pose local to _parent.
    /// </summary>
    public void SetPosRotL(tosaveitemscript _tosave, Vector3 _lpos, Quaternion _lrot, Transform _parent) {
        // Any smoothing coroutine is stopped first so it cannot override this placement on the
        // next frame.
        if (_tosave.smove != null) StopCoroutine(_tosave.smove);
        _tosave.useThisForDistance.position = _parent.TransformPoint(_lpos);
        _tosave.useThisForDistance.rotation = (_parent.rotation * _lrot);
    }

    /// <summary>
    /// Sets a world pose on the transform used for distance checks, which is also the one
    /// SmoothMove moves.
    /// </summary>
    public void SetPosRotG(tosaveitemscript _tosave, Vector3 _upos, Quaternion _rot) {
        _tosave.useThisForDistance.SetPositionAndRotation(_upos, _rot);
    }

    /// <summary>
    /// part crafting
    /// </summary>

    public void SendPartCondition(uint _id, int _pid, int _state, int _state2, int _state3, int _rtype, Color _c) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.partcondition, _id, _pid, _state, _state2, _state3, _rtype, _c
            }
            );
    }

    /// <summary>
    /// Applies condition states, colour and random type to one part-condition entry of an item; ids
    /// that are out of range or unknown are ignored, with no data request.
    /// </summary>
    public void RecPartCondition(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out int _pid, out int _state, out int _state2, out int _state3, out int _rtype, out Color _c);
        if (savedatascript.s.items.ContainsKey(_id) && savedatascript.s.items[_id].partconditions != null && savedatascript.s.items[_id].partconditions.Length > 0) {
            // The index is bounds-checked against the item's condition array.
            if (_pid >= 0 && _pid < savedatascript.s.items[_id].partconditions.Length) {
                savedatascript.s.items[_id].partconditions[_pid].state = _state;
                savedatascript.s.items[_id].partconditions[_pid].state2 = _state2;
                savedatascript.s.items[_id].partconditions[_pid].state3 = _state3;
                savedatascript.s.items[_id].partconditions[_pid].color = _c;
                savedatascript.s.items[_id].partconditions[_pid].slectedRandomTipus = _rtype;
                // setRandom is set together with the random type before Refresh.
                savedatascript.s.items[_id].partconditions[_pid].setRandom = true;
                savedatascript.s.items[_id].partconditions[_pid].Refresh(false);
                // A state above 4 also disables the item's slide-on collider if it has one.
                if (savedatascript.s.items[_id].slideOnCollider != null && savedatascript.s.items[_id].partconditions[_pid].state > 4) {
                    savedatascript.s.items[_id].slideOnCollider.Disable();
                }
            }
        }
    }

    /// <summary>
    /// rnd type syncronisation
    /// </summary>

    public void SendRndType(uint _id, int _rid, int _rtype) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.rndType, _id, _rid, _rtype
            }
            );
    }

    /// <summary>
    /// Sets one random-variant entry of an item and refreshes it; an unknown item triggers a data
    /// request, an out-of-range index is ignored.
    /// </summary>
    public void RecRndType(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out int _rid, out int _rtype);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].randoms != null && _rid >= 0 && _rid < savedatascript.s.items[_id].randoms.Length) {
                savedatascript.s.items[_id].randoms[_rid].rtipus = _rtype;
                savedatascript.s.items[_id].randoms[_rid].Refresh();
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// food
    /// </summary>

    public void SendFood(uint _id, int _index, float _hp, bool _ateOnce) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.food, _id, _index, _hp, _ateOnce
            }
            );
    }

    /// <summary>
    /// Copies index, hp and eaten-once flag to the item's food component, then updates its parts
    /// with false.
    /// </summary>
    public void RecFood(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out int _index, out float _hp, out bool _ateOnce);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].food != null) {
                savedatascript.s.items[_id].food.index = _index;
                savedatascript.s.items[_id].food.hp = _hp;
                savedatascript.s.items[_id].food.ateOnce = _ateOnce;
                savedatascript.s.items[_id].food.UpdParts(false);
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// ammo
    /// </summary>

    public void SendAmmo(uint _id, int _iammo, float _fammo) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.ammo, _id, _iammo, _fammo
            }
            );
    }

    /// <summary>
    /// Ammo values are passed to the ammo component as received.
    /// </summary>
    public void RecAmmo(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out int _iammo, out float _fammo);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].ammo != null) {
                savedatascript.s.items[_id].ammo.UpdAmmoFromMulti(_iammo, _fammo);
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// pushable
    /// </summary>

    public void SendPush(uint _id, Vector3 _dir, Vector3 _pos) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.push, OwnID(), _id, _dir, _pos
            }
            );
    }

    /// <summary>
    /// Applies a push from another player through PushLocal, found anywhere under the item; the
    /// sender id is read but not used here.
    /// </summary>
    public void RecPush(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out CSteamID sid, out uint _id, out Vector3 _dir, out Vector3 _pos);

        if (savedatascript.s.items.ContainsKey(_id)) {
            pushablescript p = savedatascript.s.items[_id].GetComponentInChildren<pushablescript>();
            if (p != null) {
                p.PushLocal(_dir, _pos);
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// weapon
    /// </summary>

    public void SendWeapon(uint _id, bool _nowReloading, float _fr, bool _hasmag,
        int _bbgunPower, int _revolverBullets, int _cylinderRotated) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.weapon, _id, _nowReloading, _fr, _hasmag, _bbgunPower, _revolverBullets, _cylinderRotated
            }
            );
    }

    /// <summary>
    /// Passes reload state, rate, magazine flag and the gun-specific counters to the weapon in one
    /// call.
    /// </summary>
    public void RecWeapon(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out bool _nowReloading, out float _fr, out bool _hasmag,
            out int _bbgunPower, out int _revolverBullets, out int _cylinderRotated);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].weapon != null) {
                savedatascript.s.items[_id].weapon.UpdFromMulti(_nowReloading, _fr, _hasmag, _bbgunPower, _revolverBullets, _cylinderRotated);
            }
        } else {
            SendAskItemData(_id);
        }
    }

    public void SendWeaponShot(uint _id, int _soundType, int _sound) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.weaponShot, _id, _soundType, _sound
            }
            );
    }

    /// <summary>
    /// Plays the remote shot through the weapon's RShot with the sent sound type and index.
    /// </summary>
    public void RecWeaponShot(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out int _soundType, out int _sound);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].weapon != null) {
                savedatascript.s.items[_id].weapon.RShot(_soundType, _sound);
            }
        } else {
            SendAskItemData(_id);
        }
    }
    
    /// <summary>
    /// sprays
    /// </summary>

    public void SendSprayColor(uint _id, int _cid, Color _color) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.color, _id, _cid, _color
            }
            );
    }

    /// <summary>
    /// Sets one colour slot of an item after a bounds check, then updates its spray component if it
    /// has one.
    /// </summary>
    public void RecSprayColor(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out int _cid, out Color _color);
        if (savedatascript.s.items.ContainsKey(_id)) {
            // Only the entry at _cid changes; other colour slots keep their values.
            if (savedatascript.s.items[_id].colors != null && _cid >= 0 && _cid < savedatascript.s.items[_id].colors.Length) {
                savedatascript.s.items[_id].colors[_cid].color = _color;
                sprayscript s = savedatascript.s.items[_id].colors[_cid].GetComponent<sprayscript>();
                if (s != null) {
                    s.UpdColor();
                }
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// breakable
    /// </summary>

    public void SendBreakable(uint _id, float hp, float shootHp, float explosionHP) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.breakable, _id, hp, shootHp, explosionHP
            }
            );
    }

    /// <summary>
    /// Overwrites all three health values of the breakable component before calling Upd.
    /// </summary>
    public void RecBreakable(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out float hp, out float shootHp, out float explosionHP);
        if (savedatascript.s.items.ContainsKey(_id)) {
            // The breakable component is looked up on the item's own object only.
            breakablescript s = savedatascript.s.items[_id].GetComponent<breakablescript>();
            if (s != null) {
                s.health = hp;
                s.shootHealth = shootHp;
                s.explosionHealth = explosionHP;
                s.Upd();
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// dmg player
    /// </summary>

    public void SendDmgPlayer(mpplayerscript _mpplayer, float _dmg) {
        //find steamid
        if (!GetSteamIDByPlayer(_mpplayer, out ulong sid)) {
            return;
        }
        // Broadcast to all peers with both sender and target ids; only the peer whose id matches
        // applies it.
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.dmgPlayer, OwnID(), sid, _dmg
            }
            );
    }

    /// <summary>
    /// Every peer receives damage messages; each compares the target id with its own Steam id.
    /// </summary>
    public void RecDmgPlayer(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out CSteamID _sid, out CSteamID _sidReceiver, out float _dmg);
        // The damage is applied only when this client is the target.
        if (_sidReceiver == SteamUser.GetSteamID()) {
            //apply dmg
            mainscript.s.player.survival.Damage(_dmg, true);
        }
    }

    /// <summary>
    /// sound
    /// </summary>

    public void SendSound(Vector3 _pos, soundenum _soundenum, int _clip, float _volume, float _pitch, int _priority) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.soundplay, _pos, (int)_soundenum, _clip, _volume, _pitch, _priority
            }
            );
    }


    /// <summary>
    /// Plays a sound at a Unity-space position; the sound enum is sent as an int and cast back.
    /// </summary>
    public void RecSound(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out Vector3 _pos, out int _soundenum, out int _clip,
            out float _volume, out float _pitch, out int _priority);
        soundMainScript.s.PlaySound(_pos, (soundenum)_soundenum, _clip, _volume, _pitch, _priority);
    }

    /// <summary>
    /// license plates
    /// </summary>

    public void SendLicensePlate(rendszamscript _plate) {
        // A null plate string is sent as empty.
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.licenseplate, _plate.tosave.idInSave, _plate.S ?? ""
            }
            );
    }

    /// <summary>
    /// Writes the plate string into both the stored value and the visible text, then sets same.
    /// </summary>
    public void RecLicensePlate(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out string _s);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].rendszam != null) {
                savedatascript.s.items[_id].rendszam.S = _s;
                savedatascript.s.items[_id].rendszam.text.text = _s;
                savedatascript.s.items[_id].rendszam.same = true;
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// velocity
    /// </summary>

    public void SendItemVelocity(uint _id, Vector3 _velocity, Vector3 _angularVelocity) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.velocity, _id, _velocity, _angularVelocity
            }
            );
    }

    /// <summary>
    /// Applies velocity to a remote-controlled item; the item this client is in charge of keeps its
    /// own physics.
    /// </summary>
    public void RecItemVelocity(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out Vector3 _velocity, out Vector3 _angularVelocity);
        if (savedatascript.s.items.ContainsKey(_id)) {
            // A kinematic body is left alone, since it is not moved by its velocity.
            if (savedatascript.s.items[_id].ThisOneInCharge()) return;

            Rigidbody rb = savedatascript.s.items[_id].RB;
            if (rb == null) {
                rb = savedatascript.s.items[_id].GetComponent<Rigidbody>();
            }
            // Uses the cached Rigidbody or looks one up on the item.
            if (rb != null && !rb.isKinematic) {
                rb.velocity = _velocity;
                rb.angularVelocity = _angularVelocity;
            }
        } else {
            SendAskItemData(_id);
        }
    }

    public void SendCarVelocity(uint _id, Vector3 _velocity, Vector3 _angularVelocity, int _whatDoing) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.carVelocity, _id, _velocity, _angularVelocity, _whatDoing
            }
            );
    }

    /// <summary>
    /// Like RecItemVelocity, but the in-charge check depends on the car state, and kinematic bodies
    /// are not excluded.
    /// </summary>
    public void RecCarVelocity(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out Vector3 _velocity, out Vector3 _angularVelocity, out int _whatDoing);
        if (savedatascript.s.items.ContainsKey(_id)) {
            // A car controlled locally in the given state ignores remote velocity.
            if (savedatascript.s.items[_id].ThisOneInChargeCar((tosaveitemscript.carWhatDoing)_whatDoing)) return;

            Rigidbody rb = savedatascript.s.items[_id].RB;
            if (rb == null) {
                rb = savedatascript.s.items[_id].GetComponent<Rigidbody>();
            }
            if (rb != null) {
                rb.velocity = _velocity;
                rb.angularVelocity = _angularVelocity;
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// BusDoor
    /// </summary>

    public void SendBusDoors(busdoorscripts _bus) {
        // Builds parallel arrays of open and sign flags, one entry per door.
        bool[] opens = new bool[_bus.doors.Length];
        bool[] signs = new bool[_bus.doors.Length];
        for (int i = 0; i < _bus.doors.Length; i++) {
            opens[i] = _bus.doors[i].Bopened;
            signs[i] = _bus.doors[i].Bsigned;
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(
           new object[] {
            msgType.bus, _bus.tosave.idInSave, opens, signs
           }
           );
    }

    /// <summary>
    /// Applies door states one by one, up to the smaller of the received and local door counts.
    /// </summary>
    public void RecBusDoors(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out bool[] _opens, out bool[] _signs);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].busdoorscript != null) {
                // noMultiSync is set before the refresh calls.
                savedatascript.s.items[_id].busdoorscript.noMultiSync = true;
                for (int i = 0; i < _opens.Length; i++) {
                    // Example: 3 received entries on a bus with 2 doors apply only doors 0 and 1.
                    if (i >= savedatascript.s.items[_id].busdoorscript.doors.Length) break;
                    // The changed flags are computed before the new values are written: changed2
                    // for a different open state, changed when either open or sign state differs.
                    savedatascript.s.items[_id].busdoorscript.changed2 = savedatascript.s.items[_id].busdoorscript.doors[i].Bopened != _opens[i];
                    savedatascript.s.items[_id].busdoorscript.changed = savedatascript.s.items[_id].busdoorscript.changed2 || savedatascript.s.items[_id].busdoorscript.doors[i].Bsigned != _signs[i];
                    savedatascript.s.items[_id].busdoorscript.doors[i].Bopened = _opens[i];
                    savedatascript.s.items[_id].busdoorscript.doors[i].Bsigned = _signs[i];
                    savedatascript.s.items[_id].busdoorscript.Refresh(savedatascript.s.items[_id].busdoorscript.doors[i]);
                }
            }
        } else {
            SendAskItemData(_id);
        }
    }


    /// <summary>
    /// Asks all peers for an item's full data, at most once per second per id.
    /// </summary>
    public void SendAskItemData(uint _id) {
        float realtime = Time.realtimeSinceStartup;
        if (sendAskItemDataDictionary.ContainsKey(_id)) {
            // Example: a request sent at 10.0 blocks one at 10.6; one at 11.2 goes out and moves
            // the stamp to 11.2.
            if (realtime - sendAskItemDataDictionary[_id] > 1f) {
                sendAskItemDataDictionary[_id] = realtime;
                SteamP2PNetworkingUnderTheHoodScript.Send(
                new object[] {
                msgType.askItemData, _id
                }
                );
            }
        } else {
            sendAskItemDataDictionary.Add(_id, realtime);
            SteamP2PNetworkingUnderTheHoodScript.Send(
                new object[] {
                    msgType.askItemData, _id
                }
                );
        }

    }

    /// <summary>
    /// Answers a data request for one item if this client is in charge of it; otherwise the host
    /// tells everyone to remove that id.
    /// </summary>
    public void RecAskItemData(CSteamID _sender, byte[] _bytes) {
        // The sync calls run between this and ResetSendUnusual, so that send mode covers only
        // them.
        SetSendUnusualToOneReliable(_sender);
        DataByteConverterScript.Receive(_bytes, out uint _id);
        // The item and every save component below it sync all their state.
        if (savedatascript.s.items.ContainsKey(_id) && savedatascript.s.items[_id].ThisOneInCharge()) {
            savedatascript.s.items[_id].SyncAll();
            tosaveitemscript[] chs = savedatascript.s.items[_id].GetComponentsInChildren<tosaveitemscript>();
            for (int i = 0; i < chs.Length; i++) {
                chs[i].SyncAll();
            }
        } else if (IsHost()) {
            // The host treats an id no one owns as stale and broadcasts its removal.
            SendRemoveItem(_id);
        }
        ResetSendUnusual();
    }

    /// <summary>
    /// partslot
    /// </summary>

    public void SendPartSlot(uint _id) {
        // Uncraft layout: subtype byte and part id only.
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.partslot, (byte)partslotMessageType.uncraft, _id
            }
            );
    }

    /// <summary>
    /// Craft-to-item layout: part id, id of the item that holds the slot, and the slot index.
    /// </summary>
    public void SendPartSlot(uint _id, uint _slotparentid, int _slotid) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.partslot, (byte)partslotMessageType.craftToItem, _id, _slotparentid, _slotid
            }
            );
    }

    /// <summary>
    /// Craft-to-point layout: part id, generator index, point id and slot index.
    /// </summary>
    public void SendPartSlot(uint _id, int poigenid, Vector3d poiid, int _slotid) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.partslot, (byte)partslotMessageType.craftToPoi, _id, poigenid, poiid, _slotid
            }
            );
    }

    /// <summary>
    /// Reads the subtype byte first, then reads again from the start with that subtype's layout.
    /// </summary>
    public void RecPartSlot(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out byte messageType);
        if ((partslotMessageType)messageType == partslotMessageType.uncraft) {
            DataByteConverterScript.Receive(_bytes, out byte a, out uint _id);
            PartSlotUnCraft(_id);
        } else if ((partslotMessageType)messageType == partslotMessageType.craftToItem) {
            DataByteConverterScript.Receive(_bytes, out byte a, out uint _id, out uint _pid, out int _slotid);
            StartCoroutine(PartSlotCraft(_id, _pid, _slotid));
        } else {
            // Any subtype other than the first two is read as craft-to-point.
            DataByteConverterScript.Receive(_bytes, out byte a, out uint _id, out int poigenid, out Vector3d _poiid, out int _slotid);
            StartCoroutine(PartSlotCraft(_id, poigenid, _poiid, _slotid));
        }
    }

    /// <summary>
    /// Mounts a part into a slot on another item, retrying while either item is missing and asking
    /// for it; asks for the part's data if every try fails.
    /// </summary>
    public IEnumerator PartSlotCraft(uint _id, uint _slotparentid, int _slotid) {
        WaitForSeconds wf = new WaitForSeconds(tryAgainTime);
        int tries = 0;
        bool done = false;
        while (tries<tryAgains) {
            tries++;
            if (savedatascript.s.items.ContainsKey(_id)) {
                if (savedatascript.s.items.ContainsKey(_slotparentid)) {
                    // The slot index must be in range and the item must have a part component;
                    // otherwise the pass only waits.
                    if (savedatascript.s.items[_id].part != null &&
                        savedatascript.s.items[_slotparentid].partslotscripts != null
                        && _slotid>=0 && _slotid < savedatascript.s.items[_slotparentid].partslotscripts.Length) {
                        savedatascript.s.items[_slotparentid].partslotscripts[_slotid].Craft(savedatascript.s.items[_id].part, false);
                        done = true;
                        break;
                    }
                } else {
                    //missing the parent for partslot
                    SendAskItemData(_slotparentid);
                }
            } else {
                //missing the part
                SendAskItemData(_id);
            }
            yield return wf;
        }
        // After the last try the part's data is requested once more.
        if (!done) {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// Mounts a part into a slot on a map point of interest, located by generator index, then
    /// chunk, then point id.
    /// </summary>
    public IEnumerator PartSlotCraft(uint _id, int _poigenid, Vector3d _poiid, int _slotid) {
        WaitForSeconds wf = new WaitForSeconds(tryAgainTime);
        int tries = 0;
        bool done = false;
        while (tries < tryAgains) {
            tries++;
            if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && _poigenid >= 0 && _poigenid < menuhandler.s.currentMainMap.poiGens.Count) {
                // The chunk key is derived from the point id and the generator's chunk size, so
                // both peers must use the same chunk size.
                Vector3d chunkPos = mainscript.GetChunkPos(_poiid, menuhandler.s.currentMainMap.poiGens[_poigenid].chunkSize);
                if (savedatascript.s.items.ContainsKey(_id) && savedatascript.s.items[_id].part != null &&
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks.ContainsKey(chunkPos) &&
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois.ContainsKey(_poiid) &&
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[_poiid].pobj != null &&
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[_poiid].pobj.partslots != null
                        && _slotid >= 0 && _slotid < menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[_poiid].pobj.partslots.Count
                        && menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[_poiid].pobj.partslots[_slotid] != null) {
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[_poiid].pobj.partslots[_slotid].Craft(
                        savedatascript.s.items[_id].part, false);
                    done = true;
                    break;
                }
            }
            yield return wf;
        }
        // Failure after all tries requests the part's data, not the point's.
        if (!done) {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// Removes a part from its current slot if it is in one.
    /// </summary>
    public void PartSlotUnCraft(uint _id) {
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].part != null && savedatascript.s.items[_id].part.slot != null) {
                savedatascript.s.items[_id].part.slot.UnCraft(true, false);
            }
        } else {
            //missing the part
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// remove item
    /// </summary>

    public void SendRemoveItem(uint _id) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.removeItem,
            _id
            }
            );
    }

    /// <summary>
    /// Destroys the item if it exists.
    /// </summary>
    public void RecRemoveItem(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id);
        if (savedatascript.s.items.ContainsKey(_id)) {
            Destroy(savedatascript.s.items[_id].gameObject);
        }
    }

    /// <summary>
    /// Clears the worn flag, stops remote smoothing and restores collisions with every remote
    /// player when an item is picked up locally.
    /// </summary>
    public void Pickedup(pickupable _p) {
        if (_p.tosave == null) {
            _p.tosave = GetComponent<tosaveitemscript>();
        }
        if (_p.tosave != null) {
            _p.tosave.mpweared = false;
            if (_p.tosave.smove != null) {
                StopCoroutine(_p.tosave.smove);
            }
            // Collision is turned back on for every remote model that has a script.
            foreach (KeyValuePair<CSteamID, playerSyncClass> p in players) {
                if (p.Value.mpscript != null) {
                    p.Value.mpscript.IgnoreCollision(_p.tosave.transform, false);
                }
            }
        }
    }

    /// <summary>
    /// Reparents an item to match its mp hold flags and a remote player, toggles its active state
    /// and collisions, then updates gravity.
    /// </summary>
    public void UpdItemParent(CSteamID _sid, tosaveitemscript _tosave) {
        //if from nothing to something then reparent
        //if from something to nothing, then null
        if ((ulong)_sid == 0) {
            // Steam id 0 stands for no holder: all four flags are cleared, so the item ends up
            // active, unparented (unless attached) and colliding.
            _tosave.mpequipped = false;
            _tosave.mpstored = false;
            _tosave.mpweared = false;
            _tosave.mppickedup = false;
        }
        // Stored items are hidden unless also equipped: stored only gives inactive, stored plus
        // equipped stays active.
        _tosave.gameObject.SetActive(!_tosave.mpstored || _tosave.mpequipped);
        if (_tosave.gameObject.activeSelf) {
            foreach (KeyValuePair<CSteamID, playerSyncClass> p in players) {
                if (p.Value.mpscript != null) p.Value.mpscript.IgnoreCollision(_tosave.transform, false);
            }
        }
        // Held, worn, equipped or stored items are tied to the holder; anything else is released.
        if (_tosave.mpequipped || _tosave.mppickedup || _tosave.mpweared || _tosave.mpstored) {
            if (_tosave.mpequipped || _tosave.mpweared) {
                foreach (KeyValuePair<CSteamID, playerSyncClass> p in players) {
                    if (p.Value.mpscript != null) p.Value.mpscript.IgnoreCollision(_tosave.transform, true);
                }
            }
            // Reparenting needs the holder's sync entry and model script; without them the item
            // keeps its current parent.
            playerSyncClass pl = GetPlayerBySteamID(_sid);
            if (pl != null && pl.mpscript != null) {
                pl.mpscript.IgnoreCollision(_tosave.transform, true);
                // Attached items keep their parent; otherwise equipped goes under Th, worn under
                // THead, and picked-up or stored under handParent.
                if (_tosave.HasNoAttachment()) {
                    if (_tosave.mpequipped) {
                        _tosave.transform.SetParent(pl.mpscript.Th);
                    } else if (_tosave.mpweared) {
                        _tosave.transform.SetParent(pl.mpscript.THead);
                    } else {
                        _tosave.transform.SetParent(pl.mpscript.handParent);
                    }
                }
            }
        } else {
            // Released items are detached to the scene root unless attached to something.
            if (_tosave.HasNoAttachment()) {
                _tosave.transform.SetParent(null);
            }
        }
        _tosave.UpdGravity();
    }

    /// <summary>
    /// Broadcasts a request for the full world state, for example after joining.
    /// </summary>
    public void SendAskStartStuff() {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.askStartStuff
            }
            );
        // The send time is kept so UpdItem can hold off item requests for 2 seconds.
        sentAskStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Realtime of the last SendAskStartStuff call; 0 until one is sent.
    /// </summary>
    public float sentAskStartTime;

    /// <summary>
    /// Answers a full-state request to the asking peer: map state first, then every item and the
    /// save components under it.
    /// </summary>
    public void RecAskStartStuff(CSteamID _sender) {
        SetSendUnusualToOneReliable(_sender);
        menuhandler.s.SyncAll();
        
        // Iterates every spawned item and each save component beneath it.
        foreach (KeyValuePair<uint, tosaveitemscript> p in savedatascript.s.items) {
            p.Value.SyncAll();
            tosaveitemscript[] chs = p.Value.GetComponentsInChildren<tosaveitemscript>();
            for (int i = 0; i < chs.Length; i++) {
                chs[i].SyncAll();
            }
        }
        ResetSendUnusual();
    }

    public void SendCarValues(uint carid, float steer, float clutch, float brake, 
        float gas, int gear, bool ignition, bool starting, float rpm, float horn, float bikeGas, int carWhatDoing) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.carValues, carid, steer, clutch, brake, gas, gear, ignition, starting, rpm, horn, bikeGas, carWhatDoing
            }
            );
    }

    /// <summary>
    /// Applies driver inputs to a car in three calls: pedals and steering with the sender's id,
    /// then gear, then ignition and rpm, the last two also given the driving state.
    /// </summary>
    public void RecCarValues(byte[] _bytes, CSteamID _sid) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out float steer, out float clutch, out float brake,
            out float gas, out int gear, out bool ignition, out bool starting, out float rpm, out float horn, out float bikeGas, out int carWhatDoing);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].car != null) {
                // Parameter order here differs from the message order, so keep both in step when
                // editing.
                savedatascript.s.items[_id].car.UpdMultiValues(_sid, steer, horn, gas, brake, clutch, bikeGas);
                savedatascript.s.items[_id].car.UpdMultiGear(gear, carWhatDoing);
                savedatascript.s.items[_id].car.UpdMultiIgnition(ignition, starting, rpm, carWhatDoing);
            }
        } else {
            SendAskItemData(_id);
        }
    }

    public void SendCarHandbrake(uint carid, float handbrake) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.carHandbrake, carid, handbrake
            }
            );
    }

    /// <summary>
    /// Passes the handbrake value to the car.
    /// </summary>
    public void RecCarHandbrake(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out float handbrake);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].car != null) {
                savedatascript.s.items[_id].car.UpdMultiHandbrake(handbrake);
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// lever
    /// </summary>

    public void SendUsable(uint tosaveid, int usableid, float xRot, float yRot, float slideValue, int turnState, float tunedFloat) {
        // Item usable: leading false, then save id and usable index; RecUsable reads the flag
        // first.
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] { msgType.usable, false, tosaveid, usableid,
                xRot, yRot, slideValue, turnState, tunedFloat
            }
            );
    }

    /// <summary>
    /// Point-of-interest usable: leading true, then generator index, point id and usable index.
    /// </summary>
    public void SendUsable(int _poigenid, Vector3d poiid, int usableid, float xRot, float yRot, float slideValue, int turnState, float tunedFloat) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] { msgType.usable, true, _poigenid, poiid, usableid,
                xRot, yRot, slideValue, turnState, tunedFloat
            }
            );
    }

    /// <summary>
    /// Sets a usable's slide, rotations, turn state and tuned value from a remote change; misses on
    /// points are ignored, unknown items trigger a data request.
    /// </summary>
    public void RecUsable(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out bool poi);
        if (poi) {
            DataByteConverterScript.Receive(_bytes, out poi, out int _poigenid, out Vector3d poiid, out int usableid,
                out float xRot, out float yRot, out float slideValue, out int turnState, out float tunedFloat);
            if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && _poigenid >= 0 && _poigenid < menuhandler.s.currentMainMap.poiGens.Count) {
                // The chunk key is derived from the point id with the generator's chunk size, as
                // in the other point lookups.
                Vector3d chunkPos = mainscript.GetChunkPos(poiid, menuhandler.s.currentMainMap.poiGens[_poigenid].chunkSize);
                if (menuhandler.s.currentMainMap.poiGens[_poigenid].chunks.ContainsKey(chunkPos) &&
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois.ContainsKey(poiid) &&
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[poiid].pobj != null &&
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[poiid].pobj.usables != null
                        && usableid >= 0 && usableid < menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[poiid].pobj.usables.Count
                        && menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[poiid].pobj.usables[usableid] != null) {
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[poiid].pobj.usables[usableid].UpdFromMulti(
                        slideValue, xRot, yRot, turnState, tunedFloat);
                }
            }
        } else {
            // Item branch: rereads from the start with the save-id layout.
            DataByteConverterScript.Receive(_bytes, out poi, out uint _id, out int usableid,
                out float xRot, out float yRot, out float slideValue, out int turnState, out float tunedFloat);
            if (savedatascript.s.items.ContainsKey(_id)) {
                if (savedatascript.s.items[_id].usables != null && savedatascript.s.items[_id].usables.Length != 0 &&
                    usableid >= 0 && usableid < savedatascript.s.items[_id].usables.Length) {
                    savedatascript.s.items[_id].usables[usableid].UpdFromMulti(
                        slideValue, xRot, yRot, turnState, tunedFloat);
                }
            } else {
                SendAskItemData(_id);
            }
        }
    }

    /// <summary>
    /// fluid tank
    /// </summary>

    public void SendTank(uint itemid, int tankid, List<mainscript.fluid> fluids) {
        // Flattens the fluid list into parallel type and amount arrays, so entry i of each
        // describes one fluid.
        int[] ft = new int[fluids.Count];
        float[] fa = new float[fluids.Count];
        for (int i = 0; i < fluids.Count; i++) {
            ft[i] = (int)fluids[i].type;
            fa[i] = fluids[i].amount;
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
                msgType.fluid, false, itemid, tankid, ft, fa
            }
            );
    }

    public void SendTank(int poigenid, Vector3d poiid, int tankid, List<mainscript.fluid> fluids) {
        int[] ft = new int[fluids.Count];
        float[] fa = new float[fluids.Count];
        for (int i = 0; i < fluids.Count; i++) {
            ft[i] = (int)fluids[i].type;
            fa[i] = fluids[i].amount;
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
                msgType.fluid, true, poigenid, poiid, tankid, ft, fa
            }
            );
    }

    /// <summary>
    /// Replaces a tank's fluid list with the received contents, for tanks on points of interest or
    /// on items.
    /// </summary>
    public void RecTank(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out bool poi);
        if (poi) {
            DataByteConverterScript.Receive(_bytes, out poi, out int _poigenid, out Vector3d poiid, out int tankid, out int[] ft, out float[] fa);
            if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && _poigenid >= 0 && _poigenid < menuhandler.s.currentMainMap.poiGens.Count) {
                Vector3d chunkPos = mainscript.GetChunkPos(poiid, menuhandler.s.currentMainMap.poiGens[_poigenid].chunkSize);
                if (menuhandler.s.currentMainMap.poiGens[_poigenid].chunks.ContainsKey(chunkPos) &&
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois.ContainsKey(poiid) &&
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[poiid].pobj != null &&
                    menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[poiid].pobj.tanks != null
                        && tankid >= 0 && tankid < menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[poiid].pobj.tanks.Count) {
                    tankscript tank = menuhandler.s.currentMainMap.poiGens[_poigenid].chunks[chunkPos].pois[poiid].pobj.tanks[tankid];
                    // The list is cleared and rebuilt, so fluids missing from the message are
                    // removed.
                    tank.F.fluids.Clear();
                    for (int i = 0; i < ft.Length; i++) {
                        tank.F.fluids.Add(new mainscript.fluid((mainscript.fluidenum)ft[i], fa[i]));
                    }
                    // Upd(true) then ResetSync, in that order, after the list is rebuilt.
                    tank.Upd(true);
                    tank.F.ResetSync();
                }
            }
        } else {
            DataByteConverterScript.Receive(_bytes, out poi, out uint itemid, out int tankid, out int[] ft, out float[] fa);
            if (savedatascript.s.items.ContainsKey(itemid)) {
                if (savedatascript.s.items[itemid].tanks != null && tankid >= 0 && tankid < savedatascript.s.items[itemid].tanks.Length) {
                    savedatascript.s.items[itemid].tanks[tankid].F.fluids.Clear();
                    for (int i = 0; i < ft.Length; i++) {
                        savedatascript.s.items[itemid].tanks[tankid].F.fluids.Add(new mainscript.fluid((mainscript.fluidenum)ft[i], fa[i]));
                    }
                    savedatascript.s.items[itemid].tanks[tankid].Upd(true);
                    savedatascript.s.items[itemid].tanks[tankid].F.ResetSync();
                }
            } else {
                SendAskItemData(itemid);
            }
        }
    }

    /// <summary>
    /// attachable
    /// </summary>

    public void SendAttachable(uint _id, bool _attached, bool _hasColliderOrTarget, bool _colliderOrTarget, int _colliderOrTargetId, uint _attachedID, Vector3d _pos) {
        // _attachedID of uint.MaxValue means no target item; UpdAttachable tests for that value.
        SteamP2PNetworkingUnderTheHoodScript.Send(
           new object[] {
            msgType.attachable, _id, _attached, _hasColliderOrTarget, _colliderOrTarget, _colliderOrTargetId, _attachedID, _pos
           }
           );
    }

    /// <summary>
    /// Applied in a coroutine so it can retry while the item is not yet spawned.
    /// </summary>
    public void RecAttachable(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out bool _attached, out bool _hasColliderOrTarget, out bool _colliderOrTarget, out int _colliderOrTargetId,
                    out uint _attachedID, out Vector3d _pos);
        StartCoroutine(UpdAttachable(_id, _attached, _hasColliderOrTarget, _colliderOrTarget, _colliderOrTargetId, _attachedID, _pos));
    }

    /// <summary>
    /// Attaches or detaches an item. With a collider or target item it attaches to that; without
    /// either it attaches at the stored position alone; a detach just detaches. Retries until done,
    /// then asks for the item's data if never done.
    /// </summary>
    public IEnumerator UpdAttachable(uint _id, bool _attach, bool _hasColliderOrTarget, bool _colliderOrTarget, int _colliderOrTargetId,
                    uint _attachedID, Vector3d _pos) {
        WaitForSeconds wf = new WaitForSeconds(tryAgainTime);
        bool done = false;
        int tries = 0;
        while (!done && tries < tryAgains) {
            tries++;
            // Case with a collider, target or target item id.
            if (_hasColliderOrTarget || _attachedID != uint.MaxValue) {
                if (savedatascript.s.items.ContainsKey(_id) && savedatascript.s.items[_id].attachable != null) {
                    // An item already attached is detached first, then it gets its new target
                    // fields and Load(_pos) attaches it again.
                    if (_attach) {
                        if (savedatascript.s.items[_id].attachable.attached) {
                            done = true;
                            savedatascript.s.items[_id].attachable.dontSendMulti = true;
                            savedatascript.s.items[_id].attachable.Detach();
                        }
                        savedatascript.s.items[_id].attachable.dontSendMulti = true;
                        savedatascript.s.items[_id].attachable.hasColliderOrTarget = _hasColliderOrTarget;
                        savedatascript.s.items[_id].attachable.colliderOrTarget = _colliderOrTarget;
                        savedatascript.s.items[_id].attachable.colliderOrTargetId = _colliderOrTargetId;
                        // The target item is set only if it exists locally; otherwise the previous
                        // target field stays.
                        if (savedatascript.s.items.ContainsKey(_attachedID)) {
                            savedatascript.s.items[_id].attachable.targetTosave = savedatascript.s.items[_attachedID];
                        }
                        done = true;
                        savedatascript.s.items[_id].attachable.Load(_pos);


                    } else {
                        if (savedatascript.s.items[_id].attachable.attached) {
                            done = true;
                            savedatascript.s.items[_id].attachable.dontSendMulti = true;
                            savedatascript.s.items[_id].attachable.Detach();
                        } else {
                            done = true;
                        }
                    }
                }
            } else if (_attach) {
                // Attach with no target: marks the item as attached in the save and clears the
                // target before Load.
                if (savedatascript.s.items.ContainsKey(_id) && savedatascript.s.items[_id].attachable != null) {
                    done = true;
                    savedatascript.s.items[_id].attachable.dontSendMulti = true;
                    savedatascript.s.items[_id].attachable.wasAttachedInSave = true;
                    savedatascript.s.items[_id].attachable.targetTosave = null;
                    savedatascript.s.items[_id].attachable.Load(_pos);
                }

            } else {
                if (savedatascript.s.items.ContainsKey(_id) && savedatascript.s.items[_id].attachable != null) {
                    if (savedatascript.s.items[_id].attachable.attached) {
                        savedatascript.s.items[_id].attachable.dontSendMulti = true;
                        savedatascript.s.items[_id].attachable.Detach();
                        done = true;
                    } else {
                        done = true;
                    }
                }

            }
            yield return wf;
        }
        // If the item never appeared, its full data is requested once.
        if (!done) {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// request full poi synctype all from prefab, mainly it is changes from userstuff on static pois
    /// </summary>

    public void SendAskPoiData(int poigenid, Vector3d poiid) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.askPoiData, poigenid, poiid
            }
            );
    }
    
    /// <summary>
    /// Answers a point-of-interest data request from the given peer by syncing that point's object,
    /// if it exists.
    /// </summary>
    public void RecAskPoiData(CSteamID _sender, byte[] _bytes) {
        SetSendUnusualToOneReliable(_sender);
        DataByteConverterScript.Receive(_bytes, out int poigenid, out Vector3d poiid);
        // Out-of-range generator indexes or missing chunks and points are ignored, though the send
        // mode is still reset.
        if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && poigenid >= 0 && poigenid < menuhandler.s.currentMainMap.poiGens.Count) {
            Vector3d chunkPos = mainscript.GetChunkPos(poiid, menuhandler.s.currentMainMap.poiGens[poigenid].chunkSize);
            if (menuhandler.s.currentMainMap.poiGens[poigenid].chunks.ContainsKey(chunkPos) &&
                menuhandler.s.currentMainMap.poiGens[poigenid].chunks[chunkPos].pois.ContainsKey(poiid) &&
                menuhandler.s.currentMainMap.poiGens[poigenid].chunks[chunkPos].pois[poiid].pobj != null) {
                menuhandler.s.currentMainMap.poiGens[poigenid].chunks[chunkPos].pois[poiid].pobj.SyncAll();
            }
        }
        ResetSendUnusual();
    }

    /// <summary>
    /// Ragdoll
    /// </summary>

    public void SendRagdoll(uint _id, Transform _parent, ragdollchildpos _rg) {
        // Four arrays with one entry per ragdoll bone: position local to _parent, rotation as an
        // Euler difference, velocity and angular velocity.
        Vector3[] p = new Vector3[_rg.childs.Length];
        Vector3[] r = new Vector3[_rg.childs.Length];
        Vector3[] v = new Vector3[_rg.childs.Length];
        Vector3[] a = new Vector3[_rg.childs.Length];
        Rigidbody ch;
        for (int i = 0; i < _rg.childs.Length; i++) {
            p[i] = _parent.InverseTransformPoint(_rg.childs[i].position);
            r[i] = _rg.childs[i].eulerAngles - _parent.eulerAngles;
            ch = _rg.childs[i].GetComponent<Rigidbody>();
            // A bone without a Rigidbody sends zero vectors so all arrays keep the same length.
            if (ch == null) {
                v[i] = Vector3.zero;
                a[i] = Vector3.zero;
            } else {
                v[i] = ch.velocity;
                a[i] = ch.angularVelocity;
            }
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.ragdoll, _id, p, r, v, a
            }
            );
    }

    /// <summary>
    /// Poses each ragdoll bone relative to the item's useThisForPos transform and sets its
    /// velocities.
    /// </summary>
    public void RecRagdoll(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out Vector3[] p, out Vector3[] r, out Vector3[] v, out Vector3[] a);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].ragdollPos != null) {
                for (int i = 0; i < p.Length; i++) {
                    // Extra received bones beyond the local bone count are skipped.
                    if (i >= savedatascript.s.items[_id].ragdollPos.childs.Length) break;
                    // Rotation is rebuilt by adding the sent Euler difference to the reference's
                    // Euler angles.
                    savedatascript.s.items[_id].ragdollPos.childs[i].SetPositionAndRotation(
                        savedatascript.s.items[_id].useThisForPos.TransformPoint(p[i]),
                        Quaternion.Euler(savedatascript.s.items[_id].useThisForPos.eulerAngles + r[i])
                        );
                    Rigidbody ch = savedatascript.s.items[_id].ragdollPos.childs[i].GetComponent<Rigidbody>();
                    if (ch != null) {
                        ch.velocity = v[i];
                        ch.angularVelocity = a[i];
                    }
                }
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// ai sound
    /// </summary>

    public void SendAISound(uint _id, int _soundType, int _index, float _pitch) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.aiSound, _id, _soundType, _index, _pitch
            }
            );
    }

    public void RecAISound(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out uint _id, out int _soundType, out int _index, out float _pitch);
        if (savedatascript.s.items.ContainsKey(_id)) {
            if (savedatascript.s.items[_id].npc != null) {
                savedatascript.s.items[_id].npc.SoundSound(_soundType, _index, _pitch, false);
            }
        } else {
            SendAskItemData(_id);
        }
    }

    /// <summary>
    /// No-target layout: both leading flags false.
    /// </summary>
    public void SendAIState(uint _id, bool _sleeping, bool _isSeeing, bool _isChasing) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.aiState, false, false, _id, _sleeping, _isSeeing, _isChasing
            }
            );
    }

    /// <summary>
    /// Position-target layout: flags true, false, then the global target position last.
    /// </summary>
    public void SendAIState(uint _id, bool _sleeping, bool _isSeeing, bool _isChasing, Vector3d _targetPos) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.aiState, true, false, _id, _sleeping, _isSeeing, _isChasing, _targetPos
            }
            );
    }

    /// <summary>
    /// Player-target layout: both flags true, then the target's Steam id as a ulong.
    /// </summary>
    public void SendAIState(uint _id, bool _sleeping, bool _isSeeing, bool _isChasing, ulong _steamID) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.aiState, true, true, _id, _sleeping, _isSeeing, _isChasing, _steamID
            }
            );
    }

    /// <summary>
    /// Reads the two leading flags, then one of three layouts, and passes the state to the NPC's
    /// matching UpdState overload.
    /// </summary>
    public void RecAIState(byte[] _bytes) {
        // The first flag picks between no target and a target; the second picks a Steam id over a
        // position.
        DataByteConverterScript.Receive(_bytes, out bool hastargetPos, out bool hasSteamID);
        if (hastargetPos) {
            if (hasSteamID) {
                DataByteConverterScript.Receive(_bytes, out hastargetPos, out hasSteamID, out uint _id,
                    out bool _sleeping, out bool _isSeeing, out bool _isChasing, out ulong _steamID);
                if (savedatascript.s.items.ContainsKey(_id)) {
                    if (savedatascript.s.items[_id].npc != null) {
                        savedatascript.s.items[_id].npc.UpdState(_sleeping, _isSeeing, _isChasing, (CSteamID)_steamID);
                    }
                } else {
                    SendAskItemData(_id);
                }
            } else {
                DataByteConverterScript.Receive(_bytes, out hastargetPos, out hasSteamID, out uint _id,
                    out bool _sleeping, out bool _isSeeing, out bool _isChasing, out Vector3d _targetPos);
                if (savedatascript.s.items.ContainsKey(_id)) {
                    if (savedatascript.s.items[_id].npc != null) {
                        savedatascript.s.items[_id].npc.UpdState(_sleeping, _isSeeing, _isChasing, _targetPos);
                    }
                } else {
                    SendAskItemData(_id);
                }
            }
        } else {
            DataByteConverterScript.Receive(_bytes, out hastargetPos, out hasSteamID, out uint _id,
                out bool _sleeping, out bool _isSeeing, out bool _isChasing);
            if (savedatascript.s.items.ContainsKey(_id)) {
                if (savedatascript.s.items[_id].npc != null) {
                    savedatascript.s.items[_id].npc.UpdState(_sleeping, _isSeeing, _isChasing);
                }
            } else {
                SendAskItemData(_id);
            }
        }
        
    }

    public void SendAskItemPos(uint _idInSave) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.askItemPos, _idInSave
            }
            );
    }


    /// <summary>
    /// Answers a position request for an item the local client is in charge of, sending only to the
    /// asker; the host broadcasts removal of unknown ids.
    /// </summary>
    public void RecAskItemPos(byte[] _bytes, CSteamID _sender) {
        DataByteConverterScript.Receive(_bytes, out uint _id);
        if (savedatascript.s.items.ContainsKey(_id)) {
            // Only the client in charge responds, so one peer answers.
            if (savedatascript.s.items[_id].ThisOneInCharge()) {
                SetSendUnusualToOne(_sender);
                savedatascript.s.items[_id].ForcePosUpd(true, false, false);
                ResetSendUnusual();
            }
        } else if (IsHost()) {
            SendRemoveItem(_id);
        }
    }

    /// <summary>
    /// sound step
    /// </summary>
    public void SendStepSound(Vector3d _pos, mainscript.walkSoundType _type, int _index, float _volume) {
        SteamP2PNetworkingUnderTheHoodScript.Send(
            new object[] {
            msgType.stepSound, _pos, (int)_type, _index, _volume
            }
            );
    }

    /// <summary>
    /// Plays a footstep clip from a global position converted into Unity space; the walk type
    /// arrives as an int.
    /// </summary>
    public void RecStepSound(byte[] _bytes) {
        DataByteConverterScript.Receive(_bytes, out Vector3d _pos, out int _type, out int _index, out float _volume);
        mainscript.PlayClipAtPoint(mainscript.GetWalkClip((mainscript.walkSoundType)_type, _index), mainscript.UnityPosFromGlobal(_pos), _volume, true, mainscript.AudioPriorities[3]);
    }

    /// <summary>
    /// Sent as a byte, so members keep their default values 0, 1 and 2; reordering them changes how
    /// older messages decode.
    /// </summary>
    public enum partslotMessageType {
        uncraft,
        craftToItem,
        craftToPoi,
    }
}
