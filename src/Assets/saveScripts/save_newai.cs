// The state of an NPC's brain (newAiScript) that a reload would otherwise lose.
[System.Serializable]
public class save_newai
{
    public bool sleeping;

    public save_newai() { }

    public save_newai(newAiScript _script)
    {
        Save(_script);
    }

    public void Save(newAiScript _script)
    {
        sleeping = _script.sleeping;
    }

    public void SetTosave(ref newAiScript _script)
    {
        _script.sleeping = sleeping;
    }
}
