/*
 * Turns the transform mutato to show P.mutatok[i].value as an angle. Each frame, Update moves
 * value toward that reading by direct copy, angle interpolation or plain interpolation. It then
 * maps value from minValue..maxValue onto minAngle..maxAngle and writes the result to the enabled
 * local axes. TurnOn and TurnOff swap R's material.
 */
using UnityEngine;

public class mutatoscript : MonoBehaviour
{
    public Material OffM;
    public Material OnM;
    public Renderer R;
    public meterscript P;
    public int i;
    public float value;
    public Transform mutato;
    public bool X;
    public bool Y;
    public bool Z;
    public bool inv;
    public float minAngle;
    public float maxAngle;
    public float minValue;
    public float maxValue;
    /// <summary>
    /// Per-axis angles written each frame; an axis whose flag is off keeps the value set here.
    /// </summary>
    public float x;
    public float y;
    public float z;
    public float inputValueOffset;
    public bool noValueLerp;
    public bool lerpAngle;
    public float lerpSpeedMultiplier;
    public float currentLerp;

    public void TurnOn()
    {
        R.material = OnM;
    }

    public void TurnOff()
    {
        R.material = OffM;
    }

    void Start()
    {
        // A zero multiplier would freeze interpolation, so it is treated as 1.
        if (lerpSpeedMultiplier == 0)
            lerpSpeedMultiplier = 1;
    }

    void Update()
    {
        if (noValueLerp)
        {
            value = P.mutatok[i].value + inputValueOffset;
        }
        else if (lerpAngle)
        {
            // The rate is 8 × lerpSpeedMultiplier per second, and the result is wrapped back into
            // minAngle..maxAngle by one span.
            value = Mathf.LerpAngle(value, P.mutatok[i].value, Time.deltaTime * 8 * lerpSpeedMultiplier);
            if (value > maxAngle)
                value -= maxAngle - minAngle;
            if (value < minAngle)
                value += maxAngle - minAngle;
        }
        else
            value = Mathf.Lerp(value, P.mutatok[i].value, Time.deltaTime * 8 * lerpSpeedMultiplier);

        // InverseLerp clamps to 0..1. With values 0..100 and angles -90..90, a value of 25 gives
        // 0.25 and -45 degrees, or 45 degrees with inv.
        currentLerp = Mathf.InverseLerp(minValue, maxValue, value + inputValueOffset);

        if (inv)
            currentLerp = 1 - currentLerp;
        if (X) x = Mathf.Lerp(minAngle, maxAngle, currentLerp);
        if (Y) y = Mathf.Lerp(minAngle, maxAngle, currentLerp);
        if (Z) z = Mathf.Lerp(minAngle, maxAngle, currentLerp);
        
        mutato.localEulerAngles = new Vector3(x, y, z);
    }
}
