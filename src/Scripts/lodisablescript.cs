/*
 * Forces the attached LODGroup to mainscript.s.lodsLast on Start, and keeps it listed in
 * mainscript.s.lods until destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class lodisablescript : MonoBehaviour
{
    LODGroup lod;

    void Start()
    {
        lod = GetComponent<LODGroup>();
        lod.ForceLOD(mainscript.s.lodsLast);
        mainscript.s.lods.Add(lod);
    }

    void OnDestroy()
    {
        if (mainscript.s.lods.Contains(lod)) {
            mainscript.s.lods.Remove(lod);
        }
    }
}
