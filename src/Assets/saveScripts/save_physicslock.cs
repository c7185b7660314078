/*
 * Save keeps three parallel arrays built in the same loop, so index i of each describes one item.
 * Load reads the arrays in step and places any item that is in the save data but not yet in the
 * world. It then sets that item's pose from the lock's transform and hands it to Store.
 */
using System.Collections.Generic;
using UnityEngine;

// What a physics lock (a tosaveitemscript's mountStuff: glovebox, trunk, rack...) holds: each stored
// item's save id and where it sits relative to the lock. Load puts them back and stores them again.
[System.Serializable]
public class save_physicslock
{
    public uint[] stored;
    public vector3[] localPos;
    public vector3[] localRot;

    public save_physicslock() { }

    public save_physicslock(mountStuff _lock)
    {
        Save(_lock);
    }

    public void Save(mountStuff _lock)
    {
        List<uint> ids = new List<uint>();
        List<vector3> poss = new List<vector3>();
        List<vector3> rots = new List<vector3>();
        for (int i = 0; i < _lock.stored.Count; i++)
        {
            pickupable p = _lock.stored[i];
            // Items still listed but no longer children of the lock's transform are left out, so
            // only what sits in the lock is saved.
            if (p == null || p.transform.parent != _lock.transform)
            {
                continue;
            }
            tosaveitemscript t = p.tosave != null ? p.tosave : p.GetComponent<tosaveitemscript>();
            // An item with save id 0 cannot be found again on load, so it is skipped.
            if (t == null || t.idInSave == 0)
            {
                continue;
            }
            ids.Add(t.idInSave);
            poss.Add(new vector3(_lock.transform.InverseTransformPoint(p.transform.position)));
            rots.Add(new vector3((Quaternion.Inverse(_lock.transform.rotation) * p.transform.rotation).eulerAngles));
        }
        stored = ids.ToArray();
        localPos = poss.ToArray();
        localRot = rots.ToArray();
    }

    public void Load(mountStuff _lock)
    {
        if (stored == null)
        {
            return;
        }
        // The loop stops at the shortest array, so mismatched lengths load only their common
        // prefix.
        for (int i = 0; i < stored.Length && i < localPos.Length && i < localRot.Length; i++)
        {
            uint id = stored[i];
            // An item known to the save data but not yet in the world is placed first, so the
            // lookup below can find it.
            if (!savedatascript.s.items.ContainsKey(id) && savedatascript.s.data.items.ContainsKey(id))
            {
                itemPlaceRemoveScript.s.PlaceOne(id);
            }
            if (!savedatascript.s.items.ContainsKey(id))
            {
                continue;
            }
            pickupable p = savedatascript.s.items[id].P;
            // Items already stored or already parented to the lock are skipped, so running Load
            // again stores nothing twice.
            if (p == null || _lock.stored.Contains(p) || p.transform.parent == _lock.transform)
            {
                continue;
            }
            p.transform.position = _lock.transform.TransformPoint(localPos[i].Load());
            p.transform.rotation = _lock.transform.rotation * Quaternion.Euler(localRot[i].Load());
            _lock.Store(p, true);
        }
    }
}
