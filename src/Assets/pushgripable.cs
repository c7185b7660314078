/*
 * Holds push-and-steer state for a gripped object. GetRot returns the yaw change around world up
 * since its last call and stores the new forward.
 */
using UnityEngine;

public class pushgripable : MonoBehaviour
{
    public Transform HT;

    public carscript car;

    public bool inuse;

    public float steerValue;

    public Vector3 pushValue;

    public Vector3 lastForward;

    public float GetRot()
    {
        float result = Vector3.SignedAngle(lastForward, base.transform.forward, Vector3.up);
        lastForward = base.transform.forward;
        return result;
    }
}
