/*
 * Exposes the instance that last ran Awake as static m, holding material arrays other scripts look
 * up.
 */
using System;
using UnityEngine;

public class materialpairscript : MonoBehaviour
{
    public static materialpairscript m; //static

    [Serializable]
    public class pair
    {
        public Material[] m;
    }

    public pair[] materials;

    private void Awake()
    {
        m = this;
    }
}
