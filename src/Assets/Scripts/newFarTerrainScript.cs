/*
 * Keeps a 3x3 grid of far terrain tiles around the player. upd queues all nine tiles at new
 * positions, a background thread builds their meshes through nrmg and lowers vertices near the
 * player, and Update uploads finished meshes into the MeshFilters. Per tile, g marks a wanted
 * mesh, pending marks a request not yet picked up, and g2 marks an uploaded result; all three are
 * shared under syncLock.
 */
using System.Threading;
using UnityEngine;

public class newFarTerrainScript : MonoBehaviour
{
    public float fromPlayerDist;

    public float nearDownPush;

    public Transform parent;

    public newNewRandomMapGen nrmg;

    public GameObject prefab;

    public Transform[] T;

    public bool[] g;

    public bool[] g2;

    public newNewRandomMapGen.MeshToGenerate[] m;

    public Vector3[] V;

    public Vector3[] V2;

    public MeshFilter[] mf;

    public float farViewDistance;

    public int resolution;

    float gridSize;

    float halfGridSize;

    float Rresolution;

    float vertexDist;

    Thread TH1;

    private volatile bool stopThread;

    private readonly object syncLock = new object();

    private bool[] pending;

    public int szam;

    public bool moved;

    private bool inited;

    void Start()
    {
        if(!inited)
            InitTerrains();
    }

    public void Init()
    {
        // Init alters resolution and fromPlayerDist in place, so it runs once, through
        // InitTerrains. E.g. farViewDistance 3000 and resolution 300 give tiles 2000 wide, with
        // 100 vertices a side spaced 2000/99 apart.
        resolution /= 3;
        
        gridSize = farViewDistance / 3f * 2f;
        
        halfGridSize = gridSize * 0.5f;
        
        Rresolution = 1f / resolution;
        
        vertexDist = gridSize / ((float)resolution - 1f);        

        // Squared to match the sqrMagnitude comparison in the worker.
        fromPlayerDist *= fromPlayerDist;
    }

    public void InitThreads()
    {
        TH1 = new Thread(MasikMag);
        TH1.Start();
    }

    public void MasikMag()
    {
        while (!stopThread)
        {
            for (int i = 0; i < 9; i++)
            {
                bool run;
                Vector3 pos = Vector3.zero;
                lock (syncLock)
                {
                    run = g[i];
                    if (run)
                    {
                        pos = V2[i];
                        // If upd sets this again while the mesh is being built, the result below
                        // is discarded and g stays true, so the tile is rebuilt at the new
                        // position.
                        pending[i] = false;
                    }
                }
                if (run)
                {
                    szam++;
                    newNewRandomMapGen.MeshToGenerate mesh = nrmg.GenerateOne(resolution, vertexDist, halfGridSize, Rresolution, pos);
                    for (int d = 0; d < mesh.v.Length; d++)
                    {
                        float magn = Vector3.ProjectOnPlane(mesh.p + mesh.v[d] - nrmg.playerPos, Vector3.up).sqrMagnitude;

                        if (magn < fromPlayerDist)
                        {
                            // The push scales linearly in squared distance, full at the player and
                            // zero at the edge; with fromPlayerDist 10000, a vertex at 2500 sinks
                            // by 0.75 * nearDownPush.
                            mesh.v[d] += Vector3.down * nearDownPush * Mathf.InverseLerp(fromPlayerDist, 0f, magn);
                        }
                    }

                    lock (syncLock)
                    {
                        if (!pending[i])
                        {
                            m[i] = mesh;
                            g[i] = false;
                        }
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        // The worker checks this only between passes over the nine tiles.
        stopThread = true;
    }

    void Update()
    {
        if (moved)
        {
            lock (syncLock)
            {
                for (int i = 0; i < 9; i++)
                {
                    if (!g[i] && !g2[i])
                    {
                        nrmg.UpdMesh(mf[i], m[i]);

                        g2[i] = true;
                        // Uploads at most one mesh per frame.
                        break;
                    }
                }

                if(!g[8] && g2[8])
                {
                    moved = false;
                }
            }
        }
    }

    public void upd()
    {
        if (!enabled) return;
        if (!inited)
            InitTerrains();

        moved = true;

        lock (syncLock)
        {
            for (int i = 0; i < 9; i++)
            {
                V2[i] = nrmg.playerPos + V[i];
                pending[i] = true;
                g[i] = true;
                g2[i] = false;
            }
        }
    }

    public void InitTerrains()
    {
        // Set first so that upd, called at the end, does not re-enter this method.
        inited = true;

        Init();

        V = new Vector3[9];
        V2 = new Vector3[9];
        g = new bool[9];
        g2 = new bool[9];
        pending = new bool[9];
        m = new newNewRandomMapGen.MeshToGenerate[9];

        V[0] = new Vector3(-gridSize, 0f, gridSize);
        V[1] = new Vector3(0f, 0f, gridSize);
        V[2] = new Vector3(gridSize, 0f, gridSize);
        V[3] = new Vector3(-gridSize, 0f, 0f);
        V[4] = new Vector3(0f, 0f, 0f);
        V[5] = new Vector3(gridSize, 0f, 0f);
        V[6] = new Vector3(-gridSize, 0f, -gridSize);
        V[7] = new Vector3(0f, 0f, -gridSize);
        V[8] = new Vector3(gridSize, 0f, -gridSize);

        for (int i = 0; i < 9; i++)
        {
            // T needs at least nine entries; index 4 is the centre, 0-2 lie at +z and 6-8 at -z.
            T[i].localPosition = V[i];
        }

        InitThreads();

        upd();
    }
}
