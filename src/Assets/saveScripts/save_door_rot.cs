/// <summary>
/// Copies a door_rot's input and state into the save. Load writes both back, then calls Refresh.
/// </summary>
[System.Serializable]
public class save_door_rot
{
    public float input;
    public float state;

    public save_door_rot() { }

    public save_door_rot(door_rot _script)
    {
        Save(_script);
    }

    public void Save(door_rot _script)
    {
        input = _script.input;
        state = _script.state;
    }

    public void Load(door_rot _script)
    {
        _script.input = input;
        _script.state = state;
        _script.Refresh();
    }
}
