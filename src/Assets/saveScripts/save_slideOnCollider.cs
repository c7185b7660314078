// Whether a scrubbing tool (objSlideOnColliderScript) is worn out.
[System.Serializable]
public class save_slideOnCollider
{
    public bool disabled;

    public save_slideOnCollider() { }

    public save_slideOnCollider(objSlideOnColliderScript _script)
    {
        Save(_script);
    }

    public void Save(objSlideOnColliderScript _script)
    {
        disabled = _script.disabled;
    }

    public void Load(objSlideOnColliderScript _script)
    {
        // Only a worn-out tool changes here: a saved false leaves the tool as spawned and never
        // enables it again.
        if (disabled)
        {
            _script.Disable();
        }
    }
}
