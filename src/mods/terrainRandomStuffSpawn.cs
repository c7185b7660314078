/*
 * Places props on a terrain chunk in two phases. BeginSpawn destroys earlier props, then samples
 * Perlin noise at each vertex and queues a prefab for each vertex that passes. Each later call to
 * the parameterless Spawn instantiates one queued item. allCalc marks the queue as complete, and
 * allSpawned turns true only when the queue is empty after that; each instance is also recorded in
 * the shared generator's list.
 */
using System.Collections.Generic;
using UnityEngine;

public class terrainRandomStuffSpawn : MonoBehaviour
{
    public newMapRandomGenerator rnd;

    public List<GameObject> SpawnedStuffs;

    public bool allCalc = false;
    public bool allSpawned = false;

    public List<tospawn> objsToSpawn = new List<tospawn>();

    public void BeginSpawn(Vector3[] vertices)
    {
        allCalc = false;
        allSpawned = false;
        if (rnd == null)
        {
            rnd = newMapRandomGenerator.rnd;
        }

        foreach (GameObject t in SpawnedStuffs)
        {
            Destroy(t);
        }

        SpawnedStuffs.Clear();

        objsToSpawn.Clear();

        // Offset of this chunk in the generator's local space, added to each vertex's x and z so
        // the noise depends on position relative to the generator rather than to this chunk.
        Vector3 difpos = rnd.transform.InverseTransformPoint(transform.position);

        foreach (Vector3 vertex in vertices)
        {
            Spawn(new Vector2(vertex.x + difpos.x, vertex.z + difpos.z), transform.TransformPoint(vertex));
        }

        allCalc = true;
    }

    /// <summary>
    /// Takes the oldest queued item on each call; an empty queue counts as finished only once
    /// BeginSpawn has set allCalc.
    /// </summary>
    public void Spawn()
    {
        if (objsToSpawn.Count > 0)
        {
            allSpawned = false;
            Spawn(objsToSpawn[0]);
            objsToSpawn.RemoveAt(0);
        }
        else
        {
            if (allCalc)
            {
                allSpawned = true;
            }
        }
    }

    public void Spawn(tospawn s)
    {
        GameObject g = Instantiate(s.prefab, transform.TransformPoint(s.pos), s.rot, transform);

        SpawnedStuffs.Add(g);

        rnd.SpawnedStuffs.Add(g.transform);
    }

    public void Spawn(Vector2 v, Vector3 pos)
    {
        float _perlinOffset = rnd.FSeed * 0.26f;
        
        // Only samples below rnd.maxC spawn anything, so maxC acts as a density threshold.
        float perlin = Mathf.PerlinNoise(_perlinOffset + v.x * 367.125f, _perlinOffset + v.y * 367.125f);

        if (perlin < rnd.maxC)
        {
            float perlin1 = rnd.FSeed * 0.395f;

            float perlin12 = Mathf.PerlinNoise(perlin1 + v.x * 7367.125f, perlin1 + v.y * 7367.125f);

            int totalChances = 0;

            foreach (newMapRandomGenerator.newSpawnable s in rnd.SpawnableObjects)
            {
                totalChances += s.chance;
            }

            float chanced = 0;

            // Weighted pick over cumulative bands: chances 1 and 3 give bands ending at 0.25 and
            // 1.0, so perlin12 = 0.4 picks the second, and a value at or above 1 picks nothing.
            foreach (newMapRandomGenerator.newSpawnable s in rnd.SpawnableObjects)
            {
                float chance = ((float)s.chance / (float)totalChances);

                if (perlin12 < chanced + chance)
                {
                    // Yaw maps perlin from 0..maxC onto 0..360, so 0.1 with maxC 0.4 gives 90
                    // degrees; position is kept chunk-local until instantiation.
                    objsToSpawn.Add(new tospawn(s.prefab, transform.InverseTransformPoint(pos), Quaternion.Euler(0, Mathf.InverseLerp(0, rnd.maxC, perlin) * 360, 0)));
                    return;
                }

                chanced += chance;
            }
        }
    }

    public class tospawn
    {
        public GameObject prefab;

        public Vector3 pos;

        public Quaternion rot;

        public tospawn(GameObject pG, Vector3 pPos, Quaternion pQ)
        {
            prefab = pG;
            pos = pPos;
            rot = pQ;
        }
    }
}
