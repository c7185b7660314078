// One segment of a saved outfit (see save_outfit).
[System.Serializable]
public class save_outfitsegment
{
    public bool enabled;
    public float r;
    public float g;
    public float b;
}
