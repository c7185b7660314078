/*
 * Holds a Color as four serializable floats. Load rebuilds it from r, g, b and a.
 */
using UnityEngine;

[System.Serializable]
public class save_color
{
    public float r;
    public float g;
    public float b;
    public float a;

    public save_color() { }

    public save_color(Color _color)
    {
        Save(_color);
    }

    public void Save(Color _color)
    {
        r = _color.r;
        g = _color.g;
        b = _color.b;
        a = _color.a;
    }

    public Color Load()
    {
        return new Color(r, g, b, a);
    }
}
