/*
 * Shifts every listed transform by the same world-space offset, as one group.
 */
using System.Collections.Generic;
using UnityEngine;

public class childmoverscript : MonoBehaviour {
    public List<Transform> childs;

    public void Move(Vector3 dir) {
        foreach (Transform c in childs)
            c.position += dir;
    }
}
