/*
 * Drives a finger's joints from one scalar, easing it toward the requested value and posing each
 * joint between an open and a closed pose. Upd smooths value toward the target with a
 * frame-rate-scaled Lerp, then passes it to every joint. Each joint reads its poses from optional
 * Open/Close transforms or from stored parent-local values, and blends position and rotation
 * through its own curves. OnValidate turns three inspector checkboxes into one-shot editor actions
 * that capture or restore a joint's local rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class vrFingerScript : MonoBehaviour
{
    public List<vrFingerJointClass> fingerJoints;
    public float value;
    public float targetValue;

    public void Upd(float _value)
    {
        targetValue = _value;
        // The factor is deltaTime * 15, so at 60 fps a quarter of the remaining gap closes each
        // frame (1/60 * 15 = 0.25). Mathf.Lerp clamps factors above 1, so on very long frames
        // value snaps to the target.
        value = Mathf.Lerp(value, targetValue, Time.deltaTime * 15f);
        for (int i = 0; i < fingerJoints.Count; i++)
        {
            fingerJoints[i].Upd(value);
        }
    }

    private void OnValidate()
    {
        for (int i = 0; i < fingerJoints.Count; i++)
        {
            // Each flag is cleared after use so it behaves like a button in the inspector.
            if (fingerJoints[i].getOpenRot)
            {
                fingerJoints[i].getOpenRot = false;
                // Stored as local Euler angles, matching how Upd applies openRot relative to T's
                // parent.
                fingerJoints[i].openRot = fingerJoints[i].T.localEulerAngles;
            }
            if (fingerJoints[i].getCloseRot)
            {
                fingerJoints[i].getCloseRot = false;
                fingerJoints[i].closeRot = fingerJoints[i].T.localEulerAngles;
            }
            if(fingerJoints[i].resetRot)
            {
                fingerJoints[i].resetRot = false;
                fingerJoints[i].T.localEulerAngles = fingerJoints[i].openRot;
            }
        }
    }

    [System.Serializable]
    public class vrFingerJointClass
    {
        public Transform T;
        public Transform Open;
        public Transform Close;
        public bool ignorePos;
        public bool ignoreRot;
        public Vector3 openPos;
        public Vector3 openRot;
        public Vector3 closePos;
        public Vector3 closeRot;
        public AnimationCurve posCurve;
        public AnimationCurve rotCurve;
        public Vector3 targetopenPos;
        public Vector3 targetopenRot;
        public Vector3 targetclosePos;
        public Vector3 targetcloseRot;
        public bool getOpenRot;
        public bool getCloseRot;
        public bool resetRot;

        /// <summary>
        /// Open and Close transforms take precedence. Without them, the stored pos/rot values are
        /// read in the parent's local space, which needs T to have a parent.
        /// </summary>
        public void Upd(float _value)
        {
            
            if (Open != null)
            {
                targetopenPos = Open.position;
                targetopenRot = Open.eulerAngles;
            }
            else
            {
                targetopenPos = T.parent.TransformPoint(openPos);
                targetopenRot = (T.parent.rotation * Quaternion.Euler(openRot)).eulerAngles;
            }
            if (Close != null)
            {
                targetclosePos = Close.position;
                targetcloseRot = Close.eulerAngles;
            }
            else
            {
                targetclosePos = T.parent.TransformPoint(closePos);
                targetcloseRot = (T.parent.rotation * Quaternion.Euler(closeRot)).eulerAngles;
            }
            // LerpUnclamped lets a curve output outside 0..1 overshoot either pose; e.g. 1.2 puts
            // the joint 20% past the closed position.
            if (!ignorePos) T.position = Vector3.LerpUnclamped(targetopenPos, targetclosePos, posCurve.Evaluate(_value));
            if (!ignoreRot) T.rotation = Quaternion.LerpUnclamped(Quaternion.Euler(targetopenRot), Quaternion.Euler(targetcloseRot), rotCurve.Evaluate(_value));
        }
    }
}
