/// <summary>
/// Keeps an ediblescript's index, hp and ateOnce. Load restores all three, and only then calls
/// UpdParts(false).
/// </summary>
[System.Serializable]
public class save_food
{
    public int index;
    public float hp;
    public bool ateOnce;

    public save_food() { }

    public save_food(ediblescript _script)
    {
        Save(_script);
    }

    public void Save(ediblescript _script)
    {
        index = _script.index;
        hp = _script.hp;
        ateOnce = _script.ateOnce;
    }

    public void Load(ediblescript _script)
    {
        _script.index = index;
        _script.hp = hp;
        _script.ateOnce = ateOnce;
        _script.UpdParts(false);
    }
}
