/*
 * Drives a glow level, lerp in the range 0 to 1, that sets light intensity, emission colour and
 * particle rate between their min and max values. Callers invoke Up on every frame they heat the
 * ember; Update lets the glow fall whenever no Up arrived. End locks in the end values and
 * disables the component, and STart applies the start values.
 */
using UnityEngine;

public class emberScript : MonoBehaviour
{
    public Material material;
    public Renderer r;
    public Light feny;
    public ParticleSystem ps;
    ParticleSystem.EmissionModule em;
    public float startLightIntensity;
    public float minLightIntensity;
    public float maxLightIntensity;
    public float endLightIntensity;
    [ColorUsage(true, true)] public Color startC;
    [ColorUsage(true, true)] public Color minC;
    [ColorUsage(true, true)] public Color maxC;
    [ColorUsage(true, true)] public Color endC;
    public float startParticle;
    public float minParticle;
    public float maxParticle;
    public float endParticle;
    public float speedUp;
    public float speedDown;
    public float lerp;
    bool up;
    bool done;
    bool end;
    bool started;
    void Start()
    {
        if (!started)
            FStart();
    }
    void FStart()
    {
        started = true;
        if (r != null)
        {
            // Each renderer gets its own material copy, so SetColor changes only this object.
            material = r.sharedMaterial = new Material(material);
        }
        if (ps != null)
            em = ps.emission;
        STart();
    }
    private void Update()
    {
        if (!done)
        {
            // An Up call this frame suppresses decay; clearing the flag lets decay resume on the
            // next frame without a call.
            if (up)
            {
                up = false;
            }
            else
            {
                lerp = Mathf.Clamp(lerp - (speedDown * Time.deltaTime), 0, 1);
                // After a final update at 0, done stops further work until the next Up.
                if (lerp <= 0)
                {
                    Upd();
                    done = true;
                }
                else
                {
                    Upd();
                }
            }
        }
    }
    public void Up()
    {
        if(!started)
            FStart();
        // Once End has run, Up is ignored.
        if (end)
            return;
        done = false;
        up = true;
        lerp = Mathf.Clamp(lerp + (speedUp * Time.deltaTime),0,1);
        Upd();
    }
    void Upd()
    {
        if (feny != null)
            feny.intensity = Mathf.Lerp(minLightIntensity, maxLightIntensity, lerp);
        if (material != null)
            material.SetColor("_EmissionColor", Color.Lerp(minC, maxC, lerp));
        if (ps != null)
            em.rateOverTimeMultiplier = Mathf.Lerp(minParticle, maxParticle, lerp);
    }
    public void STart()
    {
        if (feny != null)
            feny.intensity = startLightIntensity;
        if (material != null)
            material.SetColor("_EmissionColor", startC);
        if (ps != null)
            em.rateOverTimeMultiplier = startParticle;
        // Marking done keeps Update from overwriting the start values until the first Up.
        done = true;
    }
    public void End()
    {
        if(!started)
            FStart();
        if (feny != null)
            feny.intensity = endLightIntensity;
        if (material != null)
            material.SetColor("_EmissionColor", endC);
        if (ps != null)
            em.rateOverTimeMultiplier = endParticle;
        end = true;
        enabled = false;
    }
}
