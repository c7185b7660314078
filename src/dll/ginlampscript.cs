/*
 * Makes a lamp glow while it is rubbed, where any washTrigger repairValue above zero counts as a
 * rub. The glow value climbs at gainValue per second up to 1, then falls at loseValue per second
 * toward 0 once a full second passes without a rub. Curves map that value to light intensity,
 * light range and emission color.
 */
using UnityEngine;

public class ginlampscript : MonoBehaviour
{
    public bool rubbing;
    public float value;
    public Light light;
    public Material M;
    public Renderer R;
    public float gainValue;
    public float loseValue;
    public AnimationCurve intensity;
    public AnimationCurve range;
    public Gradient emission;
    public washtriggerscript washTrigger;
    private float lastRubbed;
    public bool started;
    void Start()
    {
        started = true;
        // Works on a copy of the material so the emission change does not reach other renderers.
        // OnDestroy frees only that copy, and only if Start has run.
        M = new Material(M);
        R.sharedMaterial = M;
    }
    void OnDestroy()
    {
        if (started)
        {
            Destroy(M);
        }
    }
    void Update()
    {
        if (washTrigger.repairValue>0)
        {
            rubbing = true;
            // Clears repairValue so each rub is counted once.
            washTrigger.repairValue = 0;
            lastRubbed = Time.time;
        }
        else
        {
            if (Time.time-lastRubbed>=1f)
            {
                rubbing=false;
            }
        }
        if (rubbing)
        {
            if (value<1)
            {
                // With gainValue 0.5 and sleepModifier 1, going from dark to full glow takes 2
                // seconds.
                value += gainValue * Time.deltaTime * mainscript.s.sleepModifier;
                if (value>1)
                {
                    value = 1;
                }
            }
        }
        else
        {
            if (value>0)
            {
                value -= loseValue * Time.deltaTime * mainscript.s.sleepModifier;
                if (value<0)
                {
                    value = 0;
                }
            }
        }
        light.intensity = intensity.Evaluate(value);
        light.range = range.Evaluate(value);
        M.SetColor("_EmissionColor", emission.Evaluate(value));
    }
}
