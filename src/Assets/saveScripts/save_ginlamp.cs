/// <summary>
/// Carries a ginlampscript's value through a save: Save copies it out and Load writes it back.
/// </summary>
[System.Serializable]
public class save_ginlamp
{
    public float value;

    public save_ginlamp() { }

    public save_ginlamp(ginlampscript _script)
    {
        Save(_script);
    }

    public void Save(ginlampscript _script)
    {
        value = _script.value;
    }

    public void Load(ginlampscript _script)
    {
        _script.value = value;
    }
}
