using System.Collections.Generic;
using UnityEngine;

// Cuts an object's meshes along random planes into loose pieces, just before the object is destroyed:
// breakablescript slices what breaks (sliceOnDestroy, sliceCuts), tankscript slices an exploding tank and
// throws the pieces apart with the explosion's force. Each piece is a new object with its own mesh (capped
// where it was cut), the source renderer's materials, a box collider and a rigidbody.
public static class randomSlice
{
    // Cuts made when the caller asks for none (tankscript passes 0): a random count in [min, max].
    private const int defaultMinCuts = 2;
    private const int defaultMaxCuts = 3;
    // Pieces are debris: they are removed after this many seconds.
    private const float pieceLifeTime = 30f;

    private class piece
    {
        public List<Vector3> v = new List<Vector3>();
        public List<Vector3> n = new List<Vector3>();
        public List<Vector2> uv = new List<Vector2>();
        public List<int> t = new List<int>();
        // Submesh of each triangle (one entry per three in t).
        public List<int> s = new List<int>();
        // Cut edges made by the last plane, for the cap.
        public List<Vector3> cut = new List<Vector3>();
        /// <summary>
        /// Keyed by the pair of source vertices, so the triangles on both sides of a cut edge share
        /// its new vertex.
        /// </summary>
        public Dictionary<long, int> edgeVerts = new Dictionary<long, int>();
        /// <summary>
        /// Maps a source vertex index to its index in this piece, so a vertex shared by several
        /// triangles is copied once.
        /// </summary>
        public Dictionary<int, int> copied = new Dictionary<int, int>();
    }

    public static GameObject[] Slicc(GameObject _obj, int _cuts, float _force)
    {
        List<GameObject> result = new List<GameObject>();
        if (_obj == null)
        {
            return result.ToArray();
        }

        // The visible meshes, in world space.
        List<MeshFilter> filters = new List<MeshFilter>();
        List<piece> sources = new List<piece>();
        bool hasBounds = false;
        Bounds bounds = new Bounds();
        foreach (MeshFilter mf in _obj.GetComponentsInChildren<MeshFilter>())
        {
            Mesh mesh = mf.sharedMesh;
            MeshRenderer mr = mf.GetComponent<MeshRenderer>();
            // Meshes without an enabled renderer, or on inactive objects, are left out.
            if (mesh == null || mr == null || !mr.enabled || !mf.gameObject.activeInHierarchy)
            {
                continue;
            }
            piece p = FromMesh(mesh, mf.transform);
            if (p == null)
            {
                continue;
            }
            // The bounds cover every kept mesh in world space, and the planes are drawn from them.
            foreach (Vector3 w in p.v)
            {
                if (!hasBounds)
                {
                    bounds = new Bounds(w, Vector3.zero);
                    hasBounds = true;
                }
                else
                {
                    bounds.Encapsulate(w);
                }
            }
            filters.Add(mf);
            sources.Add(p);
        }
        if (sources.Count == 0)
        {
            return result.ToArray();
        }

        // The same planes cut every mesh of the object.
        int cuts = _cuts > 0 ? _cuts : Random.Range(defaultMinCuts, defaultMaxCuts + 1);
        Vector3[] planePoints = new Vector3[cuts];
        Vector3[] planeNormals = new Vector3[cuts];
        for (int i = 0; i < cuts; i++)
        {
            // Each plane point lies within half the extents of the centre on every axis, so the
            // planes pass through the middle of the object.
            Vector3 r = Random.insideUnitSphere * 0.5f;
            planePoints[i] = bounds.center + new Vector3(r.x * bounds.extents.x, r.y * bounds.extents.y, r.z * bounds.extents.z);
            planeNormals[i] = Random.onUnitSphere;
        }

        // GetComponentInParent also finds a rigidbody on _obj itself.
        Rigidbody sourceRB = _obj.GetComponentInParent<Rigidbody>();
        Vector3 velocity = sourceRB != null ? sourceRB.velocity : Vector3.zero;
        Vector3 angularVelocity = sourceRB != null ? sourceRB.angularVelocity : Vector3.zero;
        float sourceMass = sourceRB != null ? sourceRB.mass : 1f;
        // Floored so a flat object doesn't divide by zero.
        float sourceVolume = Mathf.Max(bounds.size.x * bounds.size.y * bounds.size.z, 1e-6f);

        for (int m = 0; m < sources.Count; m++)
        {
            List<piece> pieces = new List<piece>();
            pieces.Add(sources[m]);
            for (int c = 0; c < cuts; c++)
            {
                List<piece> next = new List<piece>();
                foreach (piece p in pieces)
                {
                    // Each plane splits every piece made so far, and empty halves are dropped.
                    // Three cuts give at most eight pieces per mesh.
                    Cut(p, planePoints[c], planeNormals[c], out piece front, out piece behind);
                    if (front.t.Count > 0)
                    {
                        next.Add(front);
                    }
                    if (behind.t.Count > 0)
                    {
                        next.Add(behind);
                    }
                }
                pieces = next;
            }

            MeshRenderer sourceRenderer = filters[m].GetComponent<MeshRenderer>();
            foreach (piece p in pieces)
            {
                // result.Count keeps the names unique across meshes.
                GameObject g = Spawn(_obj, filters[m], sourceRenderer, p, result.Count);
                Mesh pm = g.GetComponent<MeshFilter>().sharedMesh;
                Vector3 size = pm.bounds.size;

                BoxCollider box = g.AddComponent<BoxCollider>();
                box.center = pm.bounds.center;
                box.size = size;

                Rigidbody rb = g.AddComponent<Rigidbody>();
                // A piece's share of the source mass is its box volume over the object's, at most
                // all of it and never below 0.01. A 100 kg object with a 2x2x2 box and a 1x1x2
                // piece gives 25 kg. The shares need not add up to the source mass.
                rb.mass = Mathf.Max(sourceMass * Mathf.Clamp01(size.x * size.y * size.z / sourceVolume), 0.01f);
                rb.velocity = velocity;
                rb.angularVelocity = angularVelocity;
                if (_force != 0f)
                {
                    // Pieces fly away from the object's centre; a piece sitting on the centre gets
                    // a random direction.
                    Vector3 dir = g.transform.position - bounds.center;
                    dir = dir.sqrMagnitude > 1e-8f ? dir.normalized : Random.onUnitSphere;
                    rb.AddForce(dir * _force, ForceMode.Impulse);
                }

                Object.Destroy(g, pieceLifeTime);
                result.Add(g);
            }
        }
        return result.ToArray();
    }

