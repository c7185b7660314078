/*
 * Tracks how jammed a device is and turns that into an output level. Output goes from maxOutput at
 * jamValue 0 down to 0 at the jam limit, and jamValue decays every frame. Every light group is
 * dimmed by the same ratio, relative to the intensity recorded at Start.
 */
using UnityEngine;

public class electronicsscript : MonoBehaviour
{
    public float output;
    public float lastoutput;
    public float maxOutput;
    public float overRideMaxJamValue;
    public float jamValue;
    [System.Serializable] public class lightclass
    {
        public Light[] lights;
        public float maxOutput;
    }
    public lightclass[] lights;
    public headlightscript headlight;
    public nyulscript nyul;
    public Transform TLastEmp;
    void Start()
    {
        foreach (lightclass l in lights)
        {
            // The first light's intensity is recorded as the whole group's full brightness, so
            // each group needs at least one light.
            l.maxOutput = l.lights[0].intensity;
        }
        UpdOutPut();
        lastoutput = output;
    }
    void UpdOutPut()
    {
        if(overRideMaxJamValue > 0)
            output = maxOutput * Mathf.InverseLerp(overRideMaxJamValue, 0, jamValue);
        else
            output = maxOutput * Mathf.InverseLerp(mainscript.maxJamValue, 0, jamValue);
    }
    float lastRefresh;
    void Update()
    {
        if(jamValue > 0)
        {
            jamValue -= mainscript.jamDecrease * Time.deltaTime;
            if (jamValue < 0)
                jamValue = 0;
        }
        UpdOutPut();
        foreach (lightclass l in lights)
        {
            foreach (Light li in l.lights)
            {
                if (overRideMaxJamValue > 0)
                    li.intensity = l.maxOutput * Mathf.InverseLerp(overRideMaxJamValue, 0, jamValue);
                else
                    li.intensity = l.maxOutput * Mathf.InverseLerp(mainscript.maxJamValue, 0, jamValue);
            }
        }
        if(Time.time - lastRefresh > 1 && lastoutput != output)
        {
            lastRefresh = Time.time;
        }
        // The headlight is refreshed every frame for as long as output stays below maximum.
        if (output < maxOutput && headlight != null)
        {
            headlight.RefreshLights();
        }
        lastoutput = output;
    }
}
