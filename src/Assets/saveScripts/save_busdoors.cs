/// <summary>
/// Holds each door's Bopened and Bsigned by index into busdoorscripts.doors. Load covers only the
/// doors that both sides have. For each door it writes the flags back and calls Refresh.
/// </summary>
[System.Serializable]
public class save_busdoors
{
    public bool[] opened;
    public bool[] signed;

    public save_busdoors() { }

    public save_busdoors(busdoorscripts _script)
    {
        Save(_script);
    }

    public void Save(busdoorscripts _script)
    {
        opened = new bool[_script.doors.Length];
        signed = new bool[_script.doors.Length];
        for (int i = 0; i < _script.doors.Length; i++)
        {
            opened[i] = _script.doors[i].Bopened;
            signed[i] = _script.doors[i].Bsigned;
        }
    }

    public void Load(busdoorscripts _script)
    {
        for (int i = 0; i < _script.doors.Length && i < opened.Length && i < signed.Length; i++)
        {
            // changed2 is set when the open state differs, and changed when either flag differs.
            // Both are reset for every door before Refresh.
            _script.changed2 = _script.doors[i].Bopened != opened[i];
            _script.changed = _script.changed2 || _script.doors[i].Bsigned != signed[i];
            _script.doors[i].Bopened = opened[i];
            _script.doors[i].Bsigned = signed[i];
            _script.Refresh(_script.doors[i]);
        }
    }
}
