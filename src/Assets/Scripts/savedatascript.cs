/*
 * Keeps the game's save state: a table of live items keyed by save id, the serializable savedata
 * holding stored records, and a grid of chunks listing which ids lie where. Live items register
 * through AddNew and get ids from GetNewKey, and AddToFarStuff turns an item into a save_prefab
 * and files its id in a chunk. SaveToData writes time, world offset, player, every live item,
 * spawned POIs and sandstorms into data, and SetDataFromSave reads them back. LoadStuff then
 * applies one stored record to its spawned object. FStart must run before anything touches items.
 */
using Steamworks;
using System;    
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class savedatascript : MonoBehaviour
{
    public newSaveScreenScript saveScreen;
    /// <summary>
    /// Set in Awake to the last instance that woke; other code reaches the save state through it.
    /// </summary>
    public static savedatascript s;
    public saveproperties properties;
    public savedata data;
    /// <summary>
    /// Live, registered items by save id; created by FStart, so it is null until that runs.
    /// </summary>
    public Dictionary<uint, tosaveitemscript> items;
    private GameObject tempG;
    private sandstormscript tempCurrentStorm;
    /// <summary>
    /// Maps a chunk's snapped global corner to the ids stored in it; filled by AddToChunk,
    /// including from SetDataFromSave.
    /// </summary>
    public Dictionary<Vector2d, List<uint>> itemChunks = new Dictionary<Vector2d, List<uint>>();
    /// <summary>
    /// Side length of a chunk in global units.
    /// </summary>
    public static double itemChunkSize = 25000;
    private void Awake()
    {
        s = this;
    }
    public void FixLoadStuff()
    {
        // A save read without an item table gets an empty one, so later loops over data.items and
        // SaveToDictionary have a target.
        if(data.items == null)
        {
            data.items = new Dictionary<uint, save_prefab>();
        }
    }
    public void FStart()
    {
        items = new Dictionary<uint, tosaveitemscript>();
    }
    public void AddNew(tosaveitemscript _tosave)
    {
        // The key is reserved only by being stored in data.lastID; the item is then filed under it
        // and the key written back into the item.
        uint key = GetNewKey();
        items.Add(key, _tosave);
        _tosave.idInSave = key;
        AddedNew(key);
    }
    /// <summary>
    /// Returns one more than the largest of data.lastID and every key in items and data.items, so a
    /// new id matches no live or stored one. With lastID 0, live keys 3 and 7 and stored key 5:
    /// lastID becomes 1, then 3, then 7, and 8 is returned. With both tables empty the first id is
    /// 2.
    /// </summary>
    public uint GetNewKey()
    {
        if (data.lastID == 0)
        {
            data.lastID = 1;
        }
        foreach (var item in items)
        {
            if (data.lastID <= item.Key)
            {
                data.lastID = item.Key;
            }
        }
        foreach (var item in data.items)
        {
            if (data.lastID <= item.Key)
            {
                data.lastID = item.Key;
            }
        }
        data.lastID++;
        return data.lastID;
    }
    /// <summary>
    /// Registers an item under a key it already has, as when it comes from a save. A key already in
    /// items is ignored and the item keeps its old idInSave.
    /// </summary>
    public void AddNew(tosaveitemscript _tosave,uint _key)
    {
        if (items.ContainsKey(_key))
        {
            return;
        }
        items.Add(_key, _tosave);
        _tosave.idInSave = _key;
        AddedNew(_key);
    }
    public void AddedNew(uint _key)
    {
    }
    /// <summary>
    /// Stores the item as a record in data.items, overwriting any older one with the same id, and
    /// lists its id in the chunk under its current position.
    /// </summary>
    public void AddToFarStuff(tosaveitemscript _tosave)
    {
        SaveToDictionary(_tosave, data.items);
        AddToChunk(_tosave.transform.position, _tosave.idInSave);
    }
    /// <summary>
    /// Unity positions are shifted by subtracting mainscript.s.visszarakva on x and z, turning them
    /// into the global coordinates that chunks are keyed by.
    /// </summary>
    public void AddToChunk(Vector3 _upos, uint id)
    {
        AddToChunk(-mainscript.s.visszarakva.x+_upos.x,-mainscript.s.visszarakva.z+_upos.z, id);
    }
    public void AddToChunk(Vector3d _dpos, uint id)
    {
        AddToChunk(_dpos.x, _dpos.z, id);
    }
    /// <summary>
    /// Creates the chunk's list on first use. Any exception is logged and swallowed, so a failed
    /// add leaves the id out of every chunk.
    /// </summary>
    public void AddToChunk(double x, double z, uint id)
    {
        try
        {
            Vector2d chunkPos = SnapChunkPos(x, z);
            if (!itemChunks.ContainsKey(chunkPos))
            {
                itemChunks.Add(chunkPos, new List<uint>());
            }
            itemChunks[chunkPos].Add(id);
        }
        catch (Exception e)
        {
            Debug.Log("CLOG AddToChunk ERROR: " + e.Message + "\n" + e.StackTrace);
        }
    }
    /// <summary>
    /// Looks up the chunk from the item's present position, so the id is found only if the item is
    /// still in the chunk it was added under; otherwise nothing changes.
    /// </summary>
    public void RemoveFromChunk(tosaveitemscript _tosave)
    {
        Vector2d chunkPos = SnapChunkPos(_tosave.transform.position);
        if (itemChunks.ContainsKey(chunkPos) && itemChunks[chunkPos].Contains(_tosave.idInSave))
        {
            itemChunks[chunkPos].Remove(_tosave.idInSave);
        }
    }
    public static Vector2d SnapChunkPos(Vector3 _upos)
    {
        return SnapChunkPos( _upos.x, _upos.z);
    }
    /// <summary>
    /// Float x and z are taken as Unity-space and have the world offset removed before snapping;
    /// the double and Vector3d overloads take global values as they are.
    /// </summary>
    public static Vector2d SnapChunkPos(float x, float z)
    {
        return SnapChunkPos(-mainscript.s.visszarakva.x + x, -mainscript.s.visszarakva.z + z);
    }
    /// <summary>
    /// Same snapping as the double overload, using x and z of a global position.
    /// </summary>
    public static Vector2d SnapChunkPos(Vector3d _dpos)
    {
        Vector2d _v;
        _v.x = Math.Truncate(_dpos.x / itemChunkSize) * itemChunkSize;
        _v.y = Math.Truncate(_dpos.z / itemChunkSize) * itemChunkSize;
        return _v;
    }
    /// <summary>
    /// Truncate rounds toward zero: x 60000 gives 2.4, truncated to 2, so 50000; x -10000 gives
    /// -0.4, truncated to 0, so chunk 0 covers -25000 to 25000 on each axis, the one chunk spanning
    /// both signs.
    /// </summary>
    public static Vector2d SnapChunkPos(double x, double z)
    {
        Vector2d _v;
        _v.x = Math.Truncate(x / itemChunkSize) * itemChunkSize;
        _v.y = Math.Truncate(z / itemChunkSize) * itemChunkSize;
        return _v;
    }
    /// <summary>
    /// Copies every state component the item has into a fresh save_prefab and stores it in _dict
    /// under the item's idInSave, replacing any earlier record. Position comes from
    /// useThisForDistance, shifted into global space by subtracting visszarakva, and rotation from
    /// the transform's Euler angles. Parts the item lacks stay unset in the record; partconditions,
    /// colors and physLocks are also left unset when empty.
    /// </summary>
    public void SaveToDictionary(tosaveitemscript _tosave, Dictionary<uint, save_prefab> _dict)
    {
        if (_tosave == null)
        {
            Debug.Log("CLOG ERROR SaveToDictionary _tosave=null");
            return;
        }
        // Without this transform there is no position to store, so the item is skipped with a log
        // entry.
        if (_tosave.useThisForDistance == null)
        {
            Debug.Log("CLOG ERROR SaveToDictionary _tosave.useThisForDistance=null");
            return;
        }
        save_prefab newSaveItem = new save_prefab(_tosave.id, _tosave.useThisForDistance.position - mainscript.s.visszarakva, _tosave.transform.eulerAngles);
        newSaveItem.buried = _tosave.buried;
        if (_tosave.P != null)
        {
            // Inventory placement is kept only for items with a P component; LoadStuff reads it
            // back as a one-based slot.
            newSaveItem.inIninventory = _tosave.P.inIninventory;
        }
        if (_tosave.partconditions != null && _tosave.partconditions.Length > 0)
        {

            newSaveItem.partconditions = new save_partcondition[_tosave.partconditions.Length];

            for (int i = 0; i < newSaveItem.partconditions.Length; i++)
            {
                newSaveItem.partconditions[i] = new save_partcondition(_tosave.partconditions[i]);
            }
        }
        if (_tosave.ammo != null)
        {
            newSaveItem.ammo = new save_ammo(_tosave.ammo);
        }
        if (_tosave.weapon != null)
        {
            newSaveItem.weapon = new save_weapon(_tosave.weapon);
        }
        if (_tosave.tanks != null)
        {
            newSaveItem.tanks = new save_tankscript[_tosave.tanks.Length];
            for (int i = 0; i < newSaveItem.tanks.Length; i++)
            {
                newSaveItem.tanks[i] = new save_tankscript(_tosave.tanks[i]);
            }
        }
        if (_tosave.partslotscripts != null)
        {
            int count = _tosave.partslotscripts.Length;
            newSaveItem.partslotscripts = new save_partslotscript[count];
            for (int i = 0; i < count; i++)
            {
                newSaveItem.partslotscripts[i] = new save_partslotscript(_tosave.partslotscripts[i]);
            }
        }
        if (_tosave.usables != null)
        {
            newSaveItem.usable = new save_usablescript[_tosave.usables.Length];
            for (int i = 0; i < newSaveItem.usable.Length; i++)
            {
                newSaveItem.usable[i] = new save_usablescript(_tosave.usables[i]);
            }
        }
        if (_tosave.radio != null)
        {
            newSaveItem.radio = new save_radioscript(_tosave.radio);
        }
        if (_tosave.meter != null)
        {
            newSaveItem.meter = new save_meterscript(_tosave.meter);
        }
        if (_tosave.car != null)
        {
            newSaveItem.car = new save_carscript(_tosave.car);
        }
        if (_tosave.engine != null)
        {
            newSaveItem.engine = new save_engine(_tosave.engine);
        }
        if (_tosave.attachable != null)
        {
            newSaveItem.attachable = new save_attachable(_tosave.attachable);
        }
        if (_tosave.nyul != null)
        {
            newSaveItem.nyul = new save_nyulscript(_tosave.nyul);
        }
        if (_tosave.ragdollPos != null)
        {
            newSaveItem.ragdollpos = new save_ragdollpos(_tosave.ragdollPos);
        }
        if (_tosave.busdoorscript != null)
        {
            newSaveItem.busdoorscript = new save_busdoors(_tosave.busdoorscript);
        }
        if (_tosave.colors != null && _tosave.colors.Length > 0)
        {
            newSaveItem.colors = new save_color[_tosave.colors.Length];
            for (int i = 0; i < newSaveItem.colors.Length; i++)
            {
                newSaveItem.colors[i] = new save_color(_tosave.colors[i].color);
            }
        }
        if (_tosave.slideOnCollider != null)
        {
            newSaveItem.slideOnCollider = new save_slideOnCollider(_tosave.slideOnCollider);
        }
        if (_tosave.rendszam != null)
        {
            newSaveItem.rendszam = new save_rendszam(_tosave.rendszam);
        }
        if (_tosave.randoms != null)
        {
            newSaveItem.randoms = new save_randomType[_tosave.randoms.Length];
            for (int i = 0; i < newSaveItem.randoms.Length; i++)
            {
                newSaveItem.randoms[i] = new save_randomType(_tosave.randoms[i]);
            }
        }
        if (_tosave.door_rots != null)
        {
            newSaveItem.door_rots = new save_door_rot[_tosave.door_rots.Length];
            for (int i = 0; i < newSaveItem.door_rots.Length; i++)
            {
                newSaveItem.door_rots[i] = new save_door_rot(_tosave.door_rots[i]);
            }
        }
        if (_tosave.ginlamp != null)
        {
            newSaveItem.ginlamp = new save_ginlamp(_tosave.ginlamp);
        }
        if (_tosave.wear != null)
        {
            newSaveItem.wear = new save_wear(_tosave.wear);
        }
        if (_tosave.food != null)
        {
            newSaveItem.food = new save_food(_tosave.food);
        }
        if (_tosave.outfit != null)
        {
            newSaveItem.outfit = new save_outfit();
            newSaveItem.outfit.selectedCharacter = _tosave.outfit.selectedCharacter;
            // Only the selected character's segments are stored, each as an enabled flag and r, g,
            // b; alpha is not kept and is set to 1 on load.
            newSaveItem.outfit.segments = new save_outfitsegment[_tosave.outfit.characters[_tosave.outfit.selectedCharacter].ch.segments.Length];
            for (int i = 0; i < newSaveItem.outfit.segments.Length; i++)
            {
                newSaveItem.outfit.segments[i] = new save_outfitsegment();
                newSaveItem.outfit.segments[i].enabled = _tosave.outfit.characters[_tosave.outfit.selectedCharacter].ch.segments[i].BEnabled;
                newSaveItem.outfit.segments[i].r = _tosave.outfit.characters[_tosave.outfit.selectedCharacter].ch.segments[i].Ccolor.r;
                newSaveItem.outfit.segments[i].g = _tosave.outfit.characters[_tosave.outfit.selectedCharacter].ch.segments[i].Ccolor.g;
                newSaveItem.outfit.segments[i].b = _tosave.outfit.characters[_tosave.outfit.selectedCharacter].ch.segments[i].Ccolor.b;
            }
        }
        if (_tosave.randomScales != null)
        {
            newSaveItem.randomScales = new save_randomScale[_tosave.randomScales.Length];
            for (int i = 0; i < newSaveItem.randomScales.Length; i++)
            {
                newSaveItem.randomScales[i] = new save_randomScale(_tosave.randomScales[i].scales);
            }
        }
        if (_tosave.painting != null)
        {
            newSaveItem.painting = new save_painting(_tosave.painting);
        }
        if (_tosave.npc != null)
        {
            newSaveItem.newai = new save_newai(_tosave.npc);
        }
        if (_tosave.physLocks != null && _tosave.physLocks.Count > 0)
        {

            newSaveItem.physLocks = new save_physicslock[_tosave.physLocks.Count];

            for (int i = 0; i < _tosave.physLocks.Count; i++)
            {
                newSaveItem.physLocks[i] = new save_physicslock(_tosave.physLocks[i]);
            }
        }


        if (!_dict.ContainsKey(_tosave.idInSave))
        {
            _dict.Add(_tosave.idInSave, newSaveItem);
        }
        else
        {
            _dict[_tosave.idInSave] = newSaveItem;
        }
    }
    /// <summary>
    /// Position and rotation of the last SpawnItem call, left set after it returns.
    /// </summary>
    public Vector3 tempPos, tempRot;
    /// <summary>
    /// Instantiates the database prefab for the record's prefabID at the stored global position
    /// converted to Unity space, with the stored Euler rotation. It does not register the item;
    /// InitAfterSpawn does that.
    /// </summary>
    public GameObject SpawnItem(save_prefab _value)
    {
        tempPos = mainscript.UnityPosFromGlobal(_value.transform.pos);
        tempRot = _value.transform.rot.Load();
        return Instantiate(itemdatabase.s.Item(_value.prefabID), tempPos, Quaternion.Euler(tempRot));
    }
    /// <summary>
    /// Finds the tosaveitemscript on the spawned object or, failing that, on the object a
    /// childunparent component points to, and calls FStart with the key. Returns null when neither
    /// has one.
    /// </summary>
    public tosaveitemscript InitAfterSpawn(GameObject _GO, uint _key)
    {
        tosaveitemscript t = _GO.GetComponent<tosaveitemscript>();
        if (t == null)
        {
            if (_GO.GetComponent<childunparent>() != null)
            {
                t = _GO.GetComponent<childunparent>().g.GetComponent<tosaveitemscript>();
                if (t != null)
                {
                    t.FStart(_key);
                }
            }
        }
        else
        {
            t.FStart(_key);
        }
        return t;
    }
    /// <summary>
    /// Applies a stored record to the live item with the same key, once. Unknown keys are logged
    /// and skipped, and an item already marked loaded is left alone. A client that is neither host
    /// nor single player only asks the host for the item's data and returns without marking it
    /// loaded. Each part is restored in its own try block, so one failure is logged and the rest
    /// still load; array parts are matched by index up to the shorter of the two lengths.
    /// </summary>
    public void LoadStuff(save_prefab _value, uint _key)
    {
        if (!items.ContainsKey(_key))
        {
            Debug.Log("nokey: " + _key + " item: " + itemdatabase.s.Item(_value.prefabID));
            return;
        }
        if (items[_key].loaded)
        {
            return;
        }
        if (!syncScript.IsHostOrSingle())
        {
            syncScript.s.SendAskItemData(_key);
            return;
        }
        tosaveitemscript _tosaveItem = items[_key];
        _tosaveItem.PreLoadStuff();

        try
        {
            if (_tosaveItem.partconditions != null && _value.partconditions != null)
            {
                for (int i = 0; i < _tosaveItem.partconditions.Length && i < _value.partconditions.Length; i++)
                {
                    _value.partconditions[i].Load(_tosaveItem.partconditions[i]);
                }
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error partconditionscript load: " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.ammo != null && _value.ammo != null)
            {
                _value.ammo.Load(_tosaveItem.ammo);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error ammo load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.weapon != null && _value.weapon != null)
            {
                _value.weapon.Load(_tosaveItem.weapon);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error weapon load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.tanks != null && _value.tanks != null)
            {
                for (int i = 0; i < _tosaveItem.tanks.Length && i < _value.tanks.Length; i++)
                {
                    _value.tanks[i].Load(_tosaveItem.tanks[i]);
                }
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error tankscript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.partslotscripts != null && _value.partslotscripts != null)
            {
                for (int i = 0; i < _tosaveItem.partslotscripts.Length && i < _value.partslotscripts.Length; i++)
                {
                    _value.partslotscripts[i].Load(_tosaveItem.partslotscripts[i]);
                }
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error partslotscript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.usables != null && _value.usable != null)
            {
                for (int i = 0; i < _tosaveItem.usables.Length && i < _value.usable.Length; i++)
                {
                    _value.usable[i].Load(_tosaveItem.usables[i]);
                }
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error useablescript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.radio != null && _value.radio != null)
            {
                _value.radio.Load(_tosaveItem.radio);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error radioscript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.meter != null && _value.meter != null)
            {
                _value.meter.Load(_tosaveItem.meter);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error meterscript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.car != null && _value.car != null)
            {
                _value.car.Load(_tosaveItem.car);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error carscript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.engine != null && _value.engine != null)
            {
                _value.engine.Load(_tosaveItem.engine);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error enginescript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            // Unlike the other parts, attachable loads whenever the record has one and receives
            // the whole item rather than a component.
            if (_value.attachable != null)
            {
                _value.attachable.Load(_tosaveItem);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error attachablescript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.nyul != null && _value.nyul != null)
            {
                _value.nyul.Load(_tosaveItem.nyul);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error nyulscript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.ragdollPos != null && _value.ragdollpos != null)
            {
                _value.ragdollpos.Load(_tosaveItem.ragdollPos);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error ragdollposscript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.busdoorscript != null && _value.busdoorscript != null)
            {
                _value.busdoorscript.Load(_tosaveItem.busdoorscript);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error busdoorscript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.colors != null && _value.colors != null)
            {
                for (int i = 0; i < _tosaveItem.colors.Length; i++)
                {
                    for (int j = 0; j < _value.colors.Length; j++)
                    {
                        _tosaveItem.colors[i].color = _value.colors[i].Load();
                        _tosaveItem.colors[i].set = true;
                    }
                }
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error colorscript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.slideOnCollider != null && _value.slideOnCollider != null)
            {
                _value.slideOnCollider.Load(_tosaveItem.slideOnCollider);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error slideOnColliderScript load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.rendszam != null && _value.rendszam != null)
            {
                _value.rendszam.Load(_tosaveItem.rendszam);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error rendszam load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.randoms != null && _value.randoms != null)
            {
                for (int i = 0; i < _tosaveItem.randoms.Length && i < _value.randoms.Length; i++)
                {
                    _value.randoms[i].Load(_tosaveItem.randoms[i]);
                }
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error randomTypes load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.door_rots != null && _value.door_rots != null)
            {
                for (int i = 0; i < _tosaveItem.door_rots.Length && i < _value.door_rots.Length; i++)
                {
                    _value.door_rots[i].Load(_tosaveItem.door_rots[i]);
                }
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error door_rots load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.ginlamp != null && _value.ginlamp != null)
            {
                _value.ginlamp.Load(_tosaveItem.ginlamp);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error ginlamp load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.wear != null && _value.wear != null)
            {
                _value.wear.Load(_tosaveItem.wear);
                // A wear part whose player value is above 0 is put back on the player after its
                // state loads.
                if (_tosaveItem.wear.player > 0)
                {
                    mainscript.s.player.Wear(_tosaveItem.P);
                }
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error wear load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.food != null && _value.food != null)
            {
                _value.food.Load(_tosaveItem.food);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error food load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.outfit != null && _value.outfit != null)
            {
                // The character is switched first because the segment loop below indexes into the
                // selected character.
                _tosaveItem.outfit.selectedCharacter = _value.outfit.selectedCharacter;
                for (int i = 0; i < _tosaveItem.outfit.characters[_tosaveItem.outfit.selectedCharacter].ch.segments.Length && i < _value.outfit.segments.Length; i++)
                {
                    _tosaveItem.outfit.characters[_tosaveItem.outfit.selectedCharacter].ch.segments[i].BEnabled = _value.outfit.segments[i].enabled;
                    _tosaveItem.outfit.characters[_tosaveItem.outfit.selectedCharacter].ch.segments[i].Ccolor = new Color(_value.outfit.segments[i].r, _value.outfit.segments[i].g, _value.outfit.segments[i].b, 1);
                }
                _tosaveItem.outfit.Refresh(false);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error (Ragdol) Outfit load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.randomScales != null && _value.randomScales != null)
            {
                for (int i = 0; i < _tosaveItem.randomScales.Length && i < _value.randomScales.Length; i++)
                {
                    _value.randomScales[i].Load(_tosaveItem.randomScales[i].scales);
                    _tosaveItem.randomScales[i].loaded = true;
                    _tosaveItem.randomScales[i].Refresh();
                }
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error randomScales load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.painting != null && _value.painting != null)
            {
                _value.painting.SetTosave(ref _tosaveItem.painting);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error painting load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.npc != null && _value.newai != null)
            {
                _value.newai.SetTosave(ref _tosaveItem.npc);
            }
        }
        catch (Exception e) {
            Debug.Log("CLOG Error newai load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.physLocks != null && _value.physLocks != null)
            {
                for (int i = 0; i < _tosaveItem.physLocks.Count && i < _value.physLocks.Length; i++)
                {
                    _value.physLocks[i].Load(_tosaveItem.physLocks[i]);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error physLocks load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }
        try
        {
            if (_tosaveItem.P != null)
            {
                // inIninventory is one-based with 0 meaning not stored, so a value of 4 switches
                // to slot 3. The player switches to that slot, picks the item up, then returns to
                // the saved selected slot.
                if (_value.inIninventory > 0)
                {
                    Debug.Log("stored: " + _tosaveItem.gameObject.name + " in " + _value.inIninventory, _tosaveItem.gameObject);
                    mainscript.s.player.InvSwitchTo(_value.inIninventory - 1, true);
                    mainscript.s.player.Pickup(_tosaveItem.P);
                    mainscript.s.player.InvSwitchTo(data.player.selectedInventory, true);
                }
                // The held item is matched by key, picked up in the selected slot and moved to the
                // right hand if it was saved there.
                if (data.player.heldItem && _key == data.player.heldItemID)
                {
                    Debug.Log("hold: " + _tosaveItem.gameObject.name + " in " + data.player.selectedInventory, _tosaveItem.gameObject);
                    mainscript.s.player.InvSwitchTo(data.player.selectedInventory, true);
                    mainscript.s.player.Pickup(_tosaveItem.P);
                    if (data.player.heldItemRightHand)
                    {
                        Debug.Log("hold righthand");
                        mainscript.s.player.RightHandGrip();
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("CLOG Error inventory load " + _tosaveItem.gameObject.name + "\n" + e.Message);
        }

        // loaded is set even when some parts above failed, so a later call will not retry them.
        _tosaveItem.buried = _value.buried;
        _tosaveItem.loaded = true;
    }
    /// <summary>
    /// Stamps the save header with the current time, seed, version, cars and map, keeps driven from
    /// the live properties, then copies the header back into properties so both agree.
    /// </summary>
    public void RefreshProperties()
    {
        data.properties.date = System.DateTime.Now.ToString("yyyy.MM.dd. HH:mm");
        data.properties.seed = DataFromMenuScript.s.seed;
        data.properties.version = Application.version;
        data.properties.startCar = (int)mainscript.s.StartCar;
        data.properties.currentCar = (int)mainscript.s.currentCar;
        data.properties.driven = properties.driven;
        data.properties.map = menuhandler.s.currentMainMap.mapClass;
        properties.CopyFrom(data.properties);
    }
    /// <summary>
    /// Collects the whole world state into data before it is written. Each live item refreshes
    /// itself and overwrites its record in data.items; records of items that are not live stay as
    /// they were.
    /// </summary>
    public void SaveToData()
    {
        data.time = mainscript.s.GetCurrentT();
        data.visszarakva = mainscript.s.visszarakva;

        data.player = new save_player(mainscript.s.player);

        foreach (var item in items)
        {
            item.Value.Refresh();
            SaveToDictionary(item.Value, data.items);
        }
        int count = 0;
        // One dictionary per POI generator of the current map, in generator order, holding only
        // POIs whose items have spawned, keyed by position.
        data.pois = new Dictionary<Vector3d, save_poi>[menuhandler.s.currentMainMap.poiGens.Count];
        for (int i = 0; i < menuhandler.s.currentMainMap.poiGens.Count; i++)
        {
            data.pois[i] = new Dictionary<Vector3d, save_poi>();
            foreach (var chunk in menuhandler.s.currentMainMap.poiGens[i].chunks.Values)
            {
                foreach (var item in chunk.pois)
                {
                    if (item.Value.spawnedItems)
                    {
                        data.pois[i].Add(item.Key, new save_poi(item.Value));
                        count++;
                    }
                }
            }
        }
        if(mainscript.s.sandStormSpawn != null)
        {
            // The last storm time is stored relative to Time.time, and SetDataFromSave adds the
            // new session's Time.time back: a storm 30 seconds before saving is stored as -30 and
            // restored as now minus 30. The next time is stored as it is.
            data.sandstormLastTime = mainscript.s.sandStormSpawn.lastTime - Time.time;
            data.sandstormNextTime = mainscript.s.sandStormSpawn.nextTime;
            data.sandstorms = new save_sandstorm[napszakvaltakozas.s.sandStorms.Count];
            for (int i = 0; i < data.sandstorms.Length; i++)
            {
                data.sandstorms[i] = new save_sandstorm(napszakvaltakozas.s.sandStorms[i]);
            }
        }
        Debug.Log("SAVE, Items:" + data.items.Count + " ; POIs: " + count);
    }
    public void PostSave()
    {
    }
    public void LoadPlayerSit()
    {
        if (data.player != null)
        {
            data.player.LoadSit(mainscript.s.player);
        }
    }
    /// <summary>
    /// Restores the save in a fixed order: header, with version replaced by the running one, clock,
    /// world offset, player, chunk lists for every stored item, then sandstorms. Stored items are
    /// only listed in chunks here; nothing is spawned except storms.
    /// </summary>
    public void SetDataFromSave()
    {
        Debug.Log("LOAD, FarStuff:" + data.items.Count);
        properties.CopyFrom(data.properties);
        properties.version = Application.version;
        napszakvaltakozas.s.SetStartTime(data.time);
        mainscript.s.visszarakva = data.visszarakva;
        if (data.player != null)
        {
            data.player.Load(mainscript.s.player);
        }
        foreach (var item in data.items)
        {
            // Stored positions are already global, so the Vector3d overload snaps them without the
            // world offset.
            AddToChunk(item.Value.transform.pos,item.Key);
        }

        if (mainscript.s.sandStormSpawn != null)
        {
            // Inverse of the relative storage in SaveToData.
            mainscript.s.sandStormSpawn.lastTime = Time.time+data.sandstormLastTime;
            mainscript.s.sandStormSpawn.nextTime = data.sandstormNextTime;
            if (data.sandstorms != null && data.sandstorms.Length > 0)
            {
                for (int i = 0; i < data.sandstorms.Length; i++)
                {
                    // Each storm is spawned from itemdatabase.s.storms by its prefab id at the
                    // stored position and rotation, then given its saved state.
                    tempCurrentStorm = Instantiate(itemdatabase.s.storms[data.sandstorms[i].prefabid], (Vector3)data.sandstorms[i].transform.pos, Quaternion.Euler(data.sandstorms[i].transform.rot.Load())).GetComponent<sandstormscript>();
                    data.sandstorms[i].Load(tempCurrentStorm);
                }
            }
        }
    }
}
/// <summary>
/// Serializable root of a save. The constructor gives it empty properties and items starts empty;
/// FixLoadStuff covers items being null after a load.
/// </summary>
[System.Serializable]
public class savedata
{
    public savedata()
    {
        properties = new saveproperties();
    }
    /// <summary>
    /// Highest id handed out so far; GetNewKey raises and increments it.
    /// </summary>
    public uint lastID;
    public saveproperties properties;
    public Dictionary<uint, save_prefab> items = new Dictionary<uint, save_prefab>();

    public float time;

    /// <summary>
    /// World offset at save time, restored into mainscript.s.visszarakva.
    /// </summary>
    public Vector3d visszarakva;

    public save_player player;

    /// <summary>
    /// One POI table per generator, indexed as in SaveToData.
    /// </summary>
    public Dictionary<Vector3d, save_poi>[] pois;

    public save_sandstorm[] sandstorms;
    /// <summary>
    /// Relative to Time.time at the moment of saving.
    /// </summary>
    public float sandstormLastTime;
    public float sandstormNextTime;

    public int lastPlacedRoadIndex;
}
