using System;
using System.Collections.Generic;
using UnityEngine;

// The seed and the spawnable objects of the older random map (newRoadScript, terrainRandomStuffSpawn): FSeed offsets
// their Perlin noise, maxC is the noise level under which something is spawned, chance weighs the spawnables.
public class newMapRandomGenerator : MonoBehaviour
{
    public static newMapRandomGenerator rnd;

    public float FSeed;
    public float maxC = 0.1f;
    public List<newSpawnable> SpawnableObjects = new List<newSpawnable>();
    public List<Transform> SpawnedStuffs = new List<Transform>();

    [Serializable]
    public class newSpawnable
    {
        public GameObject prefab;
        public int chance = 1;
    }

    void Awake()
    {
        rnd = this;
        if (DataFromMenuScript.s != null)
        {
            // Small enough for Perlin noise to keep its precision.
            FSeed = new System.Random(DataFromMenuScript.s.seed).Next(0, 10000) * 0.1f;
        }
    }
}
