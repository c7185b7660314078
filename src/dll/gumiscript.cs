/*
 * Sets both slip values between mainscript's minimum and maximum by part state over 0–4. State 2
 * gives the midpoint, and states outside that range clamp.
 */
using UnityEngine;

public class gumiscript : MonoBehaviour
{
    public partconditionscript pc;
    public float radius;
    public float slip1;
    public float slip2;

    public void Refresh()
    {
        slip1 = Mathf.Lerp(mainscript.s.WheelSlip1Min, mainscript.s.WheelSlip1Max, Mathf.InverseLerp(0, 4, pc.state));
        slip2 = Mathf.Lerp(mainscript.s.WheelSlip2Min, mainscript.s.WheelSlip2Max, Mathf.InverseLerp(0, 4, pc.state));
    }
}
