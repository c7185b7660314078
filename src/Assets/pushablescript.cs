/*
 * Applies a push force to this object's rigidbody. If requested while connected, it also sends the
 * push to other players, keyed by the save ID and a local-space hit point.
 */
using UnityEngine;

public class pushablescript : MonoBehaviour
{
    public float modifier;

    public bool onlyProjected;

    public bool both;

    public bool pushEvenIfSameParent;

    private Rigidbody RB;

    private Vector3 dir;

    private Vector3 lPos;

    private tosaveitemscript tosave;

    public void PushLocal(Vector3 _dir, Vector3 _pos)
    {
        // Converts a local point to world space and pushes without sending anything over the
        // network.
        _pos = transform.TransformPoint(_pos);
        Push(_dir, _pos, _sendMulti: false);
    }

    public void Push(Vector3 _dir, Vector3 _pos, bool _sendMulti)
    {
        if (!RB)
            RB = GetComponent<Rigidbody>();
        if ((bool)RB)
        {
            if (syncScript.IsConnected() & _sendMulti)
            {
                if (!tosave)
                    tosave = GetComponentInParent<tosaveitemscript>();
                if ((bool)tosave)
                {
                    // The point is sent in local space so it can be rebuilt against another copy
                    // of the object, as PushLocal does.
                    lPos = transform.InverseTransformPoint(_pos);
                    syncScript.s.SendPush(tosave.idInSave, _dir, lPos);
                }
            }
            _dir *= RB.mass * mainscript.s.pushForce;
            // With both set, a push is flattened to horizontal only when it is already within 45
            // degrees of horizontal. Steeper pushes keep their vertical part.
            if (both)
            {
                dir = Vector3.ProjectOnPlane(_dir, Vector3.up);
                if (Vector3.Angle(dir, _dir) < 45f)
                    _dir = dir;
            }
            else if (onlyProjected)
                _dir = Vector3.ProjectOnPlane(_dir, Vector3.up);
            RB.AddForceAtPosition(_dir * Time.deltaTime * modifier, _pos);
        }
    }
}
