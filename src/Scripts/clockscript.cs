/*
 * Drives analog clock hands on every meter dial of type "time", setting second, minute and hour
 * hand angles each frame from the current time.
 */
using UnityEngine;
using UnityEngine.UI;

public class clockscript : MonoBehaviour {
    public meterscript meter;
    public static float add = 1.0f/16.0f;

    public bool hour;
    public bool minute;
    public bool second;
    public int hourindex;
    public int minuteindex;
    public int secondindex;
    public float t;
    private void Update () {
        foreach (meterscript.szamlap meter in meter.szamlapok) {
            if (meter.tipus == "time") {
                // The time plus the dial's offset and the fixed 1/16 shift is wrapped into 0 to 1,
                // then scaled to degrees.
                t = meter.value + add + mainscript.s.GetCurrentTime();
                while (t > 1) {
                    t--;
                }
                while (t < 0) {
                    t++;
                }
                // One unit of t gives 1440, 24 and 2 full turns of the second, minute and hour
                // hands; at t = 0.5 the hour hand is at 360.
                t *= 360;
                if (second) {
                    meter.forgo.szamok[secondindex].alakiertek = t*1440;
                }
                if (minute) { 
                    meter.forgo.szamok[minuteindex].alakiertek = t*24;
                }
                if (hour) { 
                    meter.forgo.szamok[hourindex].alakiertek = t*2;
                } 
            }
        }
    }
}
