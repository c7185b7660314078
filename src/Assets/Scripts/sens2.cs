using System.Collections.Generic;
using UnityEngine;

// A sens that also lists everything in it (T2): the player's interior sensor, which can be inside
// several interiors at once (a car's cab and the trailer it stands in).
public class sens2 : sens
{
    public List<Transform> T2 = new List<Transform>();

    protected override void Sensed()
    {
        T2.Clear();
        foreach (Collider c in found)
        {
            T2.Add(c.transform);
        }
    }
}