    private static piece FromMesh(Mesh _mesh, Transform _t)
    {
        Vector3[] verts = _mesh.vertices;
        int[] tris = _mesh.triangles;
        // A mesh without vertices or without a full triangle yields no piece.
        if (verts == null || tris == null || verts.Length == 0 || tris.Length < 3)
        {
            return null;
        }
        Vector3[] normals = _mesh.normals;
        Vector2[] uvs = _mesh.uv;
        // Missing or mismatched normals and UVs are filled with zeros, so n and uv always stay the
        // same length as v.
        bool hasNormals = normals != null && normals.Length == verts.Length;
        bool hasUV = uvs != null && uvs.Length == verts.Length;

        piece p = new piece();
        for (int i = 0; i < verts.Length; i++)
        {
            // Working in world space means meshes under different transforms are cut by the same
            // planes.
            p.v.Add(_t.TransformPoint(verts[i]));
            p.n.Add(hasNormals ? _t.TransformDirection(normals[i]).normalized : Vector3.zero);
            p.uv.Add(hasUV ? uvs[i] : Vector2.zero);
        }
        for (int sm = 0; sm < _mesh.subMeshCount; sm++)
        {
            int[] st = _mesh.GetTriangles(sm);
            // Triangles of all submeshes are merged. s records where each came from, so Spawn can
            // give it back its material.
            for (int i = 0; i + 2 < st.Length; i += 3)
            {
                p.t.Add(st[i]);
                p.t.Add(st[i + 1]);
                p.t.Add(st[i + 2]);
                p.s.Add(sm);
            }
        }
        return p;
    }

