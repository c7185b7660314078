/*
 * Streams square terrain tiles around each point in mapSetting.genArounds. FStart precomputes a
 * disc of tile offsets and reusable vertex buffers. CheckPlace lists the tile coordinates that are
 * needed, CheckRemove lists built tiles that are no longer needed, and Upd works through these
 * lists a little on each call. GenerateTileMesh samples heights from terrainGenSettings, including
 * road and POI influence, on a grid one vertex wider than the tile on each side. PlaceMesh wraps
 * the result in a newTerrainTileScript stored in terrains under its coordinate. In useAsync2 mode
 * a background task fills toGen under genLock while the main thread places queued tiles.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;

public class terrainGenScript : MonoBehaviour
{
    CancellationTokenSource token;
    System.Random rnd=new System.Random();

    public int layer;
    public mapSettingScript mapSetting;
    public terrainGenSettings setting;

    public float drawDistance;
    public float tileSize;
    public int resolution;
    public Material material;
    public bool isDistantTerrain;
    public bool hasCollider;
    public bool destroyMesh;
    public bool roadAffectsThis;
    public bool poiAffectsThis;

    public ReflectionProbeUsage reflection;
    public ShadowCastingMode shadow;

    public string terrainName;
    
    public int seed;

    public Transform parent;

    public List<Vector3d> request;
    /// <summary>
    /// Built tiles keyed by snapped global coordinate; a key here means the tile counts as present
    /// for placing and removal.
    /// </summary>
    public Dictionary<Vector3d, newTerrainTileScript> terrains;

    /// <summary>
    /// Offsets from a snapped centre to every tile within drawDistance, sorted nearest first.
    /// </summary>
    public List<Vector3> sampleCoords;
    public List<Vector3d> coordsNeeded;
    public List<Vector3d> coordsToRemove;
    
    public int tileDist;
    public int tileBorderSize;
    public int tileCount;
    
    Vector3 coordsOffset;
    
    Vector3d currentp;

    /// <summary>
    /// Countdown in the synchronous mode: even values place, odd values remove, and below zero it
    /// resets to 8 and rebuilds both lists, giving 5 place and 4 remove steps per 9 calls.
    /// </summary>
    int control;
    bool running;
    /// <summary>
    /// Guards coordsNeeded, coordsToRemove, terrains and toGen, which the background pass and Upd
    /// both touch.
    /// </summary>
    readonly object genLock = new object();

    bool control2;
    /// <summary>
    /// Meshes finished by the background pass and waiting for the main thread to turn them into
    /// tiles.
    /// </summary>
    public List<tileData> toGen;


    public bool skipThisCoord;

    public void Upd()
    {
        // When disabled, or when this is distant terrain and far terrain is off in settings,
        // nothing is needed, so every built tile is queued and removed one per call.
        if (!isActiveAndEnabled || (isDistantTerrain && !settingsscript.s.S.BFarTerrain))
        {
            lock (genLock)
            {
                coordsNeeded.Clear();
                CheckRemove();
                DoRemove();
            }
            return;
        }
        if(mapSetting.useAsync2)
            {
                lock (genLock)
                {
                // Calls alternate between placing one queued mesh and removing one stale tile,
                // spreading object creation and destruction over frames.
                if(control2)
                {
                    if(toGen.Count>0)
                    {
                    Debug.Log(toGen[0].coord.y);
                        PlaceMesh(toGen[0].coord, toGen[0].mesh);
                        toGen.RemoveAt(0);
                    }
                    
                }else
                {
                    DoRemove();
                }
                }
                control2 = !control2;

                // The running flag allows only one background pass at a time, which
                // GenerateTileMesh needs because it writes into shared instance buffers and
                // counters.
                if(!running)
                {
                    running=true;
                    CheckAndGen();
                }
            }else
        {
            if (control % 2 == 0)
            {
                DoPlace();
            }
            else
            {
                DoRemove();
            }
            control--;
            if (control < 0)
            {
                control = 8;
                CheckPlace();
                CheckRemove();
            }
        }
        
    }

    private async void CheckAndGen()
    {
        try
        {
            await Task.Run(()=>
            {
                DoCheckAndGen();
                return;
            });
        }
        finally
        {
            // The finally block clears the flag even if the pass throws, so a later Upd can start
            // a new pass.
            running=false;
        }
    }

    void DoCheckAndGen()
    {
        List<Vector3d> needed;
        // Needed coordinates are copied under the lock so that mesh generation can run outside it
        // without blocking the main thread.
        lock (genLock)
        {
            CheckPlace();
            CheckRemove();
            needed = new List<Vector3d>(coordsNeeded);
        }

        for (int i = 0; i < needed.Count; i++)
        {
            bool need;
            lock (genLock)
            {
                // A coordinate is skipped if it is already built or already queued, which keeps
                // duplicates out of toGen and out of terrains.Add.
                need = !terrains.ContainsKey(needed[i])&&!ToGenContains(needed[i]);
            }
            if (need)
            {
                tileData data = new()
                {
                    coord = needed[i],
                    mesh = GenerateTileMesh(needed[i])
                };
                lock (genLock)
                {
                    toGen.Add(data);
                }
            }
        }
        running=false;
    }

    /// <summary>
    /// Compares the coordinate component by component against every queued entry; the cost is
    /// linear in the queue length.
    /// </summary>
    bool ToGenContains(Vector3d _coord)
    {
        for(int i =0; i < toGen.Count; i++)
        {
            if(toGen[i].coord.x == _coord.x && toGen[i].coord.y == _coord.y && toGen[i].coord.z == _coord.z)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds at most one tile per call: coordsNeeded is ordered nearest first and the loop stops
    /// at the first coordinate Tile actually starts.
    /// </summary>
    void DoPlace()
    {
        for (int i = 0; i < coordsNeeded.Count; i++)
        {
            skipThisCoord = false;
            // A coordinate waits while any road generator reports its roads at that place as not
            // done.
            if(roadAffectsThis && setting.mapSetting.roadGens != null)
            {
                for(int m = 0; m < setting.mapSetting.roadGens.Count; m++)
                {
                    if(!setting.mapSetting.roadGens[m].RoadsDoneAtPlace(coordsNeeded[i]))
                    {
                        skipThisCoord = true;
                    }
                }
            }
            if(!skipThisCoord)
                if (Tile(coordsNeeded[i], false, mapSetting.useAsync))
                {
                    break;
                }
        }
    }
    /// <summary>
    /// Removes only the first listed tile per call to limit destruction work per frame.
    /// </summary>
    void DoRemove()
    {
        if (coordsToRemove.Count > 0)
        {
            Remove(coordsToRemove[0]);
            coordsToRemove.RemoveAt(0);
        }
    }


    void CheckPlace()
    {
        coordsNeeded.Clear();

        foreach (var u in mapSetting.genArounds)
        {
            // Snaps each generator position to the tile grid with height zero, so tile keys depend
            // only on x and z.
            currentp = mainscript.Snap(mainscript.GlobalFromUnityPos(u.upos), tileSize);
            currentp.y = 0;
            foreach (var p in sampleCoords)
            {
                // Overlapping generators can add the same coordinate more than once; the duplicate
                // is dropped later because Tile and DoCheckAndGen skip coordinates already
                // present.
                coordsNeeded.Add(currentp + p);
            }
        }
    }

    void CheckRemove()
    {
        coordsToRemove.Clear();

        foreach (var t in terrains)
        {
            // List.Contains is a linear search, so this check costs the number of built tiles
            // times the number of needed coordinates.
            if (!coordsNeeded.Contains(t.Key))
            {
                coordsToRemove.Add(t.Key);
            }
        }
    }

  
    public void Restart()
    {
        FStart(mapSetting);
    }

    /// <summary>
    /// Resets the whole generator: it destroys existing tiles and their parent object, then
    /// recomputes mesh sizes and the sample disc from tileSize, resolution and drawDistance.
    /// </summary>
    public void FStart(mapSettingScript _mapSetting)
    {
        token = new CancellationTokenSource();
        
        coordsNeeded=new List<Vector3d>();
        coordsToRemove=new List<Vector3d>();

        toGen=new List<tileData>();
        
        mapSetting = _mapSetting;

        if (terrains != null)
        {
            foreach (var t in terrains)
            {
                if(t.Value!=null)
                    Destroy(t.Value.gameObject);
            }
        }
        terrains = new Dictionary<Vector3d, newTerrainTileScript>();

        if (parent != null)
        {
            Destroy(parent.gameObject);
        }
        parent = new GameObject().transform;
        parent.name = terrainName+"Parent";

        seed = mapSetting.seed;
        // Half a tile back on x and z, so each tile's mesh is centred on its coordinate.
        offset = new Vector3(-1f, 0, -1f)*tileSize*0.5f;
        vertexNum = resolution * resolution;
        // resolution vertices span tileSize. For example, resolution 5 and tileSize 100 give a
        // spacing of 25, 25 vertices and 4*4*2*3 = 96 triangle indices.
        vertexDist = tileSize / (resolution - 1);
        triangleNum = ((resolution - 1) * (resolution - 1) * 2 * 3);

        // The extended grid adds one ring of vertices; with resolution 5 it has 7*7 = 49 vertices
        // and 6*6*6 = 216 indices.
        vertexNum2 = (resolution+2) * (resolution+2);
        triangleNum2 = ((resolution + 1) * (resolution + 1) * 2 * 3);
        
        v=new Vector3[vertexNum];
        u=new Vector2[vertexNum];
        n=new Vector3[vertexNum];
        c=new Color[vertexNum];
        t=new int[triangleNum];

        v2=new Vector3[vertexNum2];
        n2=new Vector3[vertexNum2];
        t2 = new int[triangleNum2];

        
        sampleCoords = new List<Vector3>();

        // With drawDistance 250 and tileSize 100, tileDist is 3, so the candidate square is 7 by 7
        // tiles.
        tileDist = Mathf.CeilToInt(drawDistance / tileSize);
        tileBorderSize = tileDist * 2 + 1;
        tileCount = tileBorderSize * tileBorderSize;

        // For that example the offset is -400, so candidate x and z run from -400 to 200 in steps
        // of 100, and only points within drawDistance of the origin are kept.
        coordsOffset = new Vector3(-1f, 0, -1f) * (tileBorderSize * tileSize * 0.5f + tileSize * 0.5f);
        for (int z = 0; z < tileBorderSize; z++)
        {
            for (int x = 0; x < tileBorderSize; x++)
            {
                var a = new Vector3(x, 0, z)*tileSize + coordsOffset;
                if (a.magnitude <= drawDistance)
                {
                    sampleCoords.Add(a);
                }
            }
        }
        // Sorting by distance makes nearer tiles get placed first.
        sampleCoords = sampleCoords.OrderBy(x => x.magnitude).ToList();

       
    }

    /// <summary>
    /// Returns true only when a tile build was started, which DoPlace uses to stop after one tile.
    /// </summary>
    bool Tile(Vector3d _gpos, bool _regenIfExists, bool _async)
    {
        if(!_regenIfExists && terrains.ContainsKey(_gpos))
        {
            return false;
        }
        
        // Clears any existing tile at this coordinate before building, which matters when
        // _regenIfExists is true.
        Remove(_gpos);

        if(_async)
        {
            TileAsync(_gpos);
        }else
        {
            Tile(_gpos);
        }

        return true;
    }

    async void TileAsync(Vector3d _gpos)
    {
        var task = GenerateTileMeshAsync(_gpos);

        await task;

        PlaceMesh(_gpos, task.Result);
    }

    /// <summary>
    /// This method has no await, so GenerateTileMesh runs to completion on the calling thread
    /// before the task is returned.
    /// </summary>
    async Task<smesh> GenerateTileMeshAsync(Vector3d _gpos)
    {
        return GenerateTileMesh(_gpos);
    }

    void Tile(Vector3d _gpos)
    {
        PlaceMesh(_gpos, GenerateTileMesh(_gpos));
    }

    [Serializable]
    public struct smesh
    {
        public Vector3[] v;
        public int[] t;
        public Vector2[] u;
        public Vector3[] n;
        public Color[] c;
    }

    [Serializable]
    public struct tileData
    {
        public Vector3d coord;
        public smesh mesh;
    }

    void PlaceMesh(Vector3d _gpos, smesh _mesh)
    {
        var t = new GameObject().AddComponent<newTerrainTileScript>();
        terrain = t;
        t.gameObject.layer = layer;
        t.FStart(this);
        t.t.position = mainscript.UnityPosFromGlobal(_gpos);
        t.UpdMesh(MeshFromSmesh(_mesh));
        t.UpdPos(_gpos);
        // Dictionary.Add throws on a key that already exists, so callers must check terrains
        // first, as Tile and DoCheckAndGen do.
        terrains.Add(_gpos, t);
    }

    Mesh MeshFromSmesh(smesh _smesh)
    {
        var mesh = new Mesh
        {
            vertices = _smesh.v,
            triangles = _smesh.t,
            uv = _smesh.u,
            normals = _smesh.n,
            colors = _smesh.c
        };
        return mesh;
    }

    Vector3 offset;

    public float vertexDist;

    public int vertexNum;
    int triangleNum;

    int i;

    int i2;

    int d;
    int d2;

    Vector3 currentPos;
    int vertexNum2;
    int triangleNum2;

    Vector3[] v;
    int[] t;
    Vector3[] n;
    Vector2[] u;
    Color[] c;
    
    Vector3[] v2;
    int[] t2;
    Vector3[] n2;

    Vector3 triangleNormal;
    Vector3 vertexA;
    Vector3 vertexB;
    Vector3 vertexC;

    Vector3d currentGPos;

    newTerrainTileScript terrain;

    double ASD;

    int ASD2;

    smesh GenerateTileMesh(Vector3d _gpos)
    {
        smesh _mesh = default(smesh);

        d = 0;
        d2 = 0;


        // Roads and POIs near the tile are gathered once per tile, so each Height call only has to
        // consider these short lists.
        List<roadGenScript.roadClass> roadList = new List<roadGenScript.roadClass>();
        if(roadAffectsThis && setting.mapSetting.roadGens != null)
        {
            for(int ii = 0; ii < setting.mapSetting.roadGens.Count; ii++)
            {
                var rdl = setting.mapSetting.roadGens[ii].RoadsNear(_gpos, false);
                if(rdl!=null)
                {
                    roadList.AddRange(rdl);
                }
            }
        }

        List<poiGenScript.poiClass> poiList = new List<poiGenScript.poiClass>();
        if(poiAffectsThis && setting.mapSetting.poiGens != null)
        {
            for(int ii = 0; ii < setting.mapSetting.poiGens.Count; ii++)
            {
                var pol = setting.mapSetting.poiGens[ii].PoisNear(_gpos, tileSize);
                if(pol != null)
                {
                    poiList.AddRange(pol);
                }
            }
        }

        // Loops from -1 to resolution so the extra outer ring supplies the triangles of
        // neighbouring ground, letting edge normals match the adjacent tiles.
        for (int z = -1; z < resolution + 1; z++)
        {
            for (int x = -1; x < resolution + 1; x++)
            {
                // Index into the extended grid, which is resolution+2 wide, with x and z shifted
                // by one so -1 maps to 0.
                i2 = (x+1)+(z+1)*(resolution+2);

                currentPos = new Vector3(x, 0, z)*vertexDist+offset;
                currentGPos = _gpos + currentPos;
                currentGPos.y = setting.Height(currentGPos, roadList,poiList);

                currentPos.y = (float)currentGPos.y;

                v2[i2] = currentPos;

                // Each quad forms triangles (i, i+row, i+row+1) and (i+row+1, i+1, i); on flat
                // ground CalculateTriangleNormal gives (0,1,0) for this winding.
                if(x< resolution && z < resolution)
                {
                    t2[d2] = i2;
                    t2[d2+1] = i2 + (resolution + 2);
                    t2[d2+2] = i2 + (resolution + 2) + 1;
                    t2[d2+3] = i2 + (resolution + 2) + 1;
                    t2[d2+4] = i2 + 1;
                    t2[d2+5] = i2;
                    

                        d2 += 6;


                }

                // Only the inner resolution by resolution vertices become the visible mesh, and
                // they reuse the same height sample.
                if(x>= 0 && x< resolution && z>= 0 && z < resolution)
                {
                    i = x + z * resolution;

                    v[i] = currentPos;
                    // UVs run from 0 to 1 across the tile; with resolution 5, x = 2 gives u = 0.5.
                    u[i] = new Vector2((float)x / (resolution-1), (float)z / (resolution-1));
                        
                    
                    c[i] = setting.Biome(currentGPos, currentGPos.y);

                    if (x < resolution - 1 && z < resolution - 1)
                    {
                        t[d] = i;
                        t[d + 1] = i + resolution;
                        t[d + 2] = i + resolution + 1;
                        t[d + 3] = i + resolution + 1;
                        t[d + 4] = i + 1;
                        t[d + 5] = i;
                        d += 6;
                    }
                }
                
            }
        }

        for (int i = 0; i < n2.Length; i++)
        {
            n2[i] = Vector3.zero;
        }

        // Adds each face's unit normal to its three vertices, so after normalising, each vertex
        // normal is the unweighted average of its surrounding faces.
        for (int i = 0; i + 2 < t2.Length; i += 3)
        {
            vertexA = v2[t2[i]];
            vertexB = v2[t2[i + 1]];
            vertexC = v2[t2[i + 2]];
            
            triangleNormal = CalculateTriangleNormal(vertexA, vertexB, vertexC);
            
            n2[t2[i]] += triangleNormal;
            n2[t2[i + 1]] += triangleNormal;
            n2[t2[i + 2]] += triangleNormal;
        }
        
        for (int i = 0; i < n2.Length; i++)
        {
            n2[i] = n2[i].normalized;
        }



        // Copies the normals of the inner vertices, shifting each index by one row and one column
        // of the extended grid.
        for (int z = 1; z < resolution+1; z++)
        {
            for (int x = 1; x < resolution+1; x++)
            {
                n[(x -1) + (z -1) * resolution] = n2[x + (z) * (resolution + 2)];
            }
        }

        // The buffers are reused by the next call, so the mesh receives copies.
        _mesh.v = (Vector3[])v.Clone();
        _mesh.t = (int[])t.Clone();
        _mesh.u = (Vector2[])u.Clone();
        _mesh.n = (Vector3[])n.Clone();
        _mesh.c = (Color[])c.Clone();

        return _mesh;
    }
    /// <summary>
    /// A tile whose object is already gone is still dropped from the dictionary.
    /// </summary>
    void Remove(Vector3d _gpos)
    {
        if (terrains.ContainsKey(_gpos))
        {
            if (terrains[_gpos] != null)
            {
                terrains[_gpos].Destroy();
            }

            terrains.Remove(_gpos);
        }
    }
    
    /// <summary>
    /// Returns the unit normal of the triangle A, B, C from the cross product of AB and AC, so its
    /// direction follows the winding order.
    /// </summary>
    public static Vector3 CalculateTriangleNormal(Vector3 _vA, Vector3 _vB, Vector3 _vC)
    {
        Vector3 sideAB = _vB - _vA;
        Vector3 sideAC = _vC - _vA;
        return Vector3.Cross(sideAB, sideAC).normalized;
    }

    void OnDisable()
    {
        if (token != null)
        {
            token.Cancel();
        }
    }

    void OnApplicationQuit()
    {
        if (token != null)
        {
            token.Cancel();
        }
    }
}
