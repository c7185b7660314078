/*
 * Works out where decoration prefabs go on terrain vertices. NewTerrain queues a terrain's
 * position, vertex array and parent; masik loops without end, takes the first queued terrain, runs
 * CalcStuff on each vertex and then dequeues it. CalcStuff does not create objects: it uses two
 * Perlin noise samples to decide whether something goes on a vertex and which prefab by weight,
 * and appends a computed record to kesz. Spawn turns one such record into an instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System.Threading;

public class stuffSpawnOnTerrain : MonoBehaviour {
    public randomNoiseScript rns;
    public newNewRandomMapGen rnd;
    public float destroyDist;
    public float maxChance;
    [System.Serializable]
    public class newSpawnable {
        public GameObject prefab;
        public int chance;
    }
    public List<newSpawnable> SpawnableObjects;

    public Thread th;

    [System.Serializable]
    public class computed {
        public GameObject prefab;
        public Vector3 pos;
        public Quaternion rot;
        public Transform parent;

        public computed(GameObject pPrefab, Vector3 pPos, Quaternion pRot, Transform pParent) {
            prefab = pPrefab;
            pos = pPos;
            rot = pRot;
            parent = pParent;
        }
    }

    public List<computed> kesz;

    [System.Serializable]
    public class cterrain {
        public Vector3 p;
        public Vector3[] v;
        public Transform parent;

        public cterrain(Vector3 pP, Vector3[] pV, Transform pParent) {
            p = pP;
            v = pV;
            parent = pParent;
        }
    }

    public List<cterrain> terrains;

    public float fs;

    public void NewTerrain(Vector3 p, Vector3[] v, Transform parent) {
        terrains.Add(new cterrain(p, v, parent));
    }

    public void Spawn(computed p) {
        Instantiate(p.prefab, p.pos, p.rot, p.parent);
    }

    public void masik() {
        while (true) {
            if (terrains.Count > 0) {
                Thread.Sleep(10);
                foreach (Vector3 v in terrains[0].v) {
                    // Vertices are stored relative to the terrain, so the terrain position is
                    // added to get the point used for noise and placement.
                    CalcStuff(v + terrains[0].p, terrains[0].parent);
                }
                // The terrain leaves the queue only after every one of its vertices has been
                // evaluated.
                terrains.RemoveAt(0);
            }
        }
    }

    public void CalcStuff(Vector3 v, Transform t) {
        // The first noise sample, seeded by fs, only decides whether anything spawns here: values
        // below maxChance go on.
        float s = Mathf.PerlinNoise(fs + v.x * 367.125f, fs + v.y * 367.125f);

        if (s < maxChance) {
            float _seed2 = rns.FSeed * 0.395f;
            // A second sample at a much higher frequency and a different seed offset picks which
            // prefab, so the choice is not tied to the spawn decision.
            float _s2 = Mathf.PerlinNoise(_seed2 + v.x * 7367.125f, _seed2 + v.y * 7367.125f);
            int maxchance = 0;
            foreach (newSpawnable ns in SpawnableObjects) {
                maxchance += ns.chance;
            }
            float lastMax = 0f;
            foreach (newSpawnable ns in SpawnableObjects) {
                // Each prefab owns a slice of 0 to 1 sized by its share of the total chance; with
                // chances 1 and 3 the slices are 0 to 0.25 and 0.25 to 1, so _s2 of 0.5 picks the
                // second. A value not below 1 matches no slice and adds nothing.
                float v0 = (float) ns.chance / (float) maxchance;
                if (_s2 < lastMax + v0) {
                    // Yaw comes from s scaled against the total chance: with a total of 4 and s of
                    // 0.2 the angle is 0.05 times 360, or 18 degrees.
                    kesz.Add(new computed(ns.prefab, v, Quaternion.Euler(0f, Mathf.InverseLerp(0f, maxchance, s) * 360f, 0f), t));
                    break;
                }
                lastMax += v0;
            }
        }
    }
}
