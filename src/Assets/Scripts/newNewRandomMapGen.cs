/*
 * Streams tiled terrain around the player using two worker threads and the main thread. Mag2 snaps
 * the player's local position to the grid, fills TerrainCoords with nearby tile centres sorted
 * nearest first, and sets mag2disable to hand the list over. Update then moves one missing
 * coordinate per frame into ToGenerate, and Mag3 turns each queued coordinate into vertex,
 * triangle and UV arrays in GenerateCache. Update applies one finished mesh per frame, either
 * instantiating a new tile or reusing the tile farthest from the player.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Threading;

public class newNewRandomMapGen : MonoBehaviour
{
    public stuffSpawnOnTerrain spawnScript;
    public newFarTerrainScript nfts;
    public Transform  parent;
    public randomNoiseScript rnd;
    public GameObject TerrainPrefab;
    public List<Transform> Terrains;
    public List<Vector3> TerrainCoords;
    public Vector3 playerPos;
    public Vector3 playerPos2;
    public Vector3 lastPlayerPos;
    public float gridSize;
    public int resolution;
    public int genDistance;
    public Thread TH2;
    public Thread TH3;
    /// <summary>
    /// Hand-off flag between Mag2 and Update. While it is false, Mag2 rebuilds TerrainCoords; while
    /// it is true, Update consumes the list. Update clears it only after the player has moved far
    /// enough and every queue is empty.
    /// </summary>
    public bool mag2disable;
    /// <summary>
    /// Compared against Dist, which returns a squared distance, so this value is in squared units;
    /// 2500 means 50 units.
    /// </summary>
    public float controlDist;
    /// <summary>
    /// Tile cap: with genDist2 = 3, up to (2*3)^2 = 36 tiles are instantiated before MoveTerrain
    /// starts recycling them.
    /// </summary>
    public int genDist2;
    float vertexDist;
    float Rresolution;
    float halfGridSize;
    public int nulla;
    private volatile bool threadsRunning = true;

    /// <summary>
    /// Finished meshes waiting for the main thread. Mag3 appends and Update removes, each under a
    /// lock on this list.
    /// </summary>
    public List<MeshToGenerate> GenerateCache;

    [Serializable]
    public class MeshToGenerate
    {
        public Vector3 p;
        public Vector3[] v;
        public int[] t;
        public Vector2[] u;

        public MeshToGenerate()
        {
        }

        public MeshToGenerate(Vector3 pPos, Vector3[] pV, int[] pT, Vector2[] pUv)
        {
            p = pPos; v = pV; t = pT; u = pUv;
        }
    }

    public List<Vector3> ToGenerate;

    /// <summary>
    /// Start runs Init first because Mag3's mesh generation uses the spacing Init computes.
    /// </summary>
    private void InitNewThreads()
    {
        TH2 = new Thread(Mag2);
        TH2.Start();
        TH3 = new Thread(Mag3);
        TH3.Start();
    }


    void Start()
        { Init(); 
          InitNewThreads();
        }
    void OnDestroy()
    {
        threadsRunning = false;
    }
    void Update()
    {
        if (mag2disable)
        {
            int a1 = 0;
            // Drops leading coordinates that already have a tile; a1 bounds the loop while the
            // list shrinks.
            while (TerrainCoords.Count > 0 && VanOlyan(TerrainCoords[0]) && a1 < TerrainCoords.Count)
            {
                ++a1;
                TerrainCoords.RemoveAt(0);
            }


            if (TerrainCoords.Count > 0)
            {
                // Only one coordinate per frame is handed to Mag3, so requests arrive nearest
                // first.
                if (!VanOlyan(TerrainCoords[0]))
                {
                    lock (ToGenerate) { ToGenerate.Add(TerrainCoords[0]); }
                }
                TerrainCoords.RemoveAt(0);
            }

            playerPos = transform.InverseTransformPoint(mainscript.s.player.transform.position);

            // Moving beyond controlDist refreshes the far terrain. Mag2 is re-enabled only once
            // the current batch is fully placed, so a new list is built only after the old one is
            // used up.
            if (Dist(playerPos, lastPlayerPos) > controlDist)
            {
                nfts.upd();
                if (TerrainCoords.Count<1 && ToGenerate.Count < 1 && GenerateCache.Count<1)
                {
                    lastPlayerPos = playerPos;
                    mag2disable = false;
                }
            }
        }

        lock (GenerateCache)
        {
        if (GenerateCache.Count > 0)
        {
            if (Terrains.Count<genDist2*2*genDist2*2)
            {  PlaceTerrain(GenerateCache[0]); }
            else
            {  MoveTerrain(GenerateCache[0]); }
            GenerateCache.RemoveAt(0);
        }
        }
    }

    public void PlaceTerrain(MeshToGenerate pM)
    {
        GameObject G = Instantiate(TerrainPrefab, transform.TransformPoint(pM.p), Quaternion.identity, parent);
        Terrains.Add(G.transform);
        UpdMesh(G.GetComponent<MeshFilter>(), pM);
    }

    /// <summary>
    /// Picks the tile whose world position has the greatest squared distance to the player, moves
    /// it to the new centre and replaces its mesh.
    /// </summary>
    public void MoveTerrain(MeshToGenerate pM)
    {
        float d = 0f;
        Transform k = null;
        for (int i = 0; i < Terrains.Count; ++i)
        {
            float t = Dist(Terrains[i].position, mainscript.s.player.transform.position);
            if (t > d)
            {
                d = t;
                k = Terrains[i];
            }
        }
        k.position = transform.TransformPoint(pM.p);
        UpdMesh(k.GetComponent<MeshFilter>(), pM);
    }

    public void spawnstuff(Vector3 p, Vector3[] v, Transform t)
    { spawnScript.NewTerrain(p, v, t); }

    public bool VanOlyan(Vector3 pV)
    {
        // Compares world positions with Unity's Vector3 equality, which tolerates only tiny float
        // differences, so a tile counts only when it sits on that grid point.
        bool b = false; Vector3 pos = transform.TransformPoint(pV);
        foreach (Transform t in Terrains)
        {
            if (t.position == pos)
            { b = true; break; }
        }
        return b;
    }

    public float Dist(Vector3 v1, Vector3 v2)
    { return (v1 - v2).sqrMagnitude; }

    public void Mag2()
    {
        while(threadsRunning)
        {
            if (!mag2disable)
            {
                // Rounds x and z to the nearest grid multiple; with gridSize 100, a player at x =
                // 260 snaps to 300.
                playerPos2 = new Vector3(Mathf.RoundToInt(playerPos.x / gridSize) * gridSize, 0f, Mathf.RoundToInt(playerPos.z / gridSize) * gridSize);

                TerrainCoords.Clear();
                for (int j = 0; j < genDistance * 2; ++j)
                {
                    for (int i = 0; i < genDistance * 2; ++i)
                    {
                        // Offsets run from -genDistance to genDistance-1 tiles. With genDistance 2
                        // and gridSize 100 the offsets are -200, -100, 0 and 100, giving a 4x4
                        // block.
                        Vector3 v1 = playerPos2 + new Vector3((i) * gridSize - genDistance * gridSize, 0, (j) * gridSize - genDistance * gridSize);
                        TerrainCoords.Add(v1);
                    }
                }
                // Bubble sort by squared distance to the snapped centre, so the nearest tiles come
                // first.
                for (int i = 0; i < TerrainCoords.Count - 1; ++i)
                {
                    for (int j = 1; j < TerrainCoords.Count - i; ++j)
                    {
                        if (Dist(TerrainCoords[j], playerPos2) < Dist(TerrainCoords[j - 1], playerPos2))
                        {
                            Vector3 tmp = TerrainCoords[j]; TerrainCoords[j] = TerrainCoords[j - 1]; TerrainCoords[j - 1] = tmp;
                        }
                    }
                }
                mag2disable = true;

            }
        }
        
    }

    public void Init()
    {
        // resolution vertices per side leave resolution-1 gaps spanning one gridSize; gridSize 100
        // with resolution 11 spaces vertices 10 units apart.
        Rresolution = 1f / resolution;
        vertexDist = gridSize / (resolution - 1);
        halfGridSize = gridSize * 0.5f;
    }


    public void Mag3()
    {
        while(threadsRunning)
        {
            if (ToGenerate.Count > 0)
            {
                Thread.Sleep(10);
                Vector3 next;
                // The coordinate is removed only after its mesh is cached. ToGenerate therefore
                // stays non-empty during generation, and Update's empty-queue check cannot
                // re-enable Mag2 mid-mesh.
                lock (ToGenerate) { next = ToGenerate[0]; }
                MeshToGenerate generated = GenerateOne( resolution,  vertexDist,  halfGridSize,  Rresolution, next);
                lock (GenerateCache) { GenerateCache.Add(generated); }
                lock (ToGenerate) { ToGenerate.RemoveAt(0); }
            }
        }
    }

    /// <summary>
    /// Builds a grid of resolution×resolution vertices centred on the tile origin. Heights come
    /// from rnd.Randomize using each vertex's local x and z plus the tile position, and the vertex
    /// index is row*resolution + column, with rows along z.
    /// </summary>
    public MeshToGenerate GenerateOne(int presolution, float pvertexDist, float phalfGridSize, float pRresolution, Vector3 pV)
    {
        MeshToGenerate MTG = new MeshToGenerate();
        MTG.p = pV;
        MTG.v = new Vector3[presolution * presolution]; MTG.t = new int[(presolution - 1) * (presolution - 1) * 2 * 3]; MTG.u = new Vector2[MTG.v.Length];
        int _i = 0; int _j = 0;
        for (int i = 0; i < presolution; ++i)
            for (int j = 0; j < presolution; ++j)
            {
                MTG.v[_i] = new Vector3(j * pvertexDist, 0f, i * pvertexDist) + new Vector3(-phalfGridSize, 0, -phalfGridSize);
                MTG.v[_i].y = rnd.Randomize(MTG.v[_i].x, MTG.v[_i].z, MTG.p);
                // UVs step by 1/resolution, so with resolution 5 they run from 0 to 0.8.
                MTG.u[_i] = new Vector2(pRresolution * j, pRresolution * i);
                if (j < presolution - 1 && i < presolution - 1)
                {
                    // Two triangles per quad, (i, i+res, i+res+1) and (i+res+1, i+1, i). The last
                    // row and column start no quad, which gives (res-1)^2*6 indices.
                    MTG.t[_j] = _i; MTG.t[_j + 1] = _i + presolution; MTG.t[_j + 2] = _i + presolution + 1; MTG.t[_j + 3] = _i + presolution + 1; MTG.t[_j + 4] = _i + 1; MTG.t[_j + 5] = _i;
                    _j += 6;
                }
                ++_i;
            }
        return MTG;
    }


    public void UpdMesh(MeshFilter F, MeshToGenerate pM)
    {
        // Destroys the tile's current mesh before assigning the new one, then points any
        // MeshCollider at the new mesh so collisions match the new shape.
        DestroyImmediate(F.mesh);
        Mesh mesh = new Mesh();
        mesh.vertices = pM.v;
        mesh.triangles = pM.t;
        mesh.uv = pM.u;
        mesh.RecalculateNormals();
        F.mesh = mesh;
        if (F.GetComponent<MeshCollider>() != null)
        { F.GetComponent<MeshCollider>().sharedMesh = F.mesh; }
    }

}
