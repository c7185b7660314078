/*
 * Drives an AI character's humanoid Animator. Update eases forward and turn values toward their
 * targets, sends them and the crouch flag to the Animator each frame, and fades idle hands.
 * OnAnimatorIK then turns the head toward ai.target and places both hands at their IK targets.
 * Callers invoke Hold every frame a hand should reach a point, which raises that hand's weight.
 */
using System;
using UnityEngine;
public class newAiAnim : MonoBehaviour
{
    [Serializable]
    public class handik
    {
        public float lastTime;
        public float weight;
        public Transform t;

        /// <summary>
        /// Moves the hand target and records the time; weight climbs by handWeightUp per second, so
        /// at 2 it goes from 0 to 1 in half a second.
        /// </summary>
        public void Upd(Vector3 _pos, float _handWeightUp)
        {
            t.position = _pos;
            lastTime = Time.time;
            weight = Mathf.MoveTowards(weight, 1f, Time.deltaTime * _handWeightUp);
        }

        /// <summary>
        /// Fades only once handWeightDownMinTime seconds pass without Upd, so short gaps between
        /// Hold calls keep the hand up.
        /// </summary>
        public void Upd2(float _handWeightDownMinTime, float _handWeightDown)
        {
            if (Time.time - lastTime > _handWeightDownMinTime)
            {
                weight = Mathf.MoveTowards(weight, 0f, Time.deltaTime * _handWeightDown);
            }
        }
    }

    public newAiScript ai;

    public Animator anim;

    public float forwardLerp;

    public float turnLerp;

    public float lookLerp;

    public float targetForward;

    public float targetTurn;

    public bool onGround;

    public bool duck;

    public float currentForward;

    public float currentTurn;

    public Vector3 lookTarget;

    public float handWeightUp;

    public float handWeightDown;

    public float handWeightDownMinTime;

    public Vector3 handpos;

    public float lastHeld;

    public handik lh;

    public handik rh;

    private void Start()
    {
        // Hand targets exist only after Start, so Hold or IK before it would hit a null transform.
        lh.t = new GameObject().transform;
        lh.t.gameObject.name = "AI_LHT";
        lh.t.parent = base.transform;
        rh.t = new GameObject().transform;
        rh.t.gameObject.name = "AI_RHT";
        rh.t.parent = base.transform;
    }

    private void Update()
    {
        // Scaling t by deltaTime gives frame-rate-dependent exponential easing; Mathf.Lerp clamps
        // t, so a large product snaps straight to the target.
        currentForward = Mathf.Lerp(currentForward, targetForward, Time.deltaTime * forwardLerp);
        currentTurn = Mathf.Lerp(currentTurn, targetTurn, Time.deltaTime * turnLerp);
        anim.SetFloat("Forward", currentForward);
        anim.SetFloat("Turn", currentTurn);
        anim.SetBool("Crouch", duck);
        lh.Upd2(handWeightDownMinTime, handWeightDown);
        rh.Upd2(handWeightDownMinTime, handWeightDown);
    }

    private void OnAnimatorIK(int layerIndex)
    {
        ai.TargetNull();
        lookTarget = Vector3.Lerp(lookTarget, ai.target.position, Time.deltaTime * lookLerp);
        anim.SetLookAtPosition(lookTarget);
        anim.SetLookAtWeight(1f);
        anim.SetIKPosition(AvatarIKGoal.LeftHand, lh.t.position);
        anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, lh.weight);
        anim.SetIKPosition(AvatarIKGoal.RightHand, rh.t.position);
        anim.SetIKPositionWeight(AvatarIKGoal.RightHand, rh.weight);
    }

    public void Hold(Vector3 _pos, bool leftHand)
    {
        if (leftHand)
        {
            lh.Upd(_pos, handWeightUp);
        }
        else
        {
            rh.Upd(_pos, handWeightUp);
        }
    }
}
