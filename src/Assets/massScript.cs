/*
 * Tracks an object's own mass plus the fluid held in its listed tanks, and writes the summed mass
 * of its whole child hierarchy onto a Rigidbody. AddRB creates a body only when none is found and
 * seeds it with just the object's own mass. Upd later replaces that with Mass(), which adds
 * OwnPlusMass of every massScript in the children. Upd leaves the mass alone while an attached
 * pickupable reports pickedUp.
 */
using System.Collections.Generic;
using UnityEngine;

public class massScript : MonoBehaviour
{
    [SerializeField] private float mass; //свое
    public pickupable P;
    public Rigidbody RB;
    public List<tankscript> tanks = new List<tankscript>();
    public int maxCountIfSpawnedInBox;

    public bool AddRB()
    {
        if (!RB)
        {
            RB = GetComponent<Rigidbody>();
            if (!RB)
            {
                RB = mainscript.AddRB(gameObject);
                RB.mass = OwnMass();
                RB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                RB.interpolation = mainscript.RBI();
                // True only when a new Rigidbody was created; a cached or existing body gives
                // false.
                return true;
            }
        }
        return false;
    }
    public void RemoveRB()
    {
        if (RB)
            Destroy(RB);
    }
    public float Mass()
    {
        float m = 0;
        // GetComponentsInChildren includes this component, so its own mass is counted once
        // alongside any nested ones.
        foreach (var item in GetComponentsInChildren<massScript>())
            m += item.OwnPlusMass();
        return m;
    }

    public void SetMass(float _mass)
    {
        mass = _mass;
        Upd();
    }

    public float OwnMass()
    {
        return mass;
    }

    public float OwnPlusMass()//свое
    {
        float m = 0;
        foreach (var tank in tanks)
        {
            if (tank.gameObject.activeInHierarchy)
                m += tank.F.GetAmount();
        }
        return mass + m;
    }

    public void Upd()
    {
        // RB and P are looked up lazily, so Upd works before AddRB; with no Rigidbody nothing
        // changes.
        if (RB == null)
            RB = GetComponent<Rigidbody>();
        if (RB != null)
        {
            if (P == null)
            {
                P = GetComponent<pickupable>();
            }
            if (P != null)
            {
                if (!P.pickedUp)
                {
                    RB.mass = Mass();
                }
               
            }
            else
            {
                RB.mass = Mass();
            }
        }

    }
}
