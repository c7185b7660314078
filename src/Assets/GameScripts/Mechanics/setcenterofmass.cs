/*
 * Takes a physics body out of the simulation and later rebuilds it with the same settings. Start
 * applies the centre of mass and, when removeRBOnPause is set, registers the component in
 * mainscript.s.SetCenterOfMassList. Pause copies drag, mass, velocities and any ConfigurableJoint
 * settings into private fields, then destroys the joint and the Rigidbody. UnPause adds a new
 * Rigidbody from those fields and points the car, sled, seat, mass and save scripts at it. If a
 * joint existed, it rebuilds the joint and reconnects it through a coroutine once the partner
 * object has a Rigidbody again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class setcenterofmass : MonoBehaviour
{

    /// <summary>
    /// T.localPosition is copied unchanged into the Rigidbody's local-space centerOfMass, so it
    /// lines up only when T is a direct child of this object.
    /// </summary>
    public Transform T;
    public Rigidbody R;
    /// <summary>
    /// When set, Start adds this component to mainscript.s.SetCenterOfMassList and OnDestroy
    /// removes it.
    /// </summary>
    public bool removeRBOnPause;
    public carscript car;
    public szankoScript szan;
    public bool setRotationBeforeJoin;
    /// <summary>
    /// These fields are written by Pause and read back by UnPause, so they hold the values from the
    /// most recent Pause.
    /// </summary>
    private float RDrag;
    private float RMass;
    private Vector3 RVelocity;
    private Vector3 RAngularVelocity;
    /// <summary>
    /// Pause writes this flag and UnPause reads it. If it is false, UnPause builds no new body.
    /// </summary>
    public bool hadRigidbodyOnPause = false;
    private bool hadJoint;
    private ConfigurableJoint j;

    private Quaternion rotBefore;
    massScript masss;
    tosaveitemscript tosave;

    /// <summary>
    /// The partner is stored as a Transform rather than a Rigidbody because its Rigidbody may also
    /// be destroyed and rebuilt, and SetConnectedBody looks it up again.
    /// </summary>
    Transform connectedBody;
    Vector3 anchor;
    Vector3 connectedAnchor;
    ConfigurableJointMotion xMotion;
    ConfigurableJointMotion yMotion;
    ConfigurableJointMotion zMotion;

    ConfigurableJointMotion angularXMotion;
    ConfigurableJointMotion angularYMotion;
    ConfigurableJointMotion angularZMotion;



    SoftJointLimit lowAngularXLimit;
    SoftJointLimit highAngularXLimit;
    SoftJointLimit angularYLimit;
    SoftJointLimit angularZLimit;
    SoftJointLimit linearLimit;
    bool enableCollision;
    bool enablePreprocessing;
    SoftJointLimitSpring angularXLimitSpring;
    SoftJointLimitSpring angularYZLimitSpring;
    SoftJointLimitSpring linearLimitSpring;


    void Start()
    {
        // A Rigidbody assigned in the Inspector is used first; otherwise the one on this object is
        // used. With neither, no centre of mass is set.
        if (R == null)
        {
            R = GetComponent<Rigidbody>();
        }
        if (R != null)
        {
            SetCenterOfMass();
        }
        if (removeRBOnPause)
        {
            mainscript.s.SetCenterOfMassList.Add(this);
        }
    }

    private void OnDestroy()
    {
        // The Contains check skips Remove when the entry is already gone.
        if (removeRBOnPause && mainscript.s.SetCenterOfMassList.Contains(this))
        {
            mainscript.s.SetCenterOfMassList.Remove(this);
        }
    }
    public void SetCenterOfMass()
    {
        if (T != null)
            R.centerOfMass = T.localPosition;
    }

    public void Pause()
    {
        if (car != null)
            car.enabled = false;
        // Pause fetches the Rigidbody again instead of trusting R, because R may point to a body
        // that has since been replaced.
        R = GetComponent<Rigidbody>();
        if (R != null)
        {
            hadRigidbodyOnPause = true;
            RDrag = R.drag;
            RMass = R.mass;
            RVelocity = R.velocity;
            RAngularVelocity = R.angularVelocity;
            j = GetComponent<ConfigurableJoint>();
            if (j != null)
            {

                hadJoint = true;
                // The joint settings are copied before Destroy so SetJointInfo can rebuild an
                // identical joint.
                SaveJointInfo();

                Destroy(j);
            }
            else
            {
                hadJoint = false;
            }
            // The joint is removed before the Rigidbody because a joint needs a Rigidbody on its
            // object.
            Destroy(R);
        }
        else
        {
            hadRigidbodyOnPause = false;
        }
    }

    public void UnPause()
    {
        R = GetComponent<Rigidbody>();
        // If a body exists when UnPause starts, Pause runs first and saves that body's current
        // velocities and joint. The body is then removed so the next block rebuilds it from those
        // saved values.
        if (hadRigidbodyOnPause && R != null)
        {
            Pause();
            if (j != null)
                DestroyImmediate(j);
            // DestroyImmediate removes the body at once rather than at the end of the frame. Unity
            // allows only one Rigidbody per GameObject, so AddComponent below would fail while the
            // old one was still there.
            DestroyImmediate(R);
            R = null;
        }
        if (R == null && hadRigidbodyOnPause)
        {
            R = gameObject.AddComponent<Rigidbody>();
            R.drag = RDrag;
            R.mass = RMass;
            // These settings are not part of the snapshot, so each rebuilt body gets continuous
            // dynamic detection and the interpolation mode returned by mainscript.RBI().
            R.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            R.interpolation = mainscript.RBI();
            R.velocity = RVelocity;
            R.angularVelocity = RAngularVelocity;

            // centerOfMass is reset on every new Rigidbody, so it has to be applied again.
            SetCenterOfMass();
            // Other scripts held references to the destroyed body, so each one is pointed at the
            // new Rigidbody.
            if (car != null)
            {
                car.RB = R;
                car.enabled = true;
            }
            if (szan != null)
            {
                szan.rb = R;
            }
            // The joint is rebuilt after the body exists, because AddComponent<ConfigurableJoint>
            // adds a Rigidbody of its own when none is present.
            if (hadJoint)
            {
                SetJointInfo();
            }

            seatscript[] seats;
            seats = GetComponentsInChildren<seatscript>();

            foreach (seatscript seat in seats)
            {
                seat.RB = R;
            }

            masss = R.GetComponent<massScript>();
            if(masss != null)
                masss.RB = R;
        }
        if (R != null)
        {
            tosave = R.GetComponent<tosaveitemscript>();
            if (tosave != null)
            {
                tosave.RB = R;
                if (tosave.P != null)
                    tosave.P.RB = R;

                // A buried item's body is made kinematic, so velocity does not move it.
                if (tosave.buried)
                    R.isKinematic = true;
            }
        }
    }
    public void SaveJointInfo()
    {
        // Only the partner's Transform is kept. The Rigidbody reference would not survive that
        // body being destroyed during the pause.
        connectedBody = j.connectedBody.transform;
        anchor = j.anchor;
        connectedAnchor = j.connectedAnchor;

        xMotion = j.xMotion;
        yMotion = j.yMotion;
        zMotion = j.zMotion;

        angularXMotion = j.angularXMotion;
        angularYMotion = j.angularYMotion;
        angularZMotion = j.angularZMotion;

        lowAngularXLimit = j.lowAngularXLimit;
        highAngularXLimit = j.highAngularXLimit;
        angularYLimit = j.angularYLimit;
        angularZLimit = j.angularZLimit;
        linearLimit = j.linearLimit;

        enableCollision = j.enableCollision;
        enablePreprocessing = j.enablePreprocessing;

        angularXLimitSpring = j.angularXLimitSpring;
        angularYZLimitSpring = j.angularYZLimitSpring;
        linearLimitSpring = j.linearLimitSpring;

        // rotBefore is restored by SetConnectedBody once the joint has been connected.
        if (setRotationBeforeJoin)
            rotBefore = transform.rotation;
    }

    public void SetJointInfo()
    {
        // The object is turned to the partner's rotation while the joint is built and connected.
        // SetConnectedBody turns it back to rotBefore afterwards.
        if (setRotationBeforeJoin)
            transform.rotation = connectedBody.rotation;
        j = gameObject.AddComponent<ConfigurableJoint>();
        j.anchor = anchor;
        j.connectedAnchor = connectedAnchor;

        j.xMotion = xMotion;
        j.yMotion = yMotion;
        j.zMotion = zMotion;

        j.angularXMotion = angularXMotion;
        j.angularYMotion = angularYMotion;
        j.angularZMotion = angularZMotion;


        j.lowAngularXLimit = lowAngularXLimit;
        j.highAngularXLimit = highAngularXLimit;
        j.angularYLimit = angularYLimit;
        j.angularZLimit = angularZLimit;
        j.linearLimit = linearLimit;

        j.enableCollision = enableCollision;
        j.enablePreprocessing = enablePreprocessing;

        j.angularXLimitSpring = angularXLimitSpring;
        j.angularYZLimitSpring = angularYZLimitSpring;
        j.linearLimitSpring = linearLimitSpring;

        // The partner may not have its Rigidbody back yet, so the connection is retried over later
        // frames instead of being set here.
        StartCoroutine(C_SetConnectedBody());
    }

    public IEnumerator C_SetConnectedBody()
    {

        while (!SetConnectedBody())
        {
            // Checks once per frame, at the end of the frame, and keeps waiting as long as the
            // partner has no Rigidbody.
            yield return new WaitForEndOfFrame();
        }
    }

    Rigidbody cr;
    public bool SetConnectedBody()
    {
        // Returns false, leaving the joint unconnected, until the stored partner Transform has a
        // Rigidbody. Then the joint is connected and the saved rotation restored.
        cr = connectedBody.GetComponent<Rigidbody>();
        if (cr == null)
            return false;
        j.connectedBody = cr;
        if (setRotationBeforeJoin)
            transform.rotation = rotBefore;
        return true;
    }
}
