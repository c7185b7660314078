/*
 * Tests of the world that build their scenes by hand instead of starting a game. MapScene
 * assembles the objects that map generation reaches, and Generate runs one seed through them and
 * writes the roads and points of interest as invariant-culture text, so that two runs compare as
 * plain strings. QuakeBsp writes a minimal version 29 file in memory with Bytes, and BspMap puts
 * it where RestartMap looks, so the loader's mesh, its start transform and its refusal of a bad
 * file can be checked. The last test calls the console's Command directly and reads its collected
 * output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DorbeTix;
using UnityEngine;
using Xunit;

// The world: roads and points of interest from the map seed, a custom .bsp map, and the developer console.
public class WorldTests : GameTest
{
    // The scene's singletons the map generation reaches: mainscript (global <-> unity positions), networking (single
    // player) and itemdatabase with two buildings, each a poiScript prefab.
    static mapSettingScript MapScene()
    {
        new GameObject("Main").AddComponent<mainscript>();
        var net = new GameObject("Networking");
        // The object stays inactive while both components are added, so hood is assigned before
        // either component's Awake runs; setting it active again then wakes both together.
        net.SetActive(false);
        net.AddComponent<networkingScript>().hood = net.AddComponent<SteamP2PNetworkingUnderTheHoodScript>();
        net.SetActive(true);

        var dbObj = new GameObject("ItemDatabase");
        // Inactive for the same reason: both prefabs are in place before itemdatabase wakes.
        dbObj.SetActive(false);
        var db = dbObj.AddComponent<itemdatabase>();
        db.bkut = Engine.NewPrefab("Well");
        db.bkut.AddComponent<poiScript>();
        db.bbudi = Engine.NewPrefab("Outhouse");
        db.bbudi.AddComponent<poiScript>();
        dbObj.SetActive(true);

        var map = new GameObject("MapSettings").AddComponent<mapSettingScript>();
        var ts = new GameObject("TerrainSettings").AddComponent<terrainGenSettings>();
        // One hilly noise layer, so that heights differ from place to place.
        ts.terrainNoises = new[] { new terrainGenSettings.Noises { noises = new[] {
            new terrainGenSettings.noiseSetting { freq = 300f, ampl = 60f, transition = 1f } } } };
        map.terrainGenSettings = new List<terrainGenSettings> { ts };
        map.roadGens = new List<roadGenScript> { new GameObject("Roads").AddComponent<roadGenScript>() };
        map.poiGens = new List<poiGenScript> { new GameObject("Pois").AddComponent<poiGenScript>() };
        // genArounds gets an empty list first, so that AddGenAround has somewhere to put the
        // player's transform, whose position Generate later copies into upos.
        map.genArounds = new List<mapSettingScript.genAround>();
        map.AddGenAround(new GameObject("Player").transform);
        return map;
    }

    // What mapSettingScript.FStart and UpdInstant do with the generators, for one seed; the roads and the points as text.
    static string Generate(mapSettingScript _map, int _seed)
    {
        // Both the map's seed and the noise's seed are set before RestartMap, so the terrain and
        // the generators follow the same seed on every call.
        _map.seed = _seed;
        NoiseS3D.seed = _seed;
        _map.RestartMap();
        var roads = _map.roadGens[0];
        var pois = _map.poiGens[0];
        foreach (var g in _map.genArounds) g.upos = g.t.position;
        pois.Upd(false);
        roads.UpdInstant();
        pois.Upd(false);

        var sb = new StringBuilder();
        // Chunks are sorted by cx then cz, and points by posID, because dictionary enumeration
        // order is not guaranteed; the same world must always give the same text.
        foreach (var ch in roads.chunks.Values.OrderBy(c => c.cx).ThenBy(c => c.cz))
            foreach (var r in ch.roads)
                sb.Append("road ").AppendLine(string.Join(";", r.bones.Select(V)));
        int count = 0;
        foreach (var ch in pois.chunks.Values.OrderBy(c => c.pos.x).ThenBy(c => c.pos.z))
            foreach (var p in ch.pois.Values.OrderBy(p => p.posID.x).ThenBy(p => p.posID.z))
            {
                // The "R" round-trip format with the invariant culture lets any change in a
                // coordinate or rotation, however small, show in the string, and keeps the decimal
                // separator the same on every machine.
                sb.Append("poi ").Append(p.prefabId).Append(' ').Append(V(p.pos)).Append(' ').AppendLine(p.rot.ToString("R", CultureInfo.InvariantCulture));
                count++;
            }
        // Both checks stop the seed comparison from passing trivially: two empty worlds would
        // match for any two seeds.
        Assert.True(sb.ToString().Contains("road "), "no roads were made");
        Assert.True(count > 0, "no points of interest were placed");
        return sb.ToString();
    }

    /// <summary>
    /// Formats a position as comma-separated round-trip numbers, e.g. (1.5, 0, -2) becomes
    /// "1.5,0,-2".
    /// </summary>
    static string V(Vector3d _v)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R}", _v.x, _v.y, _v.z);
    }

    [Fact]
    public void TheSameSeedGivesTheSameRoadsAndPointsOfInterestAnotherSeedOthers()
    {
        var map = MapScene();
        string first = Generate(map, 1234);
        // The points near the player are built from itemdatabase's prefabs and started with their place.
        var built = UnityEngine.Object.FindObjectsOfType<poiScript>().Where(p => p.started).ToList();
        Assert.NotEmpty(built);
        var placed = map.poiGens[0].chunks.Values.SelectMany(c => c.pois.Keys).ToList();
        // Every started point must sit at a posID that the generator placed, so nothing is built
        // where no point was planned.
        Assert.All(built, b => Assert.Contains(b.posID, placed));

        // The same map object is reused, so this also shows that the first run leaves no state
        // behind that alters a second run with the same seed.
        Assert.Equal(first, Generate(map, 1234));
        Assert.NotEqual(first, Generate(map, 98765));
    }

    [Fact]
    public void TheTerrainNextToARoadTakesTheRoadsHeight()
    {
        var map = MapScene();
        Generate(map, 77);
        var roadGen = map.roadGens[0];
        var setting = map.terrainGenSettings[0];
        // Halfway between two bones in the middle of the road through the origin's row, a few metres to its side
        // (within terrainAlignMinDist): the ground there is at the road's height, halfway between the bones' heights.
        var road = roadGen.chunks[(0, 0)].roads.First(r => r.id == 0);
        // Needs at least two bones. The offset is the unit perpendicular (dz, -dx)/len times 3:
        // for a=(0,_,0) and b=(4,_,3), len is 5 and side is (2+1.8, 0, 1.5-2.4) = (3.8, 0, -0.9).
        Vector3d a = road.bones[road.bones.Count / 2], b = road.bones[road.bones.Count / 2 + 1];
        double len = Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.z - a.z) * (b.z - a.z));
        var side = new Vector3d((a.x + b.x) / 2d + (b.z - a.z) / len * 3d, 0d, (a.z + b.z) / 2d - (b.x - a.x) / len * 3d);

        double roadY = (a.y + b.y) / 2d;
        // Only roads within 50 of that point are passed in; the heights must agree to 6 decimal
        // places.
        Assert.Equal(roadY, setting.Height(side, roadGen.RoadsNear(side, 50d)), 6);
        // Without the road, the land there has its own height.
        Assert.NotEqual(Math.Round(roadY, 3), Math.Round(setting.Height(side), 3));
    }

    // A Quake 1 BSP (version 29): one floor quad, 256 x 256 units at height 0, facing up, and the entities.
    static byte[] QuakeBsp(string _entities)
    {
        // The standard Quake layout has 15 lumps; every lump not filled below stays empty.
        var lumps = new byte[15][];
        for (int i = 0; i < 15; i++) lumps[i] = new byte[0];
        lumps[0] = Encoding.ASCII.GetBytes(_entities + "\0");
        // Lump 1, planes: normal (0,0,1), distance 0, type 2.
        lumps[1] = Bytes(w => { w.Write(0f); w.Write(0f); w.Write(1f); w.Write(0f); w.Write(2); });
        lumps[3] = Bytes(w => { foreach (var p in new[] { (0, 0), (256, 0), (256, 256), (0, 256) }) { w.Write((float)p.Item1); w.Write((float)p.Item2); w.Write(0f); } });
        // Lump 7, one face: plane 0, front side, first surfedge 0, 4 edges, texinfo 0, four light
        // style bytes of 0, and light offset -1.
        lumps[7] = Bytes(w => { w.Write((ushort)0); w.Write((ushort)0); w.Write(0); w.Write((ushort)4); w.Write((ushort)0); w.Write(0); w.Write(-1); });
        // Lump 12, edges as vertex pairs: edge 0 is left as (0,0), because a surfedge's sign gives
        // the direction and 0 cannot be negated; edges 1 to 4 go around the quad.
        lumps[12] = Bytes(w => { foreach (var e in new[] { 0, 0, 0, 1, 1, 2, 2, 3, 3, 0 }) w.Write((ushort)e); });
        lumps[13] = Bytes(w => { foreach (var e in new[] { 1, 2, 3, 4 }) w.Write(e); });
        return Bytes(w =>
        {
            w.Write(29);
            // The header is a 4-byte version plus 15 (offset, length) pairs of 8 bytes, 124 bytes
            // in all; the lumps follow one after another, e.g. entities of length L at 124 and the
            // planes at 124+L.
            int ofs = 4 + 15 * 8;
            foreach (var l in lumps) { w.Write(ofs); w.Write(l.Length); ofs += l.Length; }
            foreach (var l in lumps) w.Write(l);
        });
    }

    static byte[] Bytes(Action<BinaryWriter> _write)
    {
        var m = new MemoryStream();
        // The writer is disposed before ToArray, which still works on a closed MemoryStream.
        using (var w = new BinaryWriter(m)) _write(w);
        return m.ToArray();
    }

    // The bsp map as mapSettingScript.RestartMap loads it from Maps/<name>.bsp.
    static mapSettingScript BspMap(string _name, byte[] _file)
    {
        new GameObject("Main").AddComponent<mainscript>();
        Directory.CreateDirectory(pathscript.mapPath());
        File.WriteAllBytes(Path.Combine(pathscript.mapPath(), _name + ".bsp"), _file);
        var map = new GameObject("MapSettings").AddComponent<mapSettingScript>();
        map.bspOpen = new GameObject("Bsp").AddComponent<bspOpenScript>();
        map.bspOpen.transform.parent = map.transform;
        map.mapClass.map = new menuhandler.mapSaveClass { mapName = _name };
        map.newGame = true;
        return map;
    }

    [Fact]
    public void ABspMapLoadsIntoAMeshAndGivesThePlayerStart()
    {
        // Quake's origin is x y z with z up, so "64 128 24" is expected at Unity (64, 24, 128),
        // scaled and raised by startHeight.
        var map = BspMap("box", QuakeBsp("{\n\"classname\" \"worldspawn\"\n}\n{\n\"classname\" \"info_player_start\"\n\"origin\" \"64 128 24\"\n\"angle\" \"90\"\n}\n"));
        map.RestartMap();
        var bsp = map.bspOpen;

        Assert.True(bsp.loaded);
        var mesh = bsp.mapObj.GetComponent<MeshFilter>().sharedMesh;
        Assert.Same(mesh, bsp.mapObj.GetComponent<MeshCollider>().sharedMesh);
        Assert.Equal(4, mesh.vertexCount);
        Assert.Equal(6, mesh.triangles.Length);
        // The quad is flat, so its bounds are 256 by 0 by 256 before scaling.
        Assert.Equal(new Vector3(256f, 0f, 256f) * bsp.scale, mesh.bounds.size);
        Assert.All(mesh.normals, n => Assert.Equal(Vector3.up, n)); // the floor faces up, as its plane says

        Transform start = bsp.GetStartTransform();
        Assert.NotNull(start);
        Assert.Same(start, map.singlePlayerStart);
        Assert.True((start.position - (new Vector3(64f, 24f, 128f) * bsp.scale + Vector3.up * bsp.startHeight)).magnitude < 1e-4f);
        Assert.True(Quaternion.Angle(Quaternion.identity, start.rotation) < 0.01f); // Quake's 90 (north, +y) is Unity's +z
    }

    [Fact]
    public void AFileThatIsNotAVersion29BspIsRefusedAndLeavesNoMap()
    {
        byte[] file = QuakeBsp("{\n\"classname\" \"info_player_start\"\n\"origin\" \"0 0 0\"\n}\n");
        // BinaryWriter writes the version little-endian, so byte 0 holds its low byte and 29
        // becomes 30.
        file[0] = 30;
        var map = BspMap("bad", file);
        map.RestartMap();

        Assert.False(map.bspOpen.loaded);
        Assert.Null(map.bspOpen.mapObj);
        Assert.Null(map.bspOpen.GetStartTransform());
        Assert.Null(map.singlePlayerStart);
        // Load also fails, without throwing, on a name that has no file.
        Assert.False(map.bspOpen.Load(pathscript.mapPath(), "missing", true));
    }

    [Fact]
    public void AConsoleCommandSwitchesItsSetting()
    {
        var console = new GameObject("Console").AddComponent<kaposztaleves>();
        // FStart is called by hand because nothing else starts the console here.
        console.FStart();

        console.Command("coord");
        Assert.True(console.settings.coord);
        Assert.EndsWith("coord on", kaposztaleves.AllText());
        // The command name is matched without regard to case, and an explicit argument sets the
        // value.
        console.Command("COORD off");
        Assert.False(console.settings.coord);
        console.Command("visszarakas"); // on by default: the bare name switches it
        Assert.False(console.settings.visszarakas);

        // AllText holds all the console output so far, so EndsWith checks the reply to the latest
        // command.
        console.Command("god maybe");
        Assert.False(console.settings.god);
        Assert.EndsWith("god: on or off, not maybe", kaposztaleves.AllText());
        console.Command("nosuch on");
        Assert.EndsWith("unknown command: nosuch (help lists the commands)", kaposztaleves.AllText());
    }
}
