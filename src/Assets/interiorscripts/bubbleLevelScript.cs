/*
 * Animates spirit-level bubbles from how tilted each t1–t2 axis is relative to world up. Each
 * frame GetValue smooths every bubble's value toward a curve of its tilt, then Upd places and
 * scales the bubble from that value. Upd only reads value, so GetValue has to run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class bubbleLevelScript : MonoBehaviour
{
    [Serializable]
    public class bubbleClass
    {
        public float lerp;
        public AnimationCurve bubbleCurve;
        public Transform bubble;
        public Transform t1;
        public Transform t2;

        public AnimationCurve scaleZCurve;
        public AnimationCurve scaleXYCurve;
        public float minScaleXY;
        public float maxScaleXY;
        public float minScaleZ;
        public float maxScaleZ;
        public float moveXY;
        public AnimationCurve moveXYCurve;

        public float value;
        private float xyscale;
        private Vector3 up;
        public void GetValue()
        {
            // The axis dot up runs from -1 to 1, and InverseLerp maps it to 0..1: a level axis
            // gives 0.5 and t2 straight above t1 gives 1. lerp × deltaTime sets how fast value
            // follows.
            value = Mathf.Lerp(value, bubbleCurve.Evaluate(Mathf.InverseLerp(-1, 1, Vector3.Dot((t2.position - t1.position).normalized, Vector3.up))), lerp * Time.deltaTime);
        }
        public void Upd()
        {
            bubble.position = Vector3.Lerp(t1.position, t2.position, value);
            // up is world up with its component along the axis removed, giving the vial's own up,
            // along which the bubble is lifted by moveXY times the curve.
            up = Vector3.ProjectOnPlane(Vector3.up, (t2.position - t1.position).normalized);
            bubble.position += up*moveXY* moveXYCurve.Evaluate(value);
            xyscale = Mathf.Lerp(minScaleXY, maxScaleXY, scaleXYCurve.Evaluate(value));
            // X and Y share one scale, and Z takes its own curve.
            bubble.localScale = new Vector3(xyscale, xyscale, Mathf.Lerp(minScaleZ, maxScaleZ, scaleZCurve.Evaluate(value)));
        }
    }
    public List<bubbleClass> bubbles;
    public void GetValue()
    {
        foreach (bubbleClass B in bubbles)
        {
            B.GetValue();
        }
    }
    public void Upd()
    {
        foreach (bubbleClass B in bubbles)
        {
            B.Upd();
        }
    }
    private void Update()
    {
        GetValue();
        Upd();
    }
}
