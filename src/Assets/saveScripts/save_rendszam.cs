// A licence plate's text (rendszamscript).
[System.Serializable]
public class save_rendszam
{
    public string S;

    public save_rendszam() { }

    public save_rendszam(rendszamscript _script)
    {
        Save(_script);
    }

    public void Save(rendszamscript _script)
    {
        S = _script.S;
    }

    public void Load(rendszamscript _script)
    {
        // With no saved text the plate keeps what it has; otherwise same is raised before Set
        // applies the text.
        if (string.IsNullOrEmpty(S))
        {
            return;
        }
        _script.same = true;
        _script.Set(S);
    }
}
