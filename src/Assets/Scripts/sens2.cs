using System.Collections.Generic;
using UnityEngine;

// A sens that also lists everything in it (T2): the player's interior sensor, which can be inside
// several interiors at once (a car's cab and the trailer it stands in).
public class sens2 : sens
{
    // fpscontroller reads T2 like an array (Length), audioBasedOnInteriorsensscript like a list (Count).
    public class transformList : List<Transform>
    {
        public int Length { get { return Count; } }
    }

    public transformList T2 = new transformList();

    protected override void Sensed()
    {
        T2.Clear();
        foreach (Collider c in found)
        {
            T2.Add(c.transform);
        }
    }
}