    // Splits _p by the plane into the part on the normal's side (front) and the rest (behind), each capped.
    private static void Cut(piece _p, Vector3 _point, Vector3 _normal, out piece _front, out piece _behind)
    {
        _front = new piece();
        _behind = new piece();
        float[] d = new float[_p.v.Count];
        for (int i = 0; i < d.Length; i++)
        {
            d[i] = Vector3.Dot(_p.v[i] - _point, _normal);
        }

        for (int i = 0; i + 2 < _p.t.Count; i += 3)
        {
            int a = _p.t[i];
            int b = _p.t[i + 1];
            int c = _p.t[i + 2];
            int sub = _p.s[i / 3];
            // A vertex exactly on the plane counts as front.
            bool fa = d[a] >= 0f;
            bool fb = d[b] >= 0f;
            bool fc = d[c] >= 0f;
            if (fa == fb && fb == fc)
            {
                piece side = fa ? _front : _behind;
                side.t.Add(Copy(_p, side, a));
                side.t.Add(Copy(_p, side, b));
                side.t.Add(Copy(_p, side, c));
                side.s.Add(sub);
                continue;
            }

            // Rotate (keeping the winding) so that the vertex alone on its side comes first.
            int lone, p1, p2;
            if (fa != fb && fa != fc)
            {
                lone = a; p1 = b; p2 = c;
            }
            else if (fb != fa && fb != fc)
            {
                lone = b; p1 = c; p2 = a;
            }
            else
            {
                lone = c; p1 = a; p2 = b;
            }
            piece loneSide = d[lone] >= 0f ? _front : _behind;
            piece otherSide = d[lone] >= 0f ? _behind : _front;

            // The lone vertex keeps one triangle. The other side gets a quad split into two
            // triangles, both with the same winding.
            int l1 = EdgeVertex(_p, loneSide, lone, p1, d);
            int l2 = EdgeVertex(_p, loneSide, lone, p2, d);
            loneSide.t.Add(Copy(_p, loneSide, lone));
            loneSide.t.Add(l1);
            loneSide.t.Add(l2);
            loneSide.s.Add(sub);

            // Each piece has its own vertex list, so the same crossing points are made again for
            // the other side.
            int o1 = EdgeVertex(_p, otherSide, lone, p1, d);
            int o2 = EdgeVertex(_p, otherSide, lone, p2, d);
            int q1 = Copy(_p, otherSide, p1);
            int q2 = Copy(_p, otherSide, p2);
            otherSide.t.Add(o1);
            otherSide.t.Add(q1);
            otherSide.t.Add(q2);
            otherSide.t.Add(o1);
            otherSide.t.Add(q2);
            otherSide.t.Add(o2);
            otherSide.s.Add(sub);
            otherSide.s.Add(sub);

            // Cut edges are stored as pairs of points, and Cap reads them two at a time.
            loneSide.cut.Add(loneSide.v[l1]);
            loneSide.cut.Add(loneSide.v[l2]);
            otherSide.cut.Add(otherSide.v[o1]);
            otherSide.cut.Add(otherSide.v[o2]);
        }

        // The cut face of the front part faces back along the normal, that of the behind part forward.
        Cap(_front, -_normal);
        Cap(_behind, _normal);
    }

    private static int Copy(piece _from, piece _to, int _i)
    {
        if (_to.copied.TryGetValue(_i, out int ni))
        {
            return ni;
        }
        ni = _to.v.Count;
        _to.v.Add(_from.v[_i]);
        _to.n.Add(_from.n[_i]);
        _to.uv.Add(_from.uv[_i]);
        _to.copied.Add(_i, ni);
        return ni;
    }

    // The point where the plane crosses the edge _a-_b, shared by the triangles on either side of that edge.
    private static int EdgeVertex(piece _from, piece _to, int _a, int _b, float[] _d)
    {
        // The smaller index goes in the high half, so a-b and b-a give the same key. The cast to
        // uint stops the low half from sign-extending.
        long key = _a < _b ? ((long)_a << 32) | (uint)_b : ((long)_b << 32) | (uint)_a;
        if (_to.edgeVerts.TryGetValue(key, out int ni))
        {
            return ni;
        }
        // One distance is at or above zero and the other below, so the divisor is never zero and t
        // lies in [0, 1]. With d 1 and -3, t is 0.25.
        float t = _d[_a] / (_d[_a] - _d[_b]);
        ni = _to.v.Count;
        _to.v.Add(Vector3.Lerp(_from.v[_a], _from.v[_b], t));
        _to.n.Add(Vector3.Lerp(_from.n[_a], _from.n[_b], t).normalized);
        _to.uv.Add(Vector2.Lerp(_from.uv[_a], _from.uv[_b], t));
        _to.edgeVerts.Add(key, ni);
        return ni;
    }

