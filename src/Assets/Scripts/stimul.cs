/// <summary>
/// A serializable stimulus holding a position, a stimulType and a float value.
/// </summary>
[System.Serializable]
public class stimul
{
    public UnityEngine.Vector3 pos;
    public stimulType tipus;
    public float value;
    public stimul(UnityEngine.Vector3 pp, stimulType pt, float pv)
    {
        pos = pp;
        tipus = pt;
        value = pv;
    }

    /// <summary>
    /// Returns the index of the first entry with this stimulus's type, or -1 when none matches or
    /// the array is empty.
    /// </summary>
    public int IS(stimul[] s)
    {
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i].tipus == this.tipus)
            {
                return i;
            }
        }
        return -1;
    }
}
