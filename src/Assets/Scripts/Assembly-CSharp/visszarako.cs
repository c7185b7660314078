/*
 * Registers an object in the main script's shared lists so it can be shifted by an offset vector
 * and checked for having fallen below the map. FStart adds it to visszarakni and, depending on
 * flags, to lookUnderMap and importantLookUnderMap. OnDestroy removes it from the same lists.
 * Visszarakas moves the transform by a given vector and, for world objects, adds the same vector
 * to the double-precision coord. UnderMap uses isUnderMap to put an attached fpscontroller into
 * god mode until it is grounded.
 */
using UnityEngine;

public class visszarako : MonoBehaviour
{
    public bool dontlookUnderMap = false;
    public bool importantUnderMapLook = false;
    public Vector3 importantRayPos;
    public bool rb = false;
    public bool onlyY = false;
    public bool moveWhenParented = false;
    public bool terrain = false;
    public bool noWarp = false;
    public bool world = false;
    public bool dont = false;
    public Rigidbody RB;
    public Vector3d coord;
    public bool started = false;

    // Start is called before the first frame update
    void Start()
    {
        FStart();
    }

    /// <summary>
    /// Sets the registration flags without registering. To change which lists FStart joins, it has
    /// to run first, because FStart returns early once started is true.
    /// </summary>
    public void FStart(bool _dontlookUnderMap, bool _importantUnderMapLook, bool _moveWhenParented)
    {
        dontlookUnderMap = _dontlookUnderMap;
        importantUnderMapLook = _importantUnderMapLook;
        moveWhenParented = _moveWhenParented;
    }
    public void FStart()
    {
        // Guards against a second registration, which would put duplicate entries in the lists.
        if (started) return;
        started = true;
        if (!dontlookUnderMap) mainscript.s.lookUnderMap.Add(this);
        if (importantUnderMapLook) {
            mainscript.s.importantLookUnderMap.Add(this);
        }
        // When the parent has its own visszarako, the parent's shift already carries this child
        // along. moveWhenParented is therefore cleared so the child is not moved a second time.
        if (transform.parent != null) if (transform.parent.GetComponent<visszarako>() != null) moveWhenParented = false;
        mainscript.s.visszarakni.Add(this);
        if (rb) {
            // RB is only looked up when rb is set and no body was assigned already.
            if(RB == null)if (GetComponent<Rigidbody>() != null) RB = GetComponent<Rigidbody>();
        }
    }

    /// <summary>
    /// With warp and terrain both set, or with dont set, the transform is not moved, but a world
    /// object's coord still changes here. In every other case the call goes to the one-argument
    /// overload, which updates coord itself. The two branches never both run, so coord is never
    /// added twice.
    /// </summary>
    public void Visszarakas(Vector3 dir, bool warp)
    {
        if (world && ((warp && terrain) || dont))
        {
            coord.x += dir.x;
            coord.y += dir.y;
            coord.z += dir.z;
        }
        
        if (!warp||!terrain)
        {
            if (!dont)
            {
                Visszarakas(dir);
            }
        }
        
    }
    /// <summary>
    /// A world object's coord changes even when the transform is skipped because it is parented or
    /// dont is set.
    /// </summary>
    public void Visszarakas(Vector3 dir)
    {
        if (world)
        {
            coord.x += dir.x;
            coord.y += dir.y;
            coord.z += dir.z;
        }
        if (transform.parent == null || moveWhenParented)
        {
            if (!dont)
            {
                // onlyY keeps only the vertical part; e.g. dir (5, -2, 3) becomes (0, -2, 0).
                if (onlyY) dir = Vector3.Project(dir, Vector3.up);
                transform.position += dir;
            }
        }
    }
    public void UnderMap()
    {
        if (transform.parent == null || moveWhenParented)
        {
            if (!dont)
            {
                if (isUnderMap())
                {
                    fpscontroller fps = GetComponent<fpscontroller>();
                    if (fps != null) fps.godModeTillGrounded = true;
                }
            }
        }
    }
    /// <summary>
    /// l has y fixed at 0, so the height test is simply y below -2; e.g. y = -3 passes and y = -1
    /// does not. The object counts as under the map only if a downward ray from its position plus
    /// importantRayPos (turned into world space) hits nothing on UnderMapSensLayerMask.
    /// </summary>
    public bool isUnderMap()
    {
        Vector3 p = transform.position;
        Vector3 l = new Vector3(p.x, 0, p.z);
        if (transform.position.y < l.y - 2)
            if (!Physics.Raycast(p + transform.TransformDirection(importantRayPos), Vector3.down, Mathf.Infinity, mainscript.s.UnderMapSensLayerMask))
            {
                return true;
            }
        return false;
    }

    private void OnDestroy()
    {
        // Removal only happens while the object's scene is still loaded, not during scene unload.
        if (!gameObject.scene.isLoaded) return;
        if (mainscript.s.visszarakni.Contains(this)) mainscript.s.visszarakni.Remove(this);
        // Each list is only touched under the same flag that FStart used to add to it.
        if(!dontlookUnderMap) if (mainscript.s.lookUnderMap.Contains(this)) mainscript.s.lookUnderMap.Remove(this);
        if(importantUnderMapLook) if (mainscript.s.importantLookUnderMap.Contains(this)) mainscript.s.importantLookUnderMap.Remove(this);
    }
}
