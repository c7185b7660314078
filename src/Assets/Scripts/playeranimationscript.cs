using UnityEngine;

// The IK targets of a player's character (head, hands, legs, pelvis) relative to its root T. The local
// player (fpscontroller.anim) moves the targets itself and syncScript sends them; a remote player
// (mpplayerscript.anim) is posed from what arrives (setPose, SetThRotX).
public class playeranimationscript : MonoBehaviour
{
    public Transform T;
    public Transform HHTarget;
    public Transform LHTarget;
    public Transform RHTarget;
    public Transform LLTarget;
    public Transform RLTarget;
    public Transform Pelvis;

    [Header("Settings")]
    public Transform Th;
    public float poseLerp = 15f;
    public float headBobM = 0.002f;
    public float headBobMax = 0.05f;
    public float headBobLerp = 5f;

    /// <summary>
    /// Until the first pose arrives, LateUpdate leaves the targets alone.
    /// </summary>
    private bool posed;
    private readonly Vector3[] posePos = new Vector3[6];
    private readonly Vector3[] poseRot = new Vector3[6];
    private Vector3 lastBobVelocity;
    private Vector3 bob;

    private void Awake()
    {
        if (T == null)
        {
            T = transform;
        }
        HHTarget = Target(HHTarget, "HHTarget");
        LHTarget = Target(LHTarget, "LHTarget");
        RHTarget = Target(RHTarget, "RHTarget");
        LLTarget = Target(LLTarget, "LLTarget");
        RLTarget = Target(RLTarget, "RLTarget");
        Pelvis = Target(Pelvis, "Pelvis");
    }

    // A character built without one of its IK targets gets an empty one at its root.
    private Transform Target(Transform _t, string _name)
    {
        if (_t != null)
        {
            return _t;
        }
        Transform t = new GameObject(_name).transform;
        t.parent = T;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        return t;
    }

    private Transform[] Targets()
    {
        return new Transform[] { HHTarget, LHTarget, RHTarget, LLTarget, RLTarget, Pelvis };
    }

    // Positions local to T and rotations as euler angles relative to T's, in the order SendPlayerAnim sends them.
    public void setPose(Vector3 _hh, Vector3 _lh, Vector3 _rh, Vector3 _ll, Vector3 _rl, Vector3 _p,
        Vector3 _hhr, Vector3 _lhr, Vector3 _rhr, Vector3 _llr, Vector3 _rlr, Vector3 _pr)
    {
        bool first = !posed;
        posed = true;
        posePos[0] = _hh; posePos[1] = _lh; posePos[2] = _rh; posePos[3] = _ll; posePos[4] = _rl; posePos[5] = _p;
        poseRot[0] = _hhr; poseRot[1] = _lhr; poseRot[2] = _rhr; poseRot[3] = _llr; poseRot[4] = _rlr; poseRot[5] = _pr;
        // The first pose is applied at once, so a newly seen player doesn't glide in from its
        // root.
        if (first)
        {
            ApplyPose(1f);
        }
    }

    public void SetThRotX(float _x)
    {
        if (Th != null)
        {
            // Only x is replaced; y and z keep their values.
            Vector3 e = Th.localEulerAngles;
            Th.localEulerAngles = new Vector3(_x, e.y, e.z);
        }
    }

    private void LateUpdate()
    {
        if (posed)
        {
            // The blend per frame is deltaTime * poseLerp, clamped. At 15 and 60 fps each target
            // moves a quarter of the way. A poseLerp of 0 or below snaps.
            ApplyPose(poseLerp > 0f ? Mathf.Clamp01(Time.deltaTime * poseLerp) : 1f);
        }
    }

    private void ApplyPose(float _lerp)
    {
        Transform[] targets = Targets();
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i] == null)
            {
                continue;
            }
            // The received values are relative to T, so they are resolved through T every frame
            // and the targets follow the root as it moves.
            targets[i].position = Vector3.Lerp(targets[i].position, T.TransformPoint(posePos[i]), _lerp);
            targets[i].rotation = Quaternion.Slerp(targets[i].rotation, Quaternion.Euler(T.eulerAngles + poseRot[i]), _lerp);
        }
    }

    // The head's offset in a moving vehicle: it lags behind the vehicle's changes of speed, along the
    // given axes, and settles back when the speed is steady (or at once when dead).
    public Vector3 CarHeadBob(float _dt, Vector3 _velocity, bool _died, Vector3 _right, Vector3 _up, Vector3 _forward)
    {
        Vector3 target = Vector3.zero;
        // Requiring _dt above zero keeps the acceleration from dividing by zero.
        if (!_died && _dt > 0f)
        {
            Vector3 accel = (_velocity - lastBobVelocity) / _dt;
            // The offset runs against the acceleration. Speeding up from 10 to 12 along _forward
            // in 0.1 s gives 20, so the target is 0.04 back along _forward, within headBobMax
            // 0.05.
            target = -(_right * Vector3.Dot(accel, _right) + _up * Vector3.Dot(accel, _up) + _forward * Vector3.Dot(accel, _forward)) * headBobM;
            target = Vector3.ClampMagnitude(target, headBobMax);
        }
        // Stored even when dead or when _dt is zero, so the next call measures from the current
        // speed.
        lastBobVelocity = _velocity;
        bob = _died ? Vector3.zero : Vector3.Lerp(bob, target, Mathf.Clamp01(_dt * headBobLerp));
        return bob;
    }
}
