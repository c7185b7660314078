/*
 * Every checkInterval seconds, while started and a main map exists, a coroutine runs a removal
 * pass and then a placement pass. Removal measures each live item in savedatascript.s.items
 * against its nearest genAround. It destroys far items, freezes or unfreezes rigidbodies by
 * distance, and then prunes entries whose object is gone. Placement gathers the 3x3 item chunks
 * around each genAround and selects saved records within itemSpawnDist of any genAround. It spawns
 * them through PlaceOne, which moves each id from the saved data into the live items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class itemPlaceRemoveScript : MonoBehaviour
{
    [System.Serializable]
    public class tosaveDebugClass
    {
        public uint idInSave;
        public tosaveitemscript tosave;
        public tosaveDebugClass(uint _idInSave, tosaveitemscript _tosave)
        {
            idInSave = _idInSave;
            tosave = _tosave;
        }
    }

    [System.Serializable]
    public class farstuffDebugClass
    {
        public uint idInSave;
        public save_prefab tosave;
        public farstuffDebugClass(uint _idInSave, save_prefab _tosave)
        {
            idInSave = _idInSave;
            tosave = _tosave;
        }
    }


    public static itemPlaceRemoveScript s;

    /// <summary>
    /// Read once when DoUpd starts, so a change takes effect only after a restart.
    /// </summary>
    public static float checkInterval = 1f;

    public float itemRemoveDist;

    public float itemFreezeDist;

    /// <summary>
    /// Between this and itemFreezeDist the rigidbody state is left as it is; e.g. with 80 and 100,
    /// an item at 90 keeps its current state.
    /// </summary>
    public float itemUnFreezeDist;

    public float itemSpawnDist;

    public bool started;

    float dist, dist2;
    Vector2d gchunk, cchunk;
    uint cid;
    private List<uint> removeFromTosave = new List<uint>();
    private List<uint> removeFromFar = new List<uint>();
    public List<Vector2d> placeChunks = new List<Vector2d>();
    public List<uint> addFromFar = new List<uint>();
    void Awake()
    {
        s = this;
    }

    public void FStart()
    {
        started = true;
        StartCoroutine(DoUpd());
    }

    public IEnumerator DoUpd()
    {
        var lw = new WaitForSeconds(checkInterval);

        // Ends the coroutine once started is cleared or the map goes null; FStart must be called
        // again to resume.
        while (started && menuhandler.s.currentMainMap != null)
        {
            Upd();
            yield return lw;
        }
    }


    public void Upd()
    {
        RemoveStuff();
        PlaceStuff();
    }

    public void RemoveStuff()
    {
        foreach (var itemPair in savedatascript.s.items)
        {
            if (itemPair.Value != null)
            {
                dist = float.MaxValue;
                foreach (var gen in menuhandler.s.currentMainMap.genArounds)
                {
                    // With no genArounds, dist stays float.MaxValue, so the item is removed.
                    dist2 = (itemPair.Value.transform.position - gen.upos).magnitude;
                    if (dist2 < dist)
                        dist = dist2;
                }

                if (dist > itemRemoveDist)
                {
                    // A parented item is removed along with every tosaveitemscript under its root.
                    if (itemPair.Value.transform.parent == null)
                    {
                        itemPair.Value.Remove();
                        Destroy(itemPair.Value.gameObject);
                    }
                    else
                    {
                        var allc = itemPair.Value.transform.root.GetComponentsInChildren<tosaveitemscript>();

                        foreach (var a in allc)
                        {
                            a.Remove();
                            Destroy(a.gameObject);
                        }
                    }
                }
                else if (dist > itemFreezeDist)
                {
                    itemPair.Value.DistFreezeRB();
                }
                else if (dist < itemUnFreezeDist)
                {
                    itemPair.Value.DistUnFreezeRB();
                }
            }
        }

        // Keys are collected first because the collection cannot change while it is being
        // enumerated.
        removeFromTosave.Clear();

        foreach (var itemPair in savedatascript.s.items)
        {
            if (itemPair.Value == null)
            {
                removeFromTosave.Add(itemPair.Key);
            }
        }

        for (int i = 0; i < removeFromTosave.Count; i++)
        {
            savedatascript.s.items.Remove(removeFromTosave[i]);
        }
    }

    public void PlaceStuff()
    {
        addFromFar.Clear();
        placeChunks.Clear();

        for (int i = 0; i < menuhandler.s.currentMainMap.genArounds.Count; i++)
        {
            // E.g. with itemChunkSize 100 and a snapped chunk at (200, 300), x spans 100..300 and
            // y spans 200..400.
            gchunk = savedatascript.SnapChunkPos(menuhandler.s.currentMainMap.genArounds[i].upos);

            for (int y = -1; y <= 1; y++)
            {
                for (int x = -1; x <= 1; x++)
                {
                    cchunk.x = gchunk.x + savedatascript.itemChunkSize * x;
                    cchunk.y = gchunk.y + savedatascript.itemChunkSize * y;

                    placeChunks.Add(cchunk);
                }
            }
        }



        foreach (var chunkPair in placeChunks)
        {       
            if (savedatascript.s.itemChunks.ContainsKey(chunkPair))
            {
                foreach (var id in savedatascript.s.itemChunks[chunkPair])
                {
                    if (savedatascript.s.data.items.ContainsKey(id))
                    {
                        foreach (var gen in menuhandler.s.currentMainMap.genArounds)
                        {
                            if ((mainscript.GlobalFromUnityPos(gen.upos) - savedatascript.s.data.items[id].transform.pos).magnitude < itemSpawnDist)
                            {
                                addFromFar.Add(id);
                                // Stops at the first genAround that is close enough, so the id is
                                // added once per chunk visit.
                                break;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < addFromFar.Count; i++)
        {
            cid = addFromFar[i];

            // Duplicate chunks can list an id twice; the first PlaceOne has already removed it
            // from data.items.
            if (savedatascript.s.data.items.ContainsKey(cid))
            {
                PlaceOne(cid);
            }
        }
    }


    public void PlaceOne(uint _idInSave)
    {
        savedatascript.s.InitAfterSpawn(savedatascript.s.SpawnItem(savedatascript.s.data.items[_idInSave]), _idInSave);
        savedatascript.s.LoadStuff(savedatascript.s.data.items[_idInSave], _idInSave);
        // Expects the calls above to have registered the item; it starts frozen until a
        // RemoveStuff pass finds it within itemUnFreezeDist.
        savedatascript.s.items[_idInSave].DistFreezeRB();

        // Removing the record keeps later passes from spawning the id again.
        savedatascript.s.data.items.Remove(_idInSave);
    }
}
