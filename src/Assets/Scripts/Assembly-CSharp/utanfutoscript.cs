/*
 * Keeps a rigidbody's centre of mass at one of two marker transforms, chosen by whether the body
 * is attached. While a linked usable control is in turn state 1, it also applies one brake torque
 * to every listed wheel collider.
 */
using UnityEngine;
using System.Collections.Generic;
public class utanfutoscript : MonoBehaviour
{
    public Rigidbody RB;
    public Transform CenterOfMass;
    public Transform CenterOfMassAttached;
    public List<WheelCollider> wheels;
    public bool attached;
    public rearlights rear;
    public float brakeForce;
    public usablescript brake;

    void Start()
    {
        // Start uses the unattached marker and clears the rear-light link. The method is public so
        // the attached state can be switched later.
        RefreshCenterOffMass(false, null);
    }
    public void RefreshCenterOffMass(bool _attached, rearlights _rear)
    {
        attached = _attached;
        rear = _rear;
        RB = GetComponent<Rigidbody>();
        if (RB != null)
        {
            RB.interpolation = mainscript.RBI();
            // The marker's world position is converted to local space because
            // Rigidbody.centerOfMass is relative to the body's own transform.
            if (attached)
                RB.centerOfMass = transform.InverseTransformPoint(CenterOfMassAttached.position);
            else
                RB.centerOfMass = transform.InverseTransformPoint(CenterOfMass.position);
        }
    }

    private void Update()
    {
        if (brake != null)
        {
            // Any other state releases the brakes. With no brake control assigned, wheel torque is
            // left as it was.
            if (brake.currentTurnState == 1)
            {
                foreach (WheelCollider w in wheels)
                    w.brakeTorque = brakeForce;
            }
            else
            {
                foreach (WheelCollider w in wheels)
                    w.brakeTorque = 0;
            }
        }
    }
}
