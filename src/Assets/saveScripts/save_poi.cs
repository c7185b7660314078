// A point of interest whose items have been spawned (poiGenScript.poiClass with spawnedItems), kept in
// savedata.pois by its position id: whether its items and fixed objects were spawned, so that they are not
// spawned again, and the state of its own usables, tanks and part slots (its poiScript, when it is built).
// Load belongs after the POI's poiScript is built and started and before poiScript.SpawnStuff.
[System.Serializable]
public class save_poi
{
    public bool spawnedItems;
    public bool spawnedFixed;
    public save_usablescript[] usables;
    public save_tankscript[] tanks;
    public save_partslotscript[] partslots;

    public save_poi() { }

    public save_poi(poiGenScript.poiClass _poi)
    {
        Save(_poi);
    }

    public void Save(poiGenScript.poiClass _poi)
    {
        spawnedItems = _poi.spawnedItems;
        spawnedFixed = _poi.spawnedFixed;
        var pobj = _poi.pobj;
        if (pobj == null)
        {
            return;
        }
        if (pobj.usables != null)
        {
            usables = new save_usablescript[pobj.usables.Count];
            for (int i = 0; i < usables.Length; i++)
            {
                if (pobj.usables[i] != null)
                {
                    usables[i] = new save_usablescript(pobj.usables[i]);
                }
            }
        }
        if (pobj.tanks != null)
        {
            tanks = new save_tankscript[pobj.tanks.Count];
            for (int i = 0; i < tanks.Length; i++)
            {
                if (pobj.tanks[i] != null)
                {
                    tanks[i] = new save_tankscript(pobj.tanks[i]);
                }
            }
        }
        if (pobj.partslots != null)
        {
            partslots = new save_partslotscript[pobj.partslots.Count];
            for (int i = 0; i < partslots.Length; i++)
            {
                if (pobj.partslots[i] != null)
                {
                    partslots[i] = new save_partslotscript(pobj.partslots[i]);
                }
            }
        }
    }

    public void Load(poiGenScript.poiClass _poi)
    {
        _poi.spawnedItems = spawnedItems;
        _poi.spawnedFixed = spawnedFixed;
        var pobj = _poi.pobj;
        if (pobj == null)
        {
            return;
        }
        if (pobj.usables != null && usables != null)
        {
            for (int i = 0; i < pobj.usables.Count && i < usables.Length; i++)
            {
                if (pobj.usables[i] != null && usables[i] != null)
                {
                    usables[i].Load(pobj.usables[i]);
                }
            }
        }
        if (pobj.tanks != null && tanks != null)
        {
            for (int i = 0; i < pobj.tanks.Count && i < tanks.Length; i++)
            {
                if (pobj.tanks[i] != null && tanks[i] != null)
                {
                    tanks[i].Load(pobj.tanks[i]);
                }
            }
        }
        if (pobj.partslots != null && partslots != null)
        {
            for (int i = 0; i < pobj.partslots.Count && i < partslots.Length; i++)
            {
                if (pobj.partslots[i] != null && partslots[i] != null)
                {
                    partslots[i].Load(pobj.partslots[i]);
                }
            }
        }
    }
}
