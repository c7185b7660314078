// Whether a wearable was worn, and by which player index. savedatascript puts it back on the local player
// when wearable.player > 0 after Load.
[System.Serializable]
public class save_wear
{
    public bool wearing;
    public int player;

    public save_wear() { }

    public save_wear(wearable _script)
    {
        Save(_script);
    }

    public void Save(wearable _script)
    {
        wearing = _script.wearing;
        player = _script.player;
    }

    public void Load(wearable _script)
    {
        _script.player = wearing ? player : -1;
    }
}
