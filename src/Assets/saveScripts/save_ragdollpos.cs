// Where each limb of a ragdoll (ragdollchildpos) lies, in global coordinates.
[System.Serializable]
public class save_ragdollpos
{
    public posRotd[] childs;

    public save_ragdollpos() { }

    public save_ragdollpos(ragdollchildpos _script)
    {
        Save(_script);
    }

    public void Save(ragdollchildpos _script)
    {
        // SaveData refreshes poss and rots first; childs gets one entry per pos and pairs it with
        // the rot at the same index.
        _script.SaveData();
        childs = new posRotd[_script.poss.Length];
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = new posRotd(_script.poss[i], _script.rots[i]);
        }
    }

    public void Load(ragdollchildpos _script)
    {
        // LoadData takes the saved limbs before UpdPos runs.
        _script.LoadData(childs);
        _script.UpdPos();
    }
}
