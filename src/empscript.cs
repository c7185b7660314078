/*
 * Raises jamValue on electronicsscript components inside a sphere every frame. The target amount
 * shrinks with distance along the fallOff curve, and range and strength can drift with Perlin
 * noise. Optionally, it also pulls the global ambientSoundModifier down toward a jammed object's
 * output and calls GetEvil when output drops below 0.2.
 */
using UnityEngine;

public class empscript : MonoBehaviour
{
    public bool affectAmbientSound;
    public bool makeRabbitsEvil;
    public float range;
    public float value;
    public float rangeSpread;
    public float rangeSpeed;
    public float valueSpread;
    public float valueSpeed;
    public AnimationCurve fallOff;
    public LayerMask lm;
    public Collider[] cols;
    electronicsscript electronics;
    public float localRange;
    public float localvalue;
    public float noiseRange;
    public float noiseValue;
    float jam;
    void Update()
    {
        localRange = range;
        localvalue = value;
        if (rangeSpread > 0)
        {
            noiseRange += rangeSpeed * Time.deltaTime;
            // The noise coordinate wraps back into 0 to 1, and Perlin noise centred near 0.5
            // shifts the range by roughly half the spread either way.
            if (noiseRange > 1)
                noiseRange--;
            localRange += (Mathf.PerlinNoise(noiseRange, noiseRange) - 0.5f) * rangeSpread;
        }
        if (valueSpread > 0)
        {
            noiseValue += valueSpeed * Time.deltaTime;
            if (noiseValue > 1)
                noiseValue--;
            localvalue += (Mathf.PerlinNoise(noiseValue, -noiseValue) - 0.5f) * valueSpread;
        }
        cols = Physics.OverlapSphere(transform.position, localRange, lm, QueryTriggerInteraction.Ignore);
        foreach(Collider c in cols)
        {
            jam = localvalue;
            electronics = c.GetComponent<electronicsscript>();
            if (electronics != null)
            {
                // The normalised distance is 0 at the centre and 1 at the edge. For example, a
                // value of 8 with the curve reading 0.5 gives a target of 4.
                jam *= fallOff.Evaluate(Mathf.InverseLerp(0, localRange, Vector3.Distance(c.transform.position, transform.position)));
                // jamValue only rises here, at jamIncrease per second capped at the target;
                // lowering it is left to electronicsscript's own decay.
                if (electronics.jamValue < jam)
                {
                    electronics.TLastEmp=transform;
                    electronics.jamValue += mainscript.jamIncrease * Time.deltaTime;
                    if (electronics.jamValue > jam)
                        electronics.jamValue = jam;
                }
                if (affectAmbientSound)
                {
                    if(c.gameObject.layer == 12 || c.gameObject.layer == 10)
                    {
                        // The modifier only falls while it is above the output, and it stops at
                        // the output value.
                        if(c.GetComponentInParent<fpscontroller>() != null && napszakvaltakozas.s.ambientSoundModifier > electronics.output)
                        {
                            napszakvaltakozas.s.ambientSoundModifier -= Time.deltaTime * mainscript.jamIncrease;
                            if(napszakvaltakozas.s.ambientSoundModifier < electronics.output)
                            {
                                napszakvaltakozas.s.ambientSoundModifier = electronics.output;
                            }
                        }
                    }
                }
                if (makeRabbitsEvil && electronics.nyul != null && electronics.output < 0.2f)
                {
                    electronics.nyul.GetEvil(false);
                }
            }
        }
    }
}
