/*
 * Holds serializable snapshot records for the player and for item components. Most records pair a
 * Save that copies values from a live script with a Load that writes them back, and many add a
 * Copy that duplicates one record into another. save_player restores the player in two calls, Load
 * and then LoadSit, and only the second reseats the player. Items refer to each other by their
 * idInSave. Before restoring a reference, the part-slot and attachable loaders place the missing
 * item with itemPlaceRemoveScript or load it with savedatascript, so the target can exist first.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Stores the player's position, view angles, senses, held item, bladder contents, survival stats
/// and seat. The seat is stored either as a saved item id or as a poi generator index plus poi id;
/// sitPoi chooses which form applies.
/// </summary>
[System.Serializable]
public class save_player
{
    public vector3 pos;
    public float FxRot;
    public float FyRot;
    public float rotY;
    public float duck;
    public float sleep;

    public float hearing;
    public float earRinging;
    public float earRingingTarget;
    public float earRingDir;

    public int selectedInventory;
    public bool heldItem;
    public bool heldItemRightHand;
    public uint heldItemID;

    public float[] bladderFluidAmounts;
    public int[] bladderFluidTypes;
    
    public float hp;
    public float food;
    public float water;
    public float shit;
    public float toDrink;
    public float toEat;
    public float toHp;
    public float toShit;

    public bool sit;

    public uint sitMainObj;
    //vagy
    public bool sitPoi;
    public int sitPoiGenID;
    /// <summary>
    /// Acts as the key into the chunk's pois dictionary. It is also passed to GetChunkPos to find
    /// which chunk of the generator holds the poi.
    /// </summary>
    public Vector3d sitPoiID;

    /// <summary>
    /// Index into the owner's seat collection. LoadSit range-checks it before using it.
    /// </summary>
    public int sitSeatIndex;

    public save_player() { }

    public save_player(fpscontroller _player)
    {
        Save(_player);
    }

    public void Save(fpscontroller _player)
    {
        pos = new vector3(_player.transform.position);
        FxRot = _player.FxRot;
        FyRot = _player.FyRot;
        rotY = _player.BodyRot.localEulerAngles.y;
        duck = _player.duckValue;
        // The value is the time elapsed since sleepEndTime rather than an absolute moment. Load
        // rebuilds sleepEndTime as Time.time - sleep. For example, saving at 500 with sleepEndTime
        // 420 stores 80; loading at time 10 then sets sleepEndTime to -70.
        sleep = Time.time - mainscript.s.sleepEndTime;

        selectedInventory = _player.selectedInv;

        // The right-hand item is checked before the picked-up object. heldItem is written only
        // when the checked object has a tosaveitemscript, or when nothing is held at all.
        if (_player.inHandP != null)
        {
            if (_player.inHandP.GetComponent<tosaveitemscript>() != null)
            {
                heldItem = true;
                heldItemID = _player.inHandP.GetComponent<tosaveitemscript>().idInSave;
                heldItemRightHand = true;
            }
        }
        else if (_player.pickedUp != null)
        {
            if (_player.pickedUp.GetComponent<tosaveitemscript>() != null)
            {
                heldItem = true;
                heldItemID = _player.pickedUp.GetComponent<tosaveitemscript>().idInSave;
                heldItemRightHand = false;
            }
        }
        else
        {
            heldItem = false;
        }

        // The two arrays are parallel: index i holds the amount and the enum value of the same
        // bladder fluid, in list order.
        bladderFluidAmounts=new float[_player.bladder.F.fluids.Count];
        bladderFluidTypes = new int[bladderFluidAmounts.Length];

        hp = _player.survival.hp;
        food = _player.survival.food;
        water = _player.survival.water;
        shit = _player.survival.shit;
        toDrink = _player.survival.toDrink;
        toEat = _player.survival.toEat;
        toHp = _player.survival.toHp;
        toShit = _player.survival.toShit;

        hearing = _player.hearing;
        earRinging = _player.earRinging;
        earRingingTarget = _player.earRingingTarget;
        earRingDir = _player.earRingDir;

        for (int i=0;i< bladderFluidAmounts.Length; i++)
        {
            bladderFluidAmounts[i] = _player.bladder.F.fluids[i].amount;
            bladderFluidTypes[i] = (int)_player.bladder.F.fluids[i].type;
        }

        // The sit flag needs both the sitting state and a seat reference. Checking it first guards
        // the seat dereferences below.
        sit = _player.Bsitting && _player.seat != null;

        // The seat's location is recorded only when setid is set. setidpoi then picks the poi form
        // over the saved-item form.
        if (sit&& _player.seat.setid)
        {
            if (_player.seat.setidpoi)
            {
                sitPoiGenID = _player.seat.poigenid;
                sitPoiID = _player.seat.poiid;
                sitPoi = true;
            }
            else
            {
                sitMainObj = _player.seat.tosaveid;
                sitPoi = false;
            }
            sitSeatIndex = _player.seat.seatID;
        }
    }

    /// <summary>
    /// Restores everything except the seat. Teleport places the player, and the bladder list is
    /// cleared and rebuilt from the parallel arrays before Upd(false) runs. The survival stats are
    /// assigned one by one. Seat restoring is left to LoadSit.
    /// </summary>
    public void Load(fpscontroller _player)
    {
        _player.Teleport(pos.Load());
        _player.duckValue = (duck);
        mainscript.s.sleepEndTime = Time.time - sleep;
        _player.BodyRot.localRotation = Quaternion.Euler(0, rotY, 0);
        _player.FxRot = FxRot;
        _player.FyRot = FyRot;

        _player.InvSwitchTo(selectedInventory);

        _player.bladder.F.fluids.Clear();
        for (int i = 0; i < bladderFluidAmounts.Length; i++)
        {
            _player.bladder.F.fluids.Add(new mainscript.fluid((mainscript.fluidenum)(bladderFluidTypes[i]), bladderFluidAmounts[i]));
        }
        // Upd(false) runs only after every fluid has been added back.
        _player.bladder.Upd(false);

        _player.survival.hp = hp;
        // A stored hp of zero or below is replaced with maxHp, so the player never loads with no
        // health.
        if (_player.survival.hp <= 0)
        {
            _player.survival.hp = _player.survival.maxHp;
        }
        _player.survival.food= food;
        _player.survival.water = water;
        _player.survival.shit = shit;
        // UpdBlood runs once hp, food, water and shit hold their restored values. The to* targets
        // are set after it.
        _player.survival.UpdBlood();
        _player.survival.toDrink = toDrink;
        _player.survival.toEat = toEat;
        _player.survival.toHp = toHp;
        _player.survival.toShit = toShit;

        _player.hearing = (hearing);
        _player.earRinging = (earRinging);
        _player.earRingingTarget = (earRingingTarget);
        _player.earRingDir= (earRingDir);
    }

    /// <summary>
    /// Reseats the player only when every link of the stored path resolves. On the poi path these
    /// are: the current map, an in-range generator index, the chunk computed from sitPoiID and that
    /// generator's chunkSize, the poi, its object, and an in-range, non-null seat. On the item
    /// path, the saved item must already be in savedatascript.s.items and have an in-range,
    /// non-null seat. Any missing link leaves the player standing without an error.
    /// </summary>
    public void LoadSit(fpscontroller _player)
    {
        if (sit)
        {
            if (sitPoi)
            {
                if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && sitPoiGenID >= 0 && sitPoiGenID < menuhandler.s.currentMainMap.poiGens.Count)
                {
                    // The chunk key is derived from the poi id and the generator's own chunkSize.
                    // The same poi id can therefore map to different chunks in different
                    // generators.
                    Vector3d chunkPos = mainscript.GetChunkPos(sitPoiID, menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunkSize);

                    if (menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks.ContainsKey(chunkPos) && menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkPos].pois.ContainsKey(sitPoiID)
                        && menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkPos].pois[sitPoiID].pobj != null && menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkPos].pois[sitPoiID].pobj.seats != null
                        && sitSeatIndex>=0&&sitSeatIndex< menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkPos].pois[sitPoiID].pobj.seats.Count
                        && menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkPos].pois[sitPoiID].pobj.seats[sitSeatIndex] != null)
                    {
                        _player.GetIn(menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkPos].pois[sitPoiID].pobj.seats[sitSeatIndex]);
                    }
                }
            }
            else
            {
                if (savedatascript.s.items.ContainsKey(sitMainObj) && savedatascript.s.items[sitMainObj].seats != null && sitSeatIndex >= 0
                    && sitSeatIndex < savedatascript.s.items[sitMainObj].seats.Length && savedatascript.s.items[sitMainObj].seats[sitSeatIndex] != null)
                {
                    _player.GetIn(savedatascript.s.items[sitMainObj].seats[sitSeatIndex]);
                }
            }
        }
    }
}



/// <summary>
/// Record for one spawned item: its prefab index, a double-precision position with rotation, and
/// optional per-component records. The constructor fills only prefabID and transform; every
/// component record starts null.
/// </summary>
[System.Serializable]
public class save_prefab
{
    public int prefabID;
    public posRotd transform;
    
    public int inIninventory;
    public bool buried;
    public save_partcondition[] partconditions;
    public save_ammo ammo;
    public save_weapon weapon;
    public save_tankscript[] tanks;
    public save_partslotscript[] partslotscripts;
    public save_usablescript[] usable;
    public save_radioscript radio;
    public save_meterscript meter;
    public save_carscript car;
    public save_engine engine;
    public save_attachable attachable;
    public save_nyulscript nyul;
    public save_ragdollpos ragdollpos;
    public save_busdoors busdoorscript;
    public save_color[] colors;
    public save_slideOnCollider slideOnCollider;
    public save_rendszam rendszam;
    public save_randomType[] randoms;
    public save_door_rot[] door_rots;
    public save_ginlamp ginlamp;
    public save_wear wear;
    public save_food food;
    public save_outfit outfit;
    public save_randomScale[] randomScales;
    public save_newai newai;
    public save_painting painting;
    public save_physicslock[] physLocks;

    public save_prefab(int _prefabID, Vector3d _pos, Vector3 _rot)
    {
        prefabID = _prefabID;
        transform = new posRotd(_pos,_rot);
    }
}

/// <summary>
/// Plain serializable copy of a Unity Vector3. The constructors and Save copy the three floats in,
/// and Load builds a new Vector3 from them.
/// </summary>
[System.Serializable]
public struct vector3
{
    public float x;
    public float y;
    public float z;

    public vector3(vector3 _vector)
    {
        x = _vector.x;
        y = _vector.y;
        z = _vector.z;
    }

    public vector3(Vector3 _vector)
    {
        x = _vector.x;
        y = _vector.y;
        z = _vector.z;
    }

    /// <summary>
    /// This is a struct, so Save changes only the instance it is called on, not any copy of it.
    /// </summary>
    public void Save(Vector3 _vector)
    {
        x = _vector.x;
        y = _vector.y;
        z = _vector.z;
    }

    public Vector3 Load()
    {
        return new Vector3(x, y, z);
    }
}

/// <summary>
/// Pairs a position in doubles with a float rotation. The Vector3 overload widens each float
/// component of the position to double.
/// </summary>
[System.Serializable]
public struct posRotd
{
    public Vector3d pos;
    public vector3 rot;

    public posRotd(posRotd _from)
    {
        pos = _from.pos;
        rot = _from.rot;
    }

    public posRotd(Vector3d _pos, Vector3 _rot)
    {
        pos = _pos;
        rot = new vector3(_rot);
    }

    public posRotd(Vector3 _pos, Vector3 _rot)
    {
        pos = new Vector3d(_pos.x, _pos.y, _pos.z);
        rot = new vector3(_rot);
    }

    public posRotd(Vector3d _pos, vector3 _rot)
    {
        pos = _pos;
        rot = _rot;
    }
}

[System.Serializable]
public class save_partcondition
{
    public int state;
    public int state2;
    public int state3;
    public save_color color;
    public int slectedRandomTipus;
    public save_partcondition() { }
    public save_partcondition(partconditionscript _script)
    {
        Save(_script);
    }

    /// <summary>
    /// The color is wrapped in a new save_color, so the record keeps its own copy of it.
    /// </summary>
    public void Save(partconditionscript _script)
    {
        state = _script.state;
        state2 = _script.state2;
        state3 = _script.state3;
        slectedRandomTipus = _script.slectedRandomTipus;
        color = new save_color(_script.color);
    }

    /// <summary>
    /// After copying the stored states, the random type and the color, Load also clears randomStart
    /// and isChildnewColor, sets chanceToRandom to -1 and sets loaded. None of these four values
    /// comes from the record.
    /// </summary>
    public void Load(partconditionscript _script)
    {

        _script.state = state;
        _script.state2 = state2;
        _script.state3 = state3;

        _script.slectedRandomTipus = slectedRandomTipus;

        _script.color = color.Load();
        _script.randomStart = false;
        _script.isChildnewColor = false;
        _script.chanceToRandom = -1;
        _script.loaded = true;
    }
}
[System.Serializable]
public class save_ammo
{
    public int type;
    public int count;
    public bool floatOrInt;
    public float fammo;
    public save_ammo() { }
    public save_ammo(ammoscript _ammo)
    {
        Save(_ammo);
    }

    /// <summary>
    /// Both the int and the float count are stored alongside the floatOrInt flag. The ammo type
    /// enum is stored as its int value and cast back on Load.
    /// </summary>
    public void Save(ammoscript _ammo)
    {
        count = _ammo.GetIntAmmo();
        floatOrInt = _ammo.floatOrInt;
        fammo = _ammo.GetFloatAmmo();
        type = (int)_ammo.tipus;
    }

    public void Load(ammoscript _ammo)
    {
        _ammo.SetIntAmmo(count);
        _ammo.floatOrInt = floatOrInt;
        _ammo.SetFloatAmmo(fammo);
        _ammo.tipus = (mainscript.ammoType)(type);
    }
}

[System.Serializable]
public class save_weapon
{
    public save_bbgun bbgun;
    public save_revolver revolver;
    public float FRValue;
    public bool hasMag;
    public save_weapon() { }
    public save_weapon(weaponscript _script)
    {
        Save(_script);
    }

    /// <summary>
    /// The bbgun and revolver records are created only when the weapon has those scripts; otherwise
    /// the fields stay null. Load applies each record only when both the record and the live script
    /// exist.
    /// </summary>
    public void Save(weaponscript _script)
    {
        if (_script.bbgun != null)
        {
            bbgun = new save_bbgun(_script.bbgun);
        }
        if (_script.revolver != null)
        {
            revolver = new save_revolver(_script.revolver);
        }
        FRValue = _script.FRValue;
        hasMag= _script.hasMag;
    }

    public void Load(weaponscript _script)
    {
        if (bbgun != null && _script.bbgun != null)
        {
            bbgun.Load(_script.bbgun);
        }
        if (revolver != null && _script.revolver != null)
        {
            revolver.Load(_script.revolver);
        }
        _script.FRValue = FRValue;
        _script.hasMag = hasMag;
        // After FRValue and hasMag are restored, Csoletores receives the restored FRValue for both
        // arguments. Refresh(false) then runs.
        _script.Csoletores(_script.FRValue, _script.FRValue);

        _script.Refresh(false);
    }
}

[System.Serializable]
public class save_bbgun
{
    public int power;
    public save_bbgun() { }
    public save_bbgun(bbgunscript _script)
    {
        Save(_script);
    }

    public void Save(bbgunscript _script)
    {
        power = _script.power;
    }

    public void Load(bbgunscript _script)
    {
        _script.power = power;
    }
}

[System.Serializable]
public class save_revolver
{
    public bool[] bullets;
    public int CylinderRotation;
    public save_revolver() { }
    public save_revolver(revolverScript _script)
    {
        Save(_script);
    }

    /// <summary>
    /// Copies the chamber flags one by one into a new array, so the record never shares the
    /// script's array.
    /// </summary>
    public void Save(revolverScript _script)
    {
        bullets = new bool[_script.bullets.Length];
        for (int i=0; i< _script.bullets.Length; i++)
        {
            bullets[i] = _script.bullets[i];
        }
        CylinderRotation = _script.CylinderRotated;
    }

    /// <summary>
    /// Replaces the script's bullets with a fresh array sized from the record. RotateTo then sets
    /// the cylinder, and LoadedFromSave runs last.
    /// </summary>
    public void Load(revolverScript _script)
    {
        _script.bullets = new bool[bullets.Length];
        for (int i = 0; i < bullets.Length; i++)
        {
            _script.bullets[i] = bullets[i];
        }
        _script.RotateTo(CylinderRotation);
        _script.LoadedFromSave();
    }
}

[System.Serializable]
public class save_tankscript
{
    public float[] amount;
    public int[] type;
    public save_tankscript() { }
    public save_tankscript(tankscript _script)
    {
        Save(_script);
    }
    public save_tankscript(save_tankscript _from)
    {
        Copy(_from);
    }

    /// <summary>
    /// Fluids are stored as parallel arrays of the fluid enum's int value and the amount, kept in
    /// list order. An empty tank gives two empty arrays.
    /// </summary>
    public void Save(tankscript _script)
    {
        int a = _script.F.fluids.Count;
        amount = new float[a];
        type = new int[a];
        for (int i = 0; i < a; i++)
        {
            type[i] = (int)_script.F.fluids[i].type;
            amount[i] = _script.F.fluids[i].amount;
        }
    }

    /// <summary>
    /// Expects type to be at least as long as amount, which is what Save produces. The length is
    /// taken from amount.
    /// </summary>
    public void Copy(save_tankscript _from)
    {
        int a = _from.amount.Length;
        amount = new float[a];
        type = new int[a];
        for (int i = 0; i < a; i++)
        {
            type[i] = _from.type[i];
            amount[i] = _from.amount[i];
        }
    }

    /// <summary>
    /// FStart runs before F.fluids is cleared and refilled. Upd(false) runs once all fluids are
    /// back.
    /// </summary>
    public void Load(tankscript _script)
    {
        _script.FStart();
        _script.F.fluids.Clear();
        for (int i = 0; i < amount.Length; i++)
        {
            _script.F.fluids.Add(new mainscript.fluid((mainscript.fluidenum)(type[i]), amount[i]));
        }
        _script.Upd(false);
    }
}

[System.Serializable]
public class save_partslotscript
{
    public bool hasPart;
    public uint partID;
    public save_partslotscript() { }
    public save_partslotscript(save_partslotscript _from)
    {
        Copy(_from);
    }
    public save_partslotscript(partslotscript _script)
    {
        Save(_script);
    }

    /// <summary>
    /// Stores the installed part by the idInSave of its tosaveitem. partID is meaningful only when
    /// hasPart is true.
    /// </summary>
    public void Save(partslotscript _script)
    {
        hasPart = _script.part!=null;
        if (hasPart)
        {
            partID = _script.part.tosaveitem.idInSave;
        }
    }

    /// <summary>
    /// If the part exists in the save data but not yet in the scene, PlaceOne spawns it first.
    /// Craft then installs it into this slot. When the part id is found nowhere, nothing happens.
    /// </summary>
    public void Load(partslotscript _script)
    {
        if (hasPart)
        {
            if(!savedatascript.s.items.ContainsKey(partID)&& savedatascript.s.data.items.ContainsKey(partID))
            {
                itemPlaceRemoveScript.s.PlaceOne(partID);
            }

            if (savedatascript.s.items.ContainsKey(partID))
            {
                // An item found without a part component is logged with the slot as context, and
                // the slot stays empty.
                if (savedatascript.s.items[partID].part == null)
                {
                    Debug.Log("toSaveStuff["+ partID.ToString() + "].part=null, name: " + savedatascript.s.items[partID].gameObject.name, _script.gameObject);
                    return;
                }
                _script.Craft(savedatascript.s.items[partID].part, true);
            }
        }
    }

    public void Copy(save_partslotscript _from)
    {
        hasPart = _from.hasPart;
        partID = _from.partID;
    }
}

[System.Serializable]
public class save_usablescript
{
    public float xRot;
    public float yRot;
    public float slideValue;

    public int currentTurnState;

    public float tunedFloat;

    /// <summary>
    /// Each constructor and each Save overload ends in the five-argument Save. That Save returns
    /// this, so a call can be chained.
    /// </summary>
    public save_usablescript(usablescript _u)
    {
        Save(_u);
    }
    public save_usablescript(save_usablescript _u)
    {
        Save(_u);
    }

    public save_usablescript Save(usablescript _u)
    {
        return Save(_u.xRot, _u.yRot, _u.slideValue, _u.currentTurnState,_u.tunedFloat);
    }
    public save_usablescript Save(save_usablescript _u)
    {
        return Save(_u.xRot, _u.yRot, _u.slideValue, _u.currentTurnState,_u.tunedFloat);
    }

    public save_usablescript Save(float _xrot, float _yrot, float _slideValue,int _currentTurnState, float _tunedFloat)
    {
        xRot = _xrot;
        yRot = _yrot;
        slideValue = _slideValue;
        currentTurnState = _currentTurnState;
        currentTurnState = _currentTurnState;
        tunedFloat = _tunedFloat;
        return this;
    }

    public void Load(usablescript _u)
    {
        // tunedFloat is written to both tempTunedFloat and tunedFloat before Refresh applies the
        // slide position, the rotations and the turn state.
        _u.tempTunedFloat = tunedFloat;
        _u.tunedFloat = tunedFloat;
        _u.Refresh(slideValue,xRot,yRot,currentTurnState);
    }
}

[System.Serializable]
public class save_radioscript
{
    public bool ON;
    public float volume;
    public bool amfm;

    public save_radioscript() { }
    public save_radioscript(save_radioscript _from)
    {
        Copy(_from);
    }
    public save_radioscript(radioscript _script)
    {
        Save(_script);
    }

    /// <summary>
    /// volume is read from the script's v field and written back to it on Load.
    /// </summary>
    public void Save(radioscript _script)
    {

        ON = _script.ON;
        volume = _script.v;
        amfm = _script.amfm;
    }

    public void Load(radioscript _script)
    {
        _script.ON = ON;
        _script.v = volume;
        _script.amfm = amfm;
    }

    public void Copy(save_radioscript _from)
    {
        ON = _from.ON;
        volume = _from.volume;
        amfm = _from.amfm;
    }
}

/// <summary>
/// Stores two lists of meter entries as arrays of tipus/value pairs.
/// </summary>
[System.Serializable]
public class save_meterscript
{
    public save_meter[] mutatok;
    public save_meter[] szamlapok;

    [System.Serializable]
    public class save_meter
    {
        /// <summary>
        /// Acts as the matching key on Load; it is never written back to the live entry.
        /// </summary>
        public string tipus;
        public float value;
        public save_meter() { }
        public save_meter(save_meter _from)
        {
            Copy(_from);
        }
        public save_meter(meterscript.meterstuff _from)
        {
            Save(_from);
        }
        public save_meter(meterscript.szamlap _from)
        {
            Save(_from);
        }

        public void Save(meterscript.meterstuff _from)
        {
            value = _from.value;
            tipus = _from.tipus;
        }

        public void Save(meterscript.szamlap _from)
        {
            value = _from.value;
            tipus = _from.tipus;
        }

        public void Load(meterscript.meterstuff _to)
        {
            _to.value = value;
        }

        public void Load(meterscript.szamlap _to)
        {
            _to.value = value;
        }

        public void Copy(save_meter _from)
        {
            tipus = _from.tipus;
            value = _from.value;
        }
    }
    public save_meterscript() { }


    public save_meterscript(save_meterscript _from)
    {
        Copy(_from);
    }

    public save_meterscript(meterscript _script)
    {
        Save(_script);
    }

    public void Save(meterscript _script)
    {
        // A null or empty live list leaves the matching array null.
        if (_script.mutatok != null && _script.mutatok.Count > 0)
        {
            mutatok = new save_meter[_script.mutatok.Count];
            for (int i = 0; i < _script.mutatok.Count; i++)
            {
                mutatok[i] = new save_meter(_script.mutatok[i]);
            }
        }
        if (_script.szamlapok != null && _script.szamlapok.Count > 0)
        {
            szamlapok = new save_meter[_script.szamlapok.Count];
            for (int i = 0; i < _script.szamlapok.Count; i++)
            {
                szamlapok[i] = new save_meter(_script.szamlapok[i]);
            }
        }
    }

    /// <summary>
    /// Matches entries by tipus rather than by position, so a reordered list still gets the right
    /// values. Each live entry takes the value of every record with the same tipus, and the last
    /// match wins. A live entry with no matching record keeps its current value.
    /// </summary>
    public void Load(meterscript _script)
    {
        if (_script.mutatok != null && _script.mutatok.Count > 0)
        {
            for (int i = 0; i < _script.mutatok.Count; i++)
            {
                for (int j = 0; j < mutatok.Length; j++)
                {
                    if (mutatok[j].tipus == _script.mutatok[i].tipus)
                    {
                        mutatok[j].Load(_script.mutatok[i]);
                    }
                }
            }
        }

        if (_script.szamlapok != null && _script.szamlapok.Count > 0)
        {
            for (int i = 0; i < _script.szamlapok.Count; i++)
            {
                for (int j = 0; j < szamlapok.Length; j++)
                {
                    if (szamlapok[j].tipus == _script.szamlapok[i].tipus)
                    {
                        szamlapok[j].Load(_script.szamlapok[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each entry is duplicated through the save_meter copy constructor, so the two records share
    /// no entry objects.
    /// </summary>
    public void Copy(save_meterscript _from)
    {
        if (_from.mutatok != null && _from.mutatok.Length > 0)
        {
            mutatok = new save_meter[_from.mutatok.Length];

            for (int i = 0; i < mutatok.Length; i++)
            {
                mutatok[i] = new save_meter(_from.mutatok[i]);
            }
        }

        if (_from.szamlapok != null && _from.szamlapok.Length > 0)
        {
            szamlapok = new save_meter[_from.szamlapok.Length];

            for (int i = 0; i < szamlapok.Length; i++)
            {
                szamlapok[i] = new save_meter(_from.szamlapok[i]);
            }
        }
    }
}

[System.Serializable]
public class save_carscript
{
    public float steer;
    public float distance;
    public bool ignition;
    public int lampak;
    public float handbrake;
    public bool BhandBrake;
    public int gear;
    public bool blood;

    public save_carscript() { }
    public save_carscript(save_carscript _from)
    {
        Copy(_from);
    }
    public save_carscript(carscript _script)
    {
        Save(_script);
    }

    /// <summary>
    /// blood is recorded only when the car has a blood component; otherwise it stays false.
    /// </summary>
    public void Save(carscript _script)
    {
        steer = _script.steer;
        handbrake = _script.handbrake;
        BhandBrake = _script.BhandBrake;
        distance = _script.distance;
        ignition = _script.ignition;
        gear = _script.gear;
        if(_script.blood != null)
        {
            blood = _script.blood.ON;
        }
    }

    public void Load(carscript _script)
    {
        _script.steer = steer;
        _script.BhandBrake = BhandBrake;
        // prevHandBrake is set together with handbrake, so the two hold the same value right after
        // loading.
        _script.prevHandBrake = _script.handbrake = handbrake;
        _script.distance = distance;
        _script.ignition = ignition;
        _script.gear = gear;
        // A true flag makes the car dirty through GotDirty. A false flag leaves the blood state
        // untouched.
        if (blood)
        {
            _script.blood.GotDirty();
        }
    }

    public void Copy(save_carscript _from)
    {
        steer = _from.steer;
        handbrake = _from.handbrake;
        BhandBrake = _from.BhandBrake;

        distance = _from.distance;
        ignition = _from.ignition;
        lampak = _from.lampak;
        gear = _from.gear;
        blood = _from.blood;
    }
}

[System.Serializable]
public class save_engine
{
    public float rpm;
    public float temp;

    public save_engine() { }
    public save_engine(save_engine _from)
    {
        Copy(_from);
    }
    public save_engine(enginescript _script)
    {
        Save(_script);
    }

    /// <summary>
    /// Stores only rpm and temperature; Load writes the same two values back directly.
    /// </summary>
    public void Save(enginescript _script)
    {
        rpm = _script.rpm;
        temp = _script.temp;
    }

    public void Load(enginescript _script)
    {
        _script.rpm = rpm;
        _script.temp = temp;
    }

    public void Copy(save_engine _from)
    {
        rpm = _from.rpm;
        temp = _from.temp;
    }
}

[System.Serializable]
public class save_attachable
{
    public bool attached;
    public uint attachedID;

    public bool hasColliderOrTarget;
    public bool colliderOrTarget;
    public int colliderOrTargetID;
    public Vector3d pos;

    public save_attachable() { }
    public save_attachable(save_attachable _from)
    {
        Copy(_from);
    }
    public save_attachable(attachablescript _script)
    {
        Save(_script);
    }

    /// <summary>
    /// An item counts as attached when it is attached or has reatach set. With a target item,
    /// attachedID is that item's idInSave and pos is the local attach point. Without one,
    /// attachedID is uint.MaxValue, and pos is the item's global position from GlobalFromUnityPos.
    /// </summary>
    public void Save(attachablescript _script)
    {
        attached = _script.attached || _script.reatach;
        if (attached)
        {
            hasColliderOrTarget = _script.hasColliderOrTarget;
            colliderOrTarget = _script.colliderOrTarget;
            if (_script.targetTosave != null)
            {
                attachedID = _script.targetTosave.idInSave;
                pos = new Vector3d(_script.pointLocalPos);
            }
            else
            {
                attachedID = uint.MaxValue;
                pos = mainscript.GlobalFromUnityPos(_script.transform.position);
            }
            colliderOrTargetID = _script.colliderOrTargetId;
        }
    }

    /// <summary>
    /// Restores an attachment onto a saved item. A pickupable item without an attachablescript is
    /// given one first. An attachgrip takes precedence and returns early. Otherwise the attachable
    /// is restored only if attached was saved as true. In both paths, a parent that exists only in
    /// save data is placed with PlaceOne, and a parent present but not loaded is loaded with
    /// LoadStuff before the target is linked.
    /// </summary>
    public void Load(tosaveitemscript _tosave)
    {
        uint p = attachedID;
        if (_tosave.attachable == null)
        {
            if (_tosave.P == null)
            {
                _tosave.P = _tosave.GetComponent<pickupable>();
            }
            if (_tosave.P!=null)
            {

                // The new attachablescript is linked both ways: the pickupable's attach points to
                // it, and its tosave points back to the item. Its collider list is rebuilt from
                // the pickupable's cols.
                _tosave.attachable = _tosave.gameObject.AddComponent<attachablescript>();
                _tosave.P.attach = _tosave.attachable;
                _tosave.attachable.tosave = _tosave;

                _tosave.attachable.useColliderAttachPoint = true;
                _tosave.attachable.lockRotation = true;
                _tosave.attachable.parentAtAttach = true;
                _tosave.attachable.C = new List<Collider>();
                for (int i=0;i< _tosave.P.cols.Length; i++)
                {
                    _tosave.attachable.C.Add(_tosave.P.cols[i].GetComponent<Collider>());
                }
            }
        }
        if (_tosave.attachgrip != null)
        {
            // A missing parent is placed only if its record exists in the save data. A parent that
            // is present but not loaded is loaded in place instead.
            if (!savedatascript.s.items.ContainsKey(p))
            {
                if (savedatascript.s.data.items.ContainsKey(p))
                {
                    itemPlaceRemoveScript.s.PlaceOne(p);
                    Debug.Log("Spawned parent from attachgrip: " + savedatascript.s.items[p].gameObject.name, savedatascript.s.items[p].gameObject);
                }
            }
            else
            {
                Debug.Log("attachgrip parent exists: " + savedatascript.s.items[p].gameObject.name, savedatascript.s.items[p].gameObject);
                if (!savedatascript.s.items[p].loaded)
                {
                    if (savedatascript.s.data.items.ContainsKey(p))
                    {
                        savedatascript.s.LoadStuff(savedatascript.s.data.items[p],p);
                    }
                }
            }
            if (savedatascript.s.items.ContainsKey(p))
            {
                Debug.Log("attachable loaded");
                _tosave.attachgrip.targetTosave = savedatascript.s.items[p];
                _tosave.attachgrip.hasColliderOrTarget = hasColliderOrTarget;
                _tosave.attachgrip.colliderOrTarget = colliderOrTarget;
                _tosave.attachgrip.colliderOrTargetId = colliderOrTargetID;
                // The stored double-precision position is narrowed to a Vector3 for the grip's
                // target.
                _tosave.attachgrip.targetAttachPos = (Vector3)pos;
            }
            else
            {
                Debug.Log("CLOG !toSaveStuff.ContainsKey(" + p.ToString() + "), attachgrip!=null");
            }
            // Returning here means an item with an attachgrip never reaches the attachablescript
            // branch below.
            return;
        }
        if (_tosave.attachable != null && attached)
        {
            p = attachedID;
            if (!savedatascript.s.items.ContainsKey(attachedID))
            {
                if (savedatascript.s.data.items.ContainsKey(p))
                {
                    itemPlaceRemoveScript.s.PlaceOne(p);
                }
            }
            else
            {
                if (!savedatascript.s.items[attachedID].loaded)
                {
                    // fixStackoverflow is set on the parent before LoadStuff and is checked first.
                    // A second visit to the same unloaded parent during that load therefore
                    // returns instead of loading it again.
                    if (savedatascript.s.items[p].fixStackoverflow)
                    {
                        Debug.Log("returen");
                        return;
                    }
                    savedatascript.s.items[p].fixStackoverflow = true;
                    if (savedatascript.s.data.items.ContainsKey(p))
                    {
                        savedatascript.s.LoadStuff(savedatascript.s.data.items[p],p);
                    }
                }
            }
            // If the parent still isn't in items, targetTosave is left as it was. The flags and
            // Load(pos) are still applied.
            if (savedatascript.s.items.ContainsKey(attachedID))
            {
                _tosave.attachable.targetTosave= savedatascript.s.items[p];
            }

            _tosave.attachable.hasColliderOrTarget = hasColliderOrTarget;
            _tosave.attachable.colliderOrTarget = colliderOrTarget;
            _tosave.attachable.colliderOrTargetId = colliderOrTargetID;
            _tosave.attachable.wasAttachedInSave = attached;
            _tosave.attachable.Load(pos);
        }
    }

    public void Copy(save_attachable _from)
    {
        attached = _from.attached;
        attachedID = _from.attachedID;

        hasColliderOrTarget = _from.hasColliderOrTarget;
        colliderOrTarget = _from.colliderOrTarget;
        colliderOrTargetID = _from.colliderOrTargetID;
        pos = _from.pos;
    }
}

[System.Serializable]
public class save_nyulscript
{
    public bool alive;
    public float size;
    public float hp;
    public bool hasEars;
    public bool hasEyes;

    public save_nyulscript() { }
    public save_nyulscript(save_nyulscript _from)
    {
        Copy(_from);
    }
    public save_nyulscript(nyulscript _script)
    {
        Save(_script);
    }

    /// <summary>
    /// hp is read from breakable.shootHealth, and the alive, ears and eyes flags from senses.
    /// </summary>
    public void Save(nyulscript _script)
    {
        size = _script.size;
        hp = _script.breakable.shootHealth;
        alive = _script.senses.alive;

        hasEars = _script.senses.hasEars;
        hasEyes = _script.senses.hasEyes;
    }

    /// <summary>
    /// started is cleared before the size and health are applied. Lost ears or eyes are removed
    /// again, and a dead record starts the death through AI.StartDie only after everything else is
    /// applied.
    /// </summary>
    public void Load(nyulscript _script)
    {
        _script.started = false;
        _script.SetBasedOnSize(size);
        _script.SetHealth(hp);

        if (!hasEars)
        {
            _script.senses.LooseEars();
        }
        if (!hasEyes)
        {
            _script.senses.LooseEyes();
        }

        if (!alive)
        {
            _script.AI.StartDie();
        }
    }

    public void Copy(save_nyulscript _from)
    {
        alive = _from.alive;
        size = _from.size;
        hp = _from.hp;
        hasEars = _from.hasEars;
        hasEyes = _from.hasEyes;
    }
}
