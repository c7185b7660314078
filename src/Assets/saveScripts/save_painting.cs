/// <summary>
/// Keeps whether a paintingScript was selected and its index; SetTosave restores both, then
/// refreshes the painting.
/// </summary>
[System.Serializable]
public class save_painting
{
    public bool selected;
    public int index;

    public save_painting() { }

    public save_painting(paintingScript _script)
    {
        Save(_script);
    }

    public void Save(paintingScript _script)
    {
        selected = _script.selected;
        index = _script.index;
    }

    public void SetTosave(ref paintingScript _script)
    {
        // An unselected save leaves the painting as it spawned.
        if (!selected)
        {
            return;
        }
        _script.selected = true;
        _script.index = index;
        _script.Refresh();
    }
}
