// The scales a randomScaleScript rolled, one per cscale.
[System.Serializable]
public class save_randomScale
{
    public vector3[] scales;

    public save_randomScale() { }

    public save_randomScale(randomScaleScript.cscale[] _scales)
    {
        Save(_scales);
    }

    public void Save(randomScaleScript.cscale[] _scales)
    {
        // One entry per cscale, in the same order, so Load matches them by index.
        scales = new vector3[_scales.Length];
        for (int i = 0; i < _scales.Length; i++)
        {
            scales[i] = new vector3(_scales[i].scale);
        }
    }

    public void Load(randomScaleScript.cscale[] _scales)
    {
        // Stops at the shorter array: extra saved scales are ignored, and extra cscales keep their
        // current scale.
        for (int i = 0; i < _scales.Length && i < scales.Length; i++)
        {
            _scales[i].scale = scales[i].Load();
        }
    }
}
