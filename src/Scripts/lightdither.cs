/*
 * Flickers a light by sampling Perlin noise for each dither entry every frame and mapping the
 * sample into that entry's value range. The light's intensity becomes the largest value when max
 * is set, otherwise the smallest when min is set, otherwise the sum of all values. Start gives
 * each entry random noise offsets.
 */
using System.Collections.Generic;
using UnityEngine;
using rnd = UnityEngine.Random;

public class lightdither : MonoBehaviour
{
    [System.Serializable]
    public class dither
    {
        public float offsetX;
        public float offsetY;
        public float speed;
        public float speed2;
        public float minThershold;
        public float maxThershold;
        public float minValue;
        public float maxValue;
        public float value;
    }
    public Light light;
    public List<dither> dithers;
    public bool max;
    public bool min;

    private float f;

    // Start is called before the first frame update
    void Start()
    {
        if (light == null)
        {
            if (GetComponent<Light>() != null) {
                light = GetComponent<Light>();
            }
        }

        for (int i = 0; i<dithers.Count; i++)
        {
            // Random offsets in 0..1 make each entry, and each instance, follow a different part
            // of the noise field.
            dithers[i].offsetX = rnd.Range(0f, 1f);
            dithers[i].offsetY = rnd.Range(0f, 1f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        foreach(dither d  in dithers) {
            // speed times speed2 sets how fast the sample point moves along x.
            f = Mathf.PerlinNoise(d.offsetX + Time.time * d.speed * d.speed2, d.offsetY);
            if(f < d.minThershold) {
                d.value = d.minValue;
            }
            else if (f > d.maxThershold) {
                d.value = d.maxValue;
            }
            else {
                // Between the thresholds the mapping is linear. For example, thresholds 0.3..0.7,
                // values 0..2 and noise 0.5 give 1.
                d.value = Mathf.Lerp(d.minValue, d.maxValue, Mathf.InverseLerp(d.minThershold, d.maxThershold, f));
            }
        }

        if (max) {
            f = dithers[0].value;
            for(int i = 1; i < dithers.Count; i++) {
                if (dithers[i].value > f) {
                    f = dithers[i].value;
                }
            }
        }
        else if (min) {
            f = dithers[0].value;
            for(int i = 1; i < dithers.Count; i++) {
                if(dithers[i].value < f) {
                    f = dithers[i].value;
                }
            }
        }
        else {
            f = 0;
            for (int i = 0; i < dithers.Count; i++) {
                f += dithers[i].value; 
            }
        }
        light.intensity = f;
    }

}
