using System.Collections.Generic;
using UnityEngine;

// A trigger sensor (feet, ground, wall, interior, a VR button): each physics step it looks for other
// colliders overlapping its own collider's bounds. sensed says whether something is in it, T what
// (the nearest), vrhandinput the VR hand among them.
public class sens : MonoBehaviour
{
    public bool sensed;
    public Transform T;
    public handControllerInputScript vrhandinput;

    [Header("Settings")]
    public LayerMask layers = -1;
    public bool senseTriggers = true;
    public Transform ignoreRoot;

    protected readonly List<Collider> found = new List<Collider>();
    private Collider[] own;

    private fpscontroller player;

    protected virtual void Awake()
    {
        own = GetComponents<Collider>();
    }

    // What the sensor belongs to and must not sense: ignoreRoot, else the player it is part of (who may
    // sit in a car, under the car's root), else its root. A player inside that (a hand on a car's
    // button, the player sitting in the car) is still sensed.
    private Transform Owner()
    {
        if (ignoreRoot != null)
        {
            return ignoreRoot;
        }
        if (player == null)
        {
            player = GetComponentInParent<fpscontroller>();
        }
        return player != null ? player.transform : transform.root;
    }

    private void OnDisable()
    {
        found.Clear();
        sensed = false;
        T = null;
        vrhandinput = null;
        Sensed();
    }

    private void FixedUpdate()
    {
        Scan();
    }

    public void Scan()
    {
        found.Clear();
        if (own == null)
        {
            own = GetComponents<Collider>();
        }
        Transform owner = Owner();
        QueryTriggerInteraction qti = senseTriggers ? QueryTriggerInteraction.Collide : QueryTriggerInteraction.Ignore;
        if (own == null || own.Length == 0)
        {
            Add(Physics.OverlapSphere(transform.position, 0.05f, layers, qti), owner);
        }
        else
        {
            foreach (Collider c in own)
            {
                if (c != null && c.enabled)
                {
                    Bounds b = c.bounds;
                    Add(Physics.OverlapBox(b.center, b.extents, Quaternion.identity, layers, qti), owner);
                }
            }
        }
        sensed = found.Count > 0;
        T = null;
        vrhandinput = null;
        float nearest = float.MaxValue;
        foreach (Collider c in found)
        {
            float d = (c.ClosestPoint(transform.position) - transform.position).sqrMagnitude;
            if (d < nearest)
            {
                nearest = d;
                T = c.transform;
            }
            if (vrhandinput == null)
            {
                vrhandinput = c.GetComponentInParent<handControllerInputScript>();
            }
        }
        Sensed();
    }

    private void Add(Collider[] _cols, Transform _owner)
    {
        foreach (Collider c in _cols)
        {
            if (c == null || found.Contains(c) || System.Array.IndexOf(own, c) >= 0)
            {
                continue;
            }
            if (_owner != null && c.transform.IsChildOf(_owner) && c.GetComponentInParent<fpscontroller>() == player)
            {
                continue;
            }
            found.Add(c);
        }
    }

    protected virtual void Sensed()
    {
    }
}
