/*
 * Places buildings beside generated roads and builds them lazily around the generation centres.
 * FStart must run first: it destroys earlier builds, resets the chunk tables, picks the building
 * list, caches each building's ground radius and, for generator 0, adds the start house. A road is
 * turned into points only when PoisNear or Upd first looks near it, and TakeRoad hands each point
 * to Add, which files it by chunk and attaches its saved state. PoisNear and the static
 * TerrainAlignsValue let the terrain height follow the points' ground, while Upd builds unbuilt
 * points near each genAround and switches built ones on or off by distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Points of interest (itemdatabase's buildings, poiScript prefabs) along the roads of roadGenScript. Each road gets its
// points from the seed and the road alone, so the same seed gives the same points whatever order the roads are made in.
// They are kept in chunks (chunkSize) by their position id, the key the save and the multiplayer sync use; the points
// near a genAround are built, the far ones are switched off (their state stays for the save).
public class poiGenScript : MonoBehaviour
{
    public mapSettingScript mapSetting;
    public terrainGenSettings setting;
    public int poigenid;
    public int seed;
    public bool started;

    /// <summary>
    /// Side of a chunk in metres; FStart raises it to at least 10, since ChunkDist and PoisNear
    /// divide by it.
    /// </summary>
    public float chunkSize = 500f;
    /// <summary>
    /// Points are built within this many chunks of a genAround and stay active up to one chunk
    /// farther, so a building at the edge is not built and hidden at once.
    /// </summary>
    public int chunkRadius = 1;
    /// <summary>
    /// Mean gap along a road between candidates; each gap is drawn between 0.75 and 1.25 times
    /// this, and FStart raises it to at least 10 so the road walk cannot crowd candidates together.
    /// </summary>
    public float spacing = 250f;
    public float chance = 0.35f;
    /// <summary>
    /// No candidate lies within this many metres of either end of a road.
    /// </summary>
    public float endMargin = 80f;
    /// <summary>
    /// Clear ground between the road's edge and the edge of a building's ground radius.
    /// </summary>
    public float roadGap = 4f;
    /// <summary>
    /// alignRadius is the ground radius used when a building has no markers or no prefab;
    /// alignFalloff is the width over which the terrain blends back from a point's ground.
    /// </summary>
    public double alignRadius = 15d;
    public double alignFalloff = 20d;
    public List<spawnable> spawnables = new List<spawnable>();

    public Dictionary<Vector3d, chunkClass> chunks;
    /// <summary>
    /// Each road is taken once, however many lookups reach it.
    /// </summary>
    HashSet<roadGenScript.roadClass> roadsDone;
    List<poiClass> built;
    Dictionary<int, double> radiusOf;
    /// <summary>
    /// Serialises PoisNear and Upd, which both take roads and add points to chunks.
    /// </summary>
    object lk;

    [Serializable]
    public class spawnable
    {
        public int id;
        /// <summary>
        /// Weight in the draw; zero or negative weights are never picked.
        /// </summary>
        public int chance = 1;
    }

    public class chunkClass
    {
        public Vector3d pos;
        public Dictionary<Vector3d, poiClass> pois = new Dictionary<Vector3d, poiClass>();
    }

    public class poiClass
    {
        public int prefabId;
        /// <summary>
        /// posID is the position rounded to centimetres with y 0, the key in its chunk and in the
        /// save; pos adds the terrain height.
        /// </summary>
        public Vector3d posID;
        public Vector3d pos;
        public float rot;
        public double alignRadius;
        public double alignFalloff;
        public bool spawnedFixed;
        public bool spawnedItems;
        public poiScript pobj;
        public GameObject obj;
        public save_poi saved;
    }

    public class alignValue
    {
        public double height;
        public double lerp;
    }

    public void FStart(mapSettingScript _mapSetting, int _id)
    {
        mapSetting = _mapSetting;
        poigenid = _id;
        seed = _mapSetting.seed;
        setting = _mapSetting.terrainGenSettings != null && _mapSetting.terrainGenSettings.Count > 0 ? _mapSetting.terrainGenSettings[0] : null;
        chunkSize = Mathf.Max(10f, chunkSize);
        spacing = Mathf.Max(10f, spacing);

        // Buildings from an earlier FStart are destroyed, so a restart does not leave them
        // standing untracked.
        if (built != null)
        {
            foreach (var p in built)
            {
                if (p.obj != null) Destroy(p.obj);
            }
        }
        lk = new object();
        chunks = new Dictionary<Vector3d, chunkClass>();
        roadsDone = new HashSet<roadGenScript.roadClass>();
        built = new List<poiClass>();
        radiusOf = new Dictionary<int, double>();

        // The buildings to choose from: all of itemdatabase's but the error one and the start house.
        if (spawnables == null) spawnables = new List<spawnable>();
        if (spawnables.Count == 0 && itemdatabase.s != null && itemdatabase.s.pois != null)
        {
            for (int i = 2; i < itemdatabase.s.pois.Length; i++)
            {
                if (itemdatabase.s.pois[i] != null) spawnables.Add(new spawnable { id = i, chance = 1 });
            }
        }
        foreach (var sp in spawnables)
        {
            // Cached, because PrefabRadius walks the prefab's children while TakeRoad needs a
            // radius for every point.
            radiusOf[sp.id] = PrefabRadius(sp.id);
        }
        started = true;

        // The start house (pois[1], whose fixedSpawnScript holds the start car) stands at the map's start point.
        if (_id == 0 && itemdatabase.s != null && itemdatabase.s.pois != null && itemdatabase.s.pois.Length > 1 && itemdatabase.s.pois[1] != null)
        {
            // At the single-player start, or the global origin without one; rounded like road
            // points so the save finds it again.
            Vector3d at = _mapSetting.singlePlayerStart != null ? mainscript.GlobalFromUnityPos(_mapSetting.singlePlayerStart.position) : new Vector3d(0d, 0d, 0d);
            var home = new poiClass { prefabId = 1, posID = new Vector3d(Math.Round(at.x, 2), 0d, Math.Round(at.z, 2)), alignRadius = PrefabRadius(1), alignFalloff = alignFalloff };
            home.pos = home.posID;
            home.pos.y = setting != null ? setting.Height(home.posID) : 0d;
            Add(home);
        }
    }

    // How far the building's ground reaches: its terrainHeightAlignToBuildingScript markers, or alignRadius.
    double PrefabRadius(int _id)
    {
        GameObject prefab = itemdatabase.s != null ? itemdatabase.s.Building(_id) : null;
        if (prefab == null) return alignRadius;
        // Each marker adds its horizontal distance from the prefab's root plus its larger
        // horizontal half-extent: a marker 3 m across and 4 m along from the root with half-extent
        // 2 gives 5 + 2 = 7.
        double r = 0d;
        Vector3 root = prefab.transform.position;
        foreach (var a in prefab.GetComponentsInChildren<terrainHeightAlignToBuildingScript>(true))
        {
            var ren = a.GetComponentInChildren<Renderer>(true);
            Vector3 c = a.transform.position;
            Vector3 e = a.transform.lossyScale * 0.5f;
            if (ren != null && ren.bounds.extents != Vector3.zero)
            {
                c = ren.bounds.center;
                e = ren.bounds.extents;
            }
            var off = new Vector2(c.x - root.x, c.z - root.z);
            r = Math.Max(r, off.magnitude + Math.Max(Math.Abs(e.x), Math.Abs(e.z)));
        }
        return r > 0d ? r : alignRadius;
    }

    Vector3d ChunkKey(Vector3d _gpos)
    {
        return mainscript.GetChunkPos(_gpos, chunkSize);
    }

    // The points along one road: every spacing metres (away from its ends, where roads meet) a point by chance, on
    // either side; everything drawn from a System.Random seeded by the map seed and the road's chunk and number.
    void TakeRoad(roadGenScript.roadClass _road)
    {
        if (roadsDone.Contains(_road)) return;
        // Marked before the bone check, so a road too short for points is still looked at only
        // once.
        roadsDone.Add(_road);
        if (_road.bones.Count < 2) return;
        int total = 0;
        foreach (var sp in spawnables) total += Math.Max(0, sp.chance);
        if (total <= 0) return;

        // The road's own chunk and number, with the map seed and this generator's id, fix the
        // draws, so they do not depend on which roads were taken before.
        var rnd = new System.Random(roadGenScript.SeedAt(seed + poigenid * 7919, _road.cx, _road.cz, 100 + _road.id));
        double length = 0d;
        for (int i = 0; i + 1 < _road.bones.Count; i++) length += Flat(_road.bones[i + 1] - _road.bones[i]);

        // The first candidate falls between endMargin and endMargin + spacing from the road's
        // start.
        double along = 0d, next = endMargin + rnd.NextDouble() * spacing;
        var single = new List<roadGenScript.roadClass> { _road };
        for (int i = 0; i + 1 < _road.bones.Count; i++)
        {
            Vector3d a = _road.bones[i], b = _road.bones[i + 1];
            double seg = Flat(b - a);
            // Stops at the segment's end and endMargin short of the road's end; zero-length
            // segments are skipped, which also keeps the division below safe.
            while (seg > 0d && next <= along + seg && next <= length - endMargin)
            {
                // All four draws come before the chance test, so each candidate uses the same
                // draws whether kept or not.
                double roll = rnd.NextDouble();
                int side = rnd.Next(2) == 0 ? -1 : 1;
                int pick = rnd.Next(total);
                double t = (next - along) / seg;
                next += spacing * (0.75d + rnd.NextDouble() * 0.5d);
                if (roll >= chance) continue;

                // Cumulative weights: with weights 1 and 3, total 4, a pick of 0 takes the first
                // and 1 to 3 the second.
                int id = spawnables[0].id, acc = 0;
                foreach (var sp in spawnables)
                {
                    acc += Math.Max(0, sp.chance);
                    if (pick < acc) { id = sp.id; break; }
                }
                double radius = radiusOf.TryGetValue(id, out double rr) ? rr : alignRadius;
                double dx = (b.x - a.x) / seg, dz = (b.z - a.z) / seg;
                // With a road 8 m wide, a 4 m gap and a 15 m radius the building's centre sits 4 +
                // 4 + 15 = 23 m from the road's centre line.
                double offset = _road.width * 0.5d + roadGap + radius;
                // The side to the right of the road's direction is (dz, -dx).
                double px = a.x + (b.x - a.x) * t + dz * side * offset;
                double pz = a.z + (b.z - a.z) * t - dx * side * offset;

                var poi = new poiClass
                {
                    prefabId = id,
                    posID = new Vector3d(Math.Round(px, 2), 0d, Math.Round(pz, 2)),
                    alignRadius = radius,
                    alignFalloff = alignFalloff,
                    // Facing the road.
                    rot = (float)(Math.Atan2(-dz * side, dx * side) * 180d / Math.PI),
                };
                poi.pos = poi.posID;
                // The height is sampled against this road alone.
                poi.pos.y = setting != null && setting.mapSetting != null ? setting.Height(poi.posID, single) : 0d;
                Add(poi);
            }
            along += seg;
        }
    }

    static double Flat(Vector3d _v)
    {
        return Math.Sqrt(_v.x * _v.x + _v.z * _v.z);
    }

    void Add(poiClass _poi)
    {
        Vector3d key = ChunkKey(_poi.posID);
        if (!chunks.TryGetValue(key, out var ch))
        {
            ch = new chunkClass { pos = key };
            chunks.Add(key, ch);
        }
        // A point already at this posID keeps its place, so the start house or a repeated point is
        // not added twice.
        if (ch.pois.ContainsKey(_poi.posID)) return;
        var data = savedatascript.s != null ? savedatascript.s.data : null;
        // Saved state for this generator, matched by posID, restores whether fixed things and
        // items were already spawned.
        if (data != null && data.pois != null && poigenid < data.pois.Length && data.pois[poigenid] != null
            && data.pois[poigenid].TryGetValue(_poi.posID, out save_poi sp) && sp != null)
        {
            _poi.saved = sp;
            _poi.spawnedItems = sp.spawnedItems;
            _poi.spawnedFixed = sp.spawnedFixed;
        }
        ch.pois.Add(_poi.posID, _poi);
    }

    void TakeRoadsNear(Vector3d _gpos, double _dist)
    {
        if (mapSetting == null || mapSetting.roadGens == null) return;
        foreach (var rg in mapSetting.roadGens)
        {
            if (rg == null) continue;
            foreach (var r in rg.RoadsNear(_gpos, _dist, false)) TakeRoad(r);
        }
    }

    // The points whose ground reaches within _dist of _gpos (horizontally).
    public List<poiClass> PoisNear(Vector3d _gpos, float _dist)
    {
        var list = new List<poiClass>();
        if (!started) return list;
        lock (lk)
        {
            // Roads up to a chunk beyond _dist are taken, so points set back from them are in the
            // chunks before the search.
            TakeRoadsNear(_gpos, _dist + chunkSize);
            // With _dist 100 and chunkSize 500, reach is 1 + 1 = 2, a 5 by 5 block of chunks.
            int reach = 1 + (int)Math.Ceiling(_dist / chunkSize);
            Vector3d c = ChunkKey(_gpos);
            for (int z = -reach; z <= reach; z++)
            {
                for (int x = -reach; x <= reach; x++)
                {
                    if (!chunks.TryGetValue(mainscript.GetChunkPos(c, x, z, chunkSize), out var ch)) continue;
                    foreach (var p in ch.pois.Values)
                    {
                        // Kept when the point's ground, building plus falloff, reaches within
                        // _dist.
                        if (Flat(p.pos - _gpos) <= _dist + p.alignRadius + p.alignFalloff) list.Add(p);
                    }
                }
            }
        }
        return list;
    }

    // How much the terrain at _gpos follows a point's ground (lerp 1 under the building, down to 0 at the falloff's end),
    // and to what height; null when no point reaches there.
    public static alignValue TerrainAlignsValue(Vector3d _gpos, List<poiClass> _pois)
    {
        alignValue best = null;
        if (_pois == null) return null;
        foreach (var p in _pois)
        {
            if (p == null) continue;
            double d = Flat(p.pos - _gpos);
            if (d >= p.alignRadius + p.alignFalloff) continue;
            // With radius 15 and falloff 20, a distance of 25 gives 0.5 and of 30 gives 0.25; the
            // Max guards a zero falloff.
            double l = d <= p.alignRadius ? 1d : 1d - (d - p.alignRadius) / Math.Max(0.001d, p.alignFalloff);
            // Smoothstep: 0.5 stays 0.5 and 0.25 becomes 0.15625, so the blend eases in and out.
            l = l * l * (3d - 2d * l);
            // The strongest pull wins; on a tie the earlier point stays.
            if (best == null || l > best.lerp)
            {
                best = new alignValue { height = p.pos.y, lerp = l };
            }
        }
        return best;
    }

    // _gradual: one building a frame (the game's Update); otherwise all at once (the loading UpdInstant).
    public void Upd(bool _gradual)
    {
        if (!started || mapSetting == null || mapSetting.genArounds == null) return;
        var around = new List<Vector3d>();
        foreach (var u in mapSetting.genArounds) around.Add(mainscript.GlobalFromUnityPos(u.upos));

        for (int i = 0; i < built.Count; i++)
        {
            var p = built[i];
            // Objects destroyed elsewhere leave the built list here.
            if (p.obj == null)
            {
                p.pobj = null;
                built.RemoveAt(i);
                i--;
                continue;
            }
            // Chunk distance is the larger of the rounded x and z chunk counts: 1300 m across with
            // 500 m chunks is round(2.6) = 3. With no genArounds it is int.MaxValue, so every
            // building is switched off.
            bool near = ChunkDist(mainscript.GlobalFromUnityPos(p.obj.transform.position), around) <= chunkRadius + 1;
            if (p.obj.activeSelf != near) p.obj.SetActive(near);
        }

        int budget = _gradual ? 1 : int.MaxValue;
        var todo = new List<poiClass>();
        lock (lk)
        {
            foreach (var g in around)
            {
                TakeRoadsNear(g, (chunkRadius + 1) * chunkSize);
                Vector3d c = ChunkKey(g);
                for (int z = -chunkRadius; z <= chunkRadius; z++)
                {
                    for (int x = -chunkRadius; x <= chunkRadius; x++)
                    {
                        if (!chunks.TryGetValue(mainscript.GetChunkPos(c, x, z, chunkSize), out var ch)) continue;
                        foreach (var p in ch.pois.Values)
                        {
                            // Overlapping genArounds can reach the same point; it is queued once.
                            if (p.obj == null && !todo.Contains(p)) todo.Add(p);
                        }
                    }
                }
            }
        }
        // Built outside the lock; a point not built this call stays unbuilt and is queued again by
        // a later Upd.
        foreach (var p in todo)
        {
            if (budget-- <= 0) break;
            Build(p);
        }
    }

    int ChunkDist(Vector3d _gpos, List<Vector3d> _around)
    {
        int best = int.MaxValue;
        foreach (var g in _around)
        {
            best = Math.Min(best, (int)Math.Max(Math.Abs(Math.Round((_gpos.x - g.x) / chunkSize)), Math.Abs(Math.Round((_gpos.z - g.z) / chunkSize))));
        }
        return best;
    }

    void Build(poiClass _poi)
    {
        GameObject prefab = itemdatabase.s != null ? itemdatabase.s.Building(_poi.prefabId) : null;
        // Without a prefab the point stays unbuilt and is tried again on the next Upd.
        if (prefab == null) return;
        GameObject g = Instantiate(prefab, mainscript.UnityPosFromGlobal(_poi.pos), Quaternion.Euler(0f, _poi.rot, 0f));
        if (g.GetComponent<visszarako>() == null)
        {
            g.AddComponent<visszarako>().dontlookUnderMap = true;
        }
        _poi.obj = g;
        built.Add(_poi);
        _poi.pobj = g.GetComponentInChildren<poiScript>(true);
        if (_poi.pobj != null)
        {
            // Started with its position id first, then given its saved state, so SpawnStuff sees
            // what was already spawned.
            _poi.pobj.FStart(poigenid, _poi.posID);
            if (_poi.saved != null)
            {
                _poi.saved.Load(_poi);
            }
            _poi.pobj.SpawnStuff(_poi);
        }
        else
        {
            // A building without a poiScript has nothing to spawn, so both spawns count as done.
            _poi.spawnedFixed = _poi.spawnedItems = true;
        }
    }
}
