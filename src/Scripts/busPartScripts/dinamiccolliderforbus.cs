/*
 * Every frame, stretches each listed box collider's z size to the world distance between its two
 * transforms, keeping its x and y sizes.
 */
using System.Collections.Generic;
using UnityEngine;

public class dinamiccolliderforbus : MonoBehaviour
{
    [System.Serializable]
    public class col
    {
        public BoxCollider collider;
        public Transform t1;
        public Transform t2;
    }

    public List<col> cols;

    void Update()
    {
        foreach(col c in cols)
        {
            c.collider.size = new Vector3(c.collider.size.x, c.collider.size.y, (c.t1.position - c.t2.position).magnitude);

        }

    }
}
