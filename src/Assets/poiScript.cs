/*
 * Sets up a point of interest once: FStart stamps each registered usable, part slot, tank and seat
 * with the generator id, the position id and its list index, and on a client asks the network for
 * the point's data. SpawnStuff runs the item spawn and the fixed spawn at most once each. Flags
 * kept in the passed poiClass gate each spawn, and the spawns happen only on the host or in single
 * player, while a client just marks both flags as done. SyncAll pushes the state of usables, part
 * slot parts and tanks to other players, but only after FStart has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class poiScript : MonoBehaviour
{
    public int poigenid;

    public Vector3d posID;

    public GameObject fixedSpawn;

    /// <summary>
    /// Guards FStart so IDs are assigned and poi data is requested only once. SyncAll also does
    /// nothing until this is set.
    /// </summary>
    public bool started;

    public List<usablescript> usables;

    public List<partslotscript> partslots;

    public List<tankscript> tanks;

    public List<seatscript> seats;

    public void FStart(int _poigenid, Vector3d _posID)
    {
        if (started)
            return;
        started = true;
        poigenid = _poigenid;
        posID = _posID;
        if (usables != null)
        {
            // The index i is part of each element's ID, so reordering these lists changes the ID
            // each element receives.
            for (int i = 0; i < usables.Count; i++)
                usables[i].SetID(poigenid, posID, i);
        }
        if (partslots != null)
        {
            for (int i = 0; i < partslots.Count; i++)
                partslots[i].SetID(poigenid, posID, i);
        }
        if (tanks != null)
        {
            for (int i = 0; i < tanks.Count; i++)
                tanks[i].SetID(poigenid, posID, i);
        }
        if (seats != null)
        {
            for (int i = 0; i < seats.Count; i++)
                seats[i].SetID(poigenid, posID, i, transform);
        }
        // Only a client asks for the point's data; the host or a single-player game keeps its own.
        if (!syncScript.IsHostOrSingle())
            syncScript.s.SendAskPoiData(poigenid, posID);
    }

    public void SpawnStuff(poiGenScript.poiClass _poiClass)
    {
        // A client never spawns. It sets both flags so the poiClass records the work as done, and
        // a later call with it does nothing.
        if (!syncScript.IsHostOrSingle())
        {
            _poiClass.spawnedItems = true;
            _poiClass.spawnedFixed = true;
            return;
        }
        if (!_poiClass.spawnedItems)
        {
            _poiClass.spawnedItems = true;
            ItemSpawn();
        }
        if (!_poiClass.spawnedFixed)
        {
            _poiClass.spawnedFixed = true;
            FixedSpawn();
        }
    }

    public void SyncAll()
    {
        if (!started)
            return;
        if (usables != null)
        {
            for (int i = 0; i < usables.Count; i++)
                usables[i].SyncMulti(true);
        }
        if (partslots != null)
        {
            for (int i = 0; i < partslots.Count; i++)
            {
                // Empty slots are skipped; only slots holding a part push that part's craft state.
                if (partslots[i].part)
                    partslots[i].part.tosaveitem.ForceCraftUpd();
            }
        }
        if (tanks != null)
        {
            for (int i = 0; i < tanks.Count; i++)
                tanks[i].SyncMulti();
        }
    }

    public void FixedSpawn()
    {
        if (fixedSpawn)
        {
            GameObject gameObject = Instantiate(fixedSpawn, transform.position, transform.rotation, transform);
            if ((bool)gameObject)
            {
                fixedSpawnScript componentInChildren = gameObject.GetComponentInChildren<fixedSpawnScript>();
                if ((bool)componentInChildren)
                    componentInChildren.FStart();
            }
        }
        // Every part slot is switched to spawning its proper part and started, whether or not a
        // fixed prefab was set.
        for (int i = 0; i < partslots.Count; i++)
        {
            partslots[i].enableSpawnProperPart = true;
            partslots[i].FStart();
        }
    }

    public void ItemSpawn()
    {
        // Inactive children are included, so spawners on disabled objects still run.
        foreach (newRandomStuffSpawnScript componentsInChild in GetComponentsInChildren<newRandomStuffSpawnScript>(includeInactive: true))
            componentsInChild.Spawn();
        foreach (undergroundSpawnScript underground in GetComponentsInChildren<undergroundSpawnScript>(includeInactive: true))
            underground.Spawn();
    }
}
