/*
 * Load finds the file by its exact name, or else one with the same base name and a .bsp extension
 * in any letter case. It reads the whole file and hands it to Build, which checks the header and
 * lump table, parses the entity text, converts vertices and plane normals to Unity axes, turns the
 * chosen faces into triangle fans in one mesh, and makes the map object and the start transform.
 * Any exception from Build is logged and the partial result is cleared, so Load returns false and
 * leaves no map behind. Update then holds the map at global zero while the floating origin shifts;
 * the start transform is parented to the map and moves with it.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Rendering;

// A custom map from Maps/<name>.bsp, read as a Quake 1 BSP (version 29): the faces of the world model (and of the brush
// entities that are not triggers) become one mesh with a MeshCollider, and info_player_start (else a deathmatch or
// coop start) gives the player start. Quake is z up and counts in inches: a Quake point (x, y, z) is (x, z, y) * scale.
public class bspOpenScript : MonoBehaviour
{
    /// <summary>
    /// 0.0254 m per Quake unit, so 64 units become about 1.63 m.
    /// </summary>
    public float scale = 0.0254f;
    public float startHeight = 1f;
    public Material material;
    public int layer;
    public string path;
    public bool newGame;
    public bool loaded;
    public GameObject mapObj;
    public Mesh mesh;
    public Transform startT;
    public Vector3d origin;
    public List<Dictionary<string, string>> entities = new List<Dictionary<string, string>>();

    /// <summary>
    /// Indices into the header's table of 15 (offset, length) pairs; only these seven lumps are
    /// read.
    /// </summary>
    const int LEntities = 0, LPlanes = 1, LVertices = 3, LFaces = 7, LEdges = 12, LSurfEdges = 13, LModels = 14;

    public bool Load(string _folder, string _name, bool _newGame)
    {
        // Clear runs first, so a failed load never leaves the previous map in place.
        newGame = _newGame;
        Clear();
        path = FindFile(_folder, _name);
        if (path == null)
        {
            Debug.Log("CLOG bsp map not found: " + _folder + "/" + _name + ".bsp");
            return false;
        }
        try
        {
            Build(File.ReadAllBytes(path), _name);
        }
        catch (Exception e)
        {
            Debug.Log("CLOG bsp map load error: " + path + "\n" + e.Message);
            Clear();
            return false;
        }
        loaded = true;

        // The player is made at the map's singlePlayerStart right after this.
        mapSettingScript ms = GetComponentInParent<mapSettingScript>();
        // Falls back to the menu's current main map when the loader sits under no
        // mapSettingScript.
        if (ms == null && menuhandler.s != null) ms = menuhandler.s.currentMainMap;
        if (ms != null && startT != null)
        {
            ms.singlePlayerStart = startT;
        }
        return true;
    }

    static string FindFile(string _folder, string _name)
    {
        // The exact path comes first. Otherwise the folder is scanned: the base name must match
        // case-sensitively, the extension in any case, so Map.BSP is found for Map but map.bsp is
        // not.
        string p = Path.Combine(_folder, _name + ".bsp");
        if (File.Exists(p)) return p;
        if (!Directory.Exists(_folder)) return null;
        foreach (string f in Directory.GetFiles(_folder))
        {
            if (Path.GetFileNameWithoutExtension(f) == _name && Path.GetExtension(f).Equals(".bsp", StringComparison.OrdinalIgnoreCase)) return f;
        }
        return null;
    }

    public Transform GetStartTransform()
    {
        return startT;
    }

    void Clear()
    {
        loaded = false;
        // References are cleared at once; the old object itself goes away when Unity processes the
        // Destroy.
        if (mapObj != null) Destroy(mapObj);
        mapObj = null;
        startT = null;
        mesh = null;
        entities = new List<Dictionary<string, string>>();
    }

    void Update()
    {
        // Keep the map at its global place (the floating origin moves everything else).
        if (mapObj != null && mainscript.s != null)
        {
            mapObj.transform.position = mainscript.UnityPosFromGlobal(origin);
        }
    }

    Vector3 ToUnity(float _x, float _y, float _z)
    {
        // Swaps y and z, then scales: Quake (100, 200, 50) becomes (2.54, 1.27, 5.08).
        return new Vector3(_x, _z, _y) * scale;
    }

    public void Build(byte[] _data, string _name)
    {
        // The header is a version int and then 15 entries of 8 bytes, so at least 124 bytes; the
        // version must be 29.
        if (_data.Length < 4 + 15 * 8 || BinaryPrimitives.ReadInt32LittleEndian(_data) != 29)
        {
            throw new InvalidDataException("not a Quake 1 BSP (version 29)");
        }
        var ofs = new int[15];
        var len = new int[15];
        for (int i = 0; i < 15; i++)
        {
            ofs[i] = I32(_data, 4 + i * 8);
            len[i] = I32(_data, 8 + i * 8);
            // Every lump has to lie inside the file; the sum is taken as a long so that a huge
            // length cannot wrap around and slip past the check.
            if (ofs[i] < 0 || len[i] < 0 || (long)ofs[i] + len[i] > _data.Length) throw new InvalidDataException("lump " + i + " out of the file");
        }

        entities = ParseEntities(Encoding.ASCII.GetString(_data, ofs[LEntities], len[LEntities]));

        // Vertices are 12 bytes, three floats each; a trailing partial record is dropped by the
        // integer division.
        var verts = new Vector3[len[LVertices] / 12];
        for (int i = 0; i < verts.Length; i++)
        {
            int o = ofs[LVertices] + i * 12;
            verts[i] = ToUnity(F32(_data, o), F32(_data, o + 4), F32(_data, o + 8));
        }
        // Planes are 20 bytes: a normal of three floats, then a distance and a type, which are not
        // read. The normal gets y and z swapped like the vertices but is not scaled, as it is only
        // a direction.
        var planes = new Vector3[len[LPlanes] / 20];
        for (int i = 0; i < planes.Length; i++)
        {
            int o = ofs[LPlanes] + i * 20;
            planes[i] = new Vector3(F32(_data, o), F32(_data, o + 8), F32(_data, o + 4));
        }
        // Edges are two u16 vertex indices (4 bytes), surfedges one int (4 bytes), faces 20 bytes.
        int edgeCount = len[LEdges] / 4;
        int surfCount = len[LSurfEdges] / 4;
        int faceCount = len[LFaces] / 20;

        // Which faces: the world model's and the brush entities' but the triggers'; all of them without a models lump.
        var faces = new List<int>();
        // Models are 64 bytes, with the first face index at offset 56 and the face count at offset
        // 60.
        int modelCount = len[LModels] / 64;
        if (modelCount == 0)
        {
            for (int i = 0; i < faceCount; i++) faces.Add(i);
        }
        else
        {
            var skip = new HashSet<int>();
            foreach (var e in entities)
            {
                // A brush entity's model value is "*" and its model index, e.g. "*3" for model 3;
                // those whose classname starts with trigger are left out.
                if (e.TryGetValue("model", out string m) && m.StartsWith("*") && e.TryGetValue("classname", out string cn) && cn.StartsWith("trigger"))
                {
                    if (int.TryParse(m.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int mi)) skip.Add(mi);
                }
            }
            for (int m = 0; m < modelCount; m++)
            {
                if (skip.Contains(m)) continue;
                int o = ofs[LModels] + m * 64;
                int first = I32(_data, o + 56), num = I32(_data, o + 60);
                // Each range is cut off at the end of the faces lump, and negative face indices
                // are skipped.
                for (int f = first; f < first + num && f < faceCount; f++) if (f >= 0) faces.Add(f);
            }
        }

        var v = new List<Vector3>();
        var t = new List<int>();
        var poly = new List<Vector3>();
        foreach (int f in faces)
        {
            int o = ofs[LFaces] + f * 20;
            // A face record holds the plane index (u16), the side (u16), the first surfedge (int)
            // and the edge count (u16); its remaining fields are not used here.
            int plane = U16(_data, o), side = U16(_data, o + 2);
            int firstEdge = I32(_data, o + 4), numEdges = U16(_data, o + 8);
            poly.Clear();
            for (int k = 0; k < numEdges; k++)
            {
                int se = firstEdge + k;
                if (se < 0 || se >= surfCount) break;
                // The sign of a surfedge picks the edge's direction: a positive one takes the
                // edge's first vertex, a negative one (index |edge|) its second, so walking the
                // surfedges gives the polygon's corners in order. A bad index ends the polygon
                // early.
                int edge = I32(_data, ofs[LSurfEdges] + se * 4);
                int ei = Math.Abs(edge);
                if (ei >= edgeCount) break;
                int vi = U16(_data, ofs[LEdges] + ei * 4 + (edge >= 0 ? 0 : 2));
                if (vi < verts.Length) poly.Add(verts[vi]);
            }
            // A polygon with fewer than three readable corners adds nothing.
            if (poly.Count < 3) continue;

            // Wind each fan so that its front faces the way the face's plane (turned by side) does.
            Vector3 n = Vector3.zero;
            // The cross products of the fan's triangles are summed, giving a normal whose
            // direction follows the current winding.
            for (int k = 1; k + 1 < poly.Count; k++) n += Vector3.Cross(poly[k] - poly[0], poly[k + 1] - poly[0]);
            // The plane's normal, negated when side is nonzero; with a bad plane index the fan's
            // own normal is used, so that fan is never flipped.
            Vector3 pn = plane < planes.Length ? (side != 0 ? -planes[plane] : planes[plane]) : n;
            // When the fan's normal points against the plane's, every triangle swaps its second
            // and third index: for a pentagon at base b, (b, b+1, b+2), (b, b+2, b+3), (b, b+3,
            // b+4) become (b, b+2, b+1), (b, b+3, b+2), (b, b+4, b+3).
            bool flip = Vector3.Dot(n, pn) < 0f;

            int b = v.Count;
            v.AddRange(poly);
            for (int k = 1; k + 1 < poly.Count; k++)
            {
                t.Add(b);
                t.Add(b + (flip ? k + 1 : k));
                t.Add(b + (flip ? k : k + 1));
            }
        }

        mesh = new Mesh { name = _name };
        // A 16-bit index buffer cannot address more than 65535 vertices, so larger maps switch to
        // 32-bit indices.
        if (v.Count > 65535) mesh.indexFormat = IndexFormat.UInt32;
        mesh.vertices = v.ToArray();
        mesh.triangles = t.ToArray();
        // Each face adds its own vertices, so no vertex is shared between faces and the
        // recalculated normals stay flat per face.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        // The map is placed at global zero, and Update puts it back there every frame.
        origin = Vector3d.zero;
        mapObj = new GameObject("bsp_" + _name);
        mapObj.layer = layer;
        mapObj.transform.position = mainscript.s != null ? mainscript.UnityPosFromGlobal(origin) : Vector3.zero;
        mapObj.AddComponent<MeshFilter>().sharedMesh = mesh;
        mapObj.AddComponent<MeshRenderer>().sharedMaterial = material;
        mapObj.AddComponent<MeshCollider>().sharedMesh = mesh;
        mapObj.AddComponent<visszarako>().dontlookUnderMap = true;

        var start = FindStart();
        if (start != null)
        {
            startT = new GameObject("bsp_playerStart").transform;
            startT.parent = mapObj.transform;
            // ParseVector converts the axes and the scale, so a Quake origin of (0, 0, 24) lands
            // about 0.61 m up, plus startHeight.
            startT.localPosition = ParseVector(start, "origin") + Vector3.up * startHeight;
            // Quake's angle turns from +x towards +y; Unity's yaw from +z towards +x.
            startT.localRotation = Quaternion.Euler(0f, 90f - StartAngle(start), 0f);
        }
    }

    Dictionary<string, string> FindStart()
    {
        // The classnames are tried in this order, and for each one the first matching entity in
        // the file wins.
        foreach (string cn in new[] { "info_player_start", "info_player_deathmatch", "info_player_coop" })
        {
            foreach (var e in entities)
            {
                if (e.TryGetValue("classname", out string c) && c == cn) return e;
            }
        }
        return null;
    }

    Vector3 ParseVector(Dictionary<string, string> _e, string _key)
    {
        float[] f = ParseFloats(_e, _key);
        // With fewer than three numbers the start is put at the map's origin.
        return f.Length >= 3 ? ToUnity(f[0], f[1], f[2]) : Vector3.zero;
    }

    static float StartAngle(Dictionary<string, string> _e)
    {
        // A single angle (a yaw) is preferred, else the second value of angles (pitch yaw roll),
        // else 0. E.g. angle 90, facing Quake +y, becomes Unity yaw 0, facing +z.
        float[] a = ParseFloats(_e, "angle");
        if (a.Length >= 1) return a[0];
        a = ParseFloats(_e, "angles");
        return a.Length >= 2 ? a[1] : 0f;
    }

    static float[] ParseFloats(Dictionary<string, string> _e, string _key)
    {
        // A missing key gives an empty array, and tokens that do not parse are dropped, so "1 x 3"
        // gives two numbers.
        if (!_e.TryGetValue(_key, out string s)) return new float[0];
        var list = new List<float>();
        foreach (string p in s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) list.Add(f);
        }
        return list.ToArray();
    }

    // The entities lump: { "key" "value" ... } blocks.
    public static List<Dictionary<string, string>> ParseEntities(string _text)
    {
        var list = new List<Dictionary<string, string>>();
        Dictionary<string, string> cur = null;
        string key = null;
        // A '{' starts a new entity and a '}' saves it; inside an entity, quoted strings alternate
        // between key and value, and anything outside quotes is ignored. The loop jumps past the
        // closing quote, so braces inside a string stay part of it. A repeated key overwrites the
        // earlier value, and an unclosed quote ends the parse, dropping the open entity.
        for (int i = 0; i < _text.Length; i++)
        {
            char c = _text[i];
            if (c == '{')
            {
                cur = new Dictionary<string, string>();
                key = null;
            }
            else if (c == '}')
            {
                if (cur != null) list.Add(cur);
                cur = null;
            }
            else if (c == '"' && cur != null)
            {
                int end = _text.IndexOf('"', i + 1);
                if (end < 0) break;
                string s = _text.Substring(i + 1, end - i - 1);
                i = end;
                if (key == null)
                {
                    key = s;
                }
                else
                {
                    cur[key] = s;
                    key = null;
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Little-endian readers; the span constructor throws when a read would run past the array, and
    /// Load's catch turns that into a failed load.
    /// </summary>
    static int I32(byte[] _d, int _o) { return BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(_d, _o, 4)); }
    static int U16(byte[] _d, int _o) { return BinaryPrimitives.ReadUInt16LittleEndian(new ReadOnlySpan<byte>(_d, _o, 2)); }
    /// <summary>
    /// Reinterprets the four bytes as an IEEE float rather than converting the integer's value.
    /// </summary>
    static float F32(byte[] _d, int _o) { return BitConverter.Int32BitsToSingle(I32(_d, _o)); }
}
