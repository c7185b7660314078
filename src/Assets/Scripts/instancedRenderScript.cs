/*
 * Stores categories, each pairing one mesh with objects holding a transform and material; its
 * Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class instancedRenderScript : MonoBehaviour
{
    public List<category> cats;

    void Update()
    {
    }

    public class obj
    {
        public Transform t;
        public Material m;
    }

    public class category
    {
        public Mesh mesh;
        public List<obj> objs;
    }
}
