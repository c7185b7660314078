/*
 * Lights a row of LED renderers by swapping their materials. Each LED is on while value lies
 * within its own minValue..maxValue range and off below it. Above the range it stays on only if
 * stayOnAfterMaximum is set. Upd runs only when called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ledkijelzoscript : MonoBehaviour
{
    [System.Serializable]
    public class led
    {
        public Renderer r;
        public Material on;
        public Material off;
        public float minValue;
        public float maxValue;
        public bool stayOnAfterMaximum;
    }
    public List<led> leds;
    public string vname;
    public float multiplier;
    public float value;
    public float debouncegainlerp;
    public float minValue;
    public float maxValue;
    public bool clamp;

    public void Upd()
    {
        if (clamp) {
            value = Mathf.Clamp(value, minValue, maxValue);
            // Clamp lets NaN through unchanged, and NaN fails both comparisons, so a NaN value is
            // reset to 0.
            if(!(value >= minValue && value <= maxValue)) {
                value = 0;
            }
        }
        foreach (led l in leds) {
            if (value < l.minValue) {
                l.r.material = l.off;
            }
            else if (value > l.maxValue) {
                if (l.stayOnAfterMaximum) {
                    l.r.material = l.on;
                }
                else {
                    l.r.material = l.off;
                }
            }
            else {
                l.r.material = l.on;
            }
        }// foreach led
    }// void Upd()
}
