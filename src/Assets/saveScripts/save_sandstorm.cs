using UnityEngine;

// A sandstorm in the world: which of itemdatabase.storms it is, where it is (global position) and how old.
// savedatascript instantiates storms[prefabid] and calls Load on the new storm.
[System.Serializable]
public class save_sandstorm
{
    public int prefabid;
    public posRotd transform;
    public float time;

    public save_sandstorm() { }

    public save_sandstorm(sandstormscript _storm)
    {
        Save(_storm);
    }

    public void Save(sandstormscript _storm)
    {
        prefabid = PrefabId(_storm);
        transform = new posRotd(mainscript.GlobalFromUnityPos(_storm.transform.position), _storm.transform.eulerAngles);
        time = _storm.time;
    }

    public void Load(sandstormscript _storm)
    {
        _storm.transform.position = mainscript.UnityPosFromGlobal(transform.pos);
        _storm.transform.rotation = Quaternion.Euler(transform.rot.Load());
        _storm.time = time;
    }

    // The storm prefab this storm was made from, found by name (an instance is named after its prefab,
    // with "(Clone)"); otherwise the one the sandstorm spawner makes.
    private static int PrefabId(sandstormscript _storm)
    {
        string name = _storm.gameObject.name;
        while (name.EndsWith("(Clone)"))
        {
            name = name.Substring(0, name.Length - "(Clone)".Length).TrimEnd();
        }
        GameObject[] storms = itemdatabase.s.storms;
        if (storms != null)
        {
            for (int i = 0; i < storms.Length; i++)
            {
                if (storms[i] != null && storms[i].name == name)
                {
                    return i;
                }
            }
        }
        if (mainscript.s.sandStormSpawn != null)
        {
            return mainscript.s.sandStormSpawn.prefabid;
        }
        return 0;
    }
}