    // Closes a part where it was cut: a fan of triangles from the middle of the cut edges, facing _facing.
    private static void Cap(piece _p, Vector3 _facing)
    {
        if (_p.cut.Count < 2)
        {
            return;
        }
        Vector3 center = Vector3.zero;
        foreach (Vector3 c in _p.cut)
        {
            center += c;
        }
        // The centre is the average of the segment end points, so a point shared by two segments
        // counts twice.
        center /= _p.cut.Count;

        int ci = _p.v.Count;
        _p.v.Add(center);
        _p.n.Add(_facing);
        _p.uv.Add(Vector2.zero);
        for (int i = 0; i + 1 < _p.cut.Count; i += 2)
        {
            Vector3 a = _p.cut[i];
            Vector3 b = _p.cut[i + 1];
            // Swapping a and b makes Cross(a - centre, b - centre) point along _facing, which is
            // the way Unity reads the triangle (centre, a, b) as facing.
            if (Vector3.Dot(Vector3.Cross(a - center, b - center), _facing) < 0f)
            {
                Vector3 s = a;
                a = b;
                b = s;
            }
            // The cap gets its own vertices with the cut normal and zero UVs. It shades flat and
            // leaves the side normals alone.
            int ai = _p.v.Count;
            _p.v.Add(a);
            _p.n.Add(_facing);
            _p.uv.Add(Vector2.zero);
            _p.v.Add(b);
            _p.n.Add(_facing);
            _p.uv.Add(Vector2.zero);
            _p.t.Add(ci);
            _p.t.Add(ai);
            _p.t.Add(ai + 1);
            // Cap triangles use submesh 0, the first material.
            _p.s.Add(0);
        }
        // Emptied so the next plane's cap only sees its own edges.
        _p.cut.Clear();
    }

    private static GameObject Spawn(GameObject _source, MeshFilter _filter, MeshRenderer _renderer, piece _p, int _index)
    {
        Vector3 center = Vector3.zero;
        foreach (Vector3 w in _p.v)
        {
            center += w;
        }
        // The mesh is centred on its vertex average and the object is placed there. Its position
        // is then the piece's middle, which Slicc pushes away from.
        center /= _p.v.Count;

        Vector3[] verts = new Vector3[_p.v.Count];
        for (int i = 0; i < verts.Length; i++)
        {
            verts[i] = _p.v[i] - center;
        }
        Mesh mesh = new Mesh();
        mesh.name = _filter.sharedMesh.name + " slice";
        mesh.vertices = verts;
        mesh.normals = _p.n.ToArray();
        mesh.uv = _p.uv.ToArray();
        // At least one submesh, so the caps in submesh 0 have somewhere to go.
        int subCount = Mathf.Max(_filter.sharedMesh.subMeshCount, 1);
        mesh.subMeshCount = subCount;
        List<int>[] subTris = new List<int>[subCount];
        for (int sm = 0; sm < subCount; sm++)
        {
            subTris[sm] = new List<int>();
        }
        for (int i = 0; i + 2 < _p.t.Count; i += 3)
        {
            List<int> st = subTris[_p.s[i / 3]];
            st.Add(_p.t[i]);
            st.Add(_p.t[i + 1]);
            st.Add(_p.t[i + 2]);
        }
        for (int sm = 0; sm < subCount; sm++)
        {
            mesh.SetTriangles(subTris[sm], sm);
        }
        mesh.RecalculateBounds();

        GameObject g = new GameObject(_source.name + " slice " + _index);
        g.layer = _filter.gameObject.layer;
        g.transform.position = center;
        g.AddComponent<MeshFilter>().sharedMesh = mesh;
        // Submesh i keeps the source's material i.
        g.AddComponent<MeshRenderer>().sharedMaterials = _renderer.sharedMaterials;
        return g;
    }
}
