/*
 * Drives post-processing settings every frame from the game settings, the time of day and the
 * player's view. Start pulls the depth-of-field, motion-blur, colour-grading and ambient-occlusion
 * settings out of the profiles. Update then writes the LUT mode, saturation, ambient occlusion, a
 * raycast-based focus distance and a speed-based shutter angle into them, easing focus and shutter
 * toward their targets rather than jumping. While the component is enabled, a coroutine resamples
 * the colour temperature once a second from the day cycle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class postprocesscontrol : MonoBehaviour
{
    public LayerMask LM;

    public Transform h;

    public PostProcessProfile PMain;

    public PostProcessProfile P;

    public PostProcessProfile PDOF;

    public PostProcessProfile PTAVCSO;

    [Header("Depthoffield")]
    public float focusDistance;

    public float minFocusDistance;

    public float maxFocusDistance;

    public float nightFocusDistance;

    public float focusLerp;

    public float minFocusDistanceRay;

    public float maxFocusDistanceRay;

    public float daySaturation;

    public float nightSaturation;

    public float saturation;

    /// <summary>
    /// Eased focus distance that is actually written to the depth-of-field setting this frame.
    /// </summary>
    public float outcucc;

    [Header("Motionblur")]
    public float shutter;

    public float minShutter;

    public float maxShutter;

    public float minSpeed;

    public float maxSpeed;

    public float shutterLerp;

    private DepthOfField dof;

    private MotionBlur mblur;

    private ColorGrading colorGrading;

    private ColorGrading colorGradingTavcso;

    private AmbientOcclusion ao;

    public Texture LutC64;

    public Texture LutSepia;

    /// <summary>
    /// Passed as a whole to napszakvaltakozas.s.LerpFloat once a second to set the colour
    /// temperature.
    /// </summary>
    public float[] TemperatureValues;

    public void MotionBlurOff()
    {
        mblur.enabled.value = false;
    }

    public void MotionBlurOn()
    {
        mblur.enabled.value = true;
    }

    /// <summary>
    /// Update relies on these references. A profile that lacks a setting leaves the matching field
    /// null.
    /// </summary>
    private void Start()
    {
        PDOF.TryGetSettings(out dof);
        PMain.TryGetSettings(out mblur);
        PMain.TryGetSettings(out colorGrading);
        PTAVCSO.TryGetSettings(out colorGradingTavcso);
        PMain.TryGetSettings(out ao);
    }

    private void OnEnable()
    {
        // The coroutine starts only if napszakvaltakozas.s exists at enable time. Each re-enable
        // starts it again.
        if (napszakvaltakozas.s != null)
            StartCoroutine(SetWinter());
    }

    private IEnumerator SetWinter()
    {
        // The loop ends once the component is disabled or mainscript.s is gone.
        while (enabled)
        {
            yield return new WaitForSeconds(1f);
            if (!mainscript.s)
                yield break;
            colorGrading.temperature.value = napszakvaltakozas.s.LerpFloat(TemperatureValues);
        }
    }

    private void Update()
    {
        // ILUT 0 uses HDR grading, while 1 and 2 switch to LDR with the LutC64 or LutSepia table.
        // Any other value leaves the last mode in place.
        if (settingsscript.s.S.ILUT == 0)
        {
            colorGrading.gradingMode.value = GradingMode.HighDefinitionRange;
            colorGradingTavcso.gradingMode.value = GradingMode.HighDefinitionRange;
        }
        else if (settingsscript.s.S.ILUT == 1)
        {
            colorGrading.gradingMode.value = GradingMode.LowDefinitionRange;
            colorGrading.ldrLut.value = LutC64;
            colorGradingTavcso.gradingMode.value = GradingMode.LowDefinitionRange;
            colorGradingTavcso.ldrLut.value = LutC64;
        }
        else if (settingsscript.s.S.ILUT == 2)
        {
            colorGrading.gradingMode.value = GradingMode.LowDefinitionRange;
            colorGrading.ldrLut.value = LutSepia;
            colorGradingTavcso.gradingMode.value = GradingMode.LowDefinitionRange;
            colorGradingTavcso.ldrLut.value = LutSepia;
        }
        // Saturation is only computed further down, so when grayscale is off the value written
        // here is the one from the previous frame.
        if (settingsscript.s.S.BGrayscale)
        {
            colorGrading.saturation.value = -100f;
            colorGradingTavcso.saturation.value = -100f;
        }
        else
        {
            colorGrading.saturation.value = saturation;
            colorGradingTavcso.saturation.value = saturation;
        }
        if (mainscript.IsVR())
            ao.enabled.value = false;
        else
            ao.enabled.value = true;
        // A hit within maxFocusDistanceRay is mapped from the ray range onto the focus range. For
        // example, a ray range of 0..100 and a focus range of 2..20 turn a 50 m hit into a focus
        // of 11. With no hit or no h, focus goes to maxFocusDistance.
        if ((bool)h && Physics.Raycast(h.position, h.forward, out var hitInfo, maxFocusDistanceRay, LM))
        {
            focusDistance = Mathf.Lerp(minFocusDistance, maxFocusDistance, Mathf.InverseLerp(minFocusDistanceRay, maxFocusDistanceRay, hitInfo.distance));
        }
        else
        {
            focusDistance = maxFocusDistance;
        }
        // At night the focus is capped at nightFocusDistance. During dusk and dawn, both the cap
        // and the saturation glide between their day and night values by napszakvaltakozas.s.lerp.
        if (!mainscript.s || !napszakvaltakozas.s)
        {
            saturation = daySaturation;
        }
        else if (napszakvaltakozas.s.este)
        {
            focusDistance = Mathf.Clamp(focusDistance, minFocusDistance, nightFocusDistance);
            saturation = nightSaturation;
        }
        else if (napszakvaltakozas.s.esteledik)
        {
            focusDistance = Mathf.Clamp(focusDistance, minFocusDistance, Mathf.Lerp(maxFocusDistance, nightFocusDistance, napszakvaltakozas.s.lerp));
            saturation = Mathf.Lerp(daySaturation, nightSaturation, napszakvaltakozas.s.lerp);
        }
        else if (napszakvaltakozas.s.reggeledik)
        {
            focusDistance = Mathf.Clamp(focusDistance, minFocusDistance, Mathf.Lerp(nightFocusDistance, maxFocusDistance, napszakvaltakozas.s.lerp));
            saturation = Mathf.Lerp(nightSaturation, daySaturation, napszakvaltakozas.s.lerp);
        }
        else
        {
            saturation = daySaturation;
        }
        // The easing depends on frame rate: with focusLerp 2 at 0.016 s per frame, the value
        // closes about 3% of the gap each frame.
        outcucc = Mathf.Lerp(dof.focusDistance.value, focusDistance, focusLerp * Time.deltaTime);
        dof.enabled.value = settingsscript.s.S.BDof;
        dof.focusDistance.value = outcucc;
        MotionBlur value = null;
        // Shutter angle is read from and written to the motion blur in profile P, not to the mblur
        // reference taken from PMain.
        P.TryGetSettings(out value);
        if ((bool)h && (bool)h.root.GetComponent<Rigidbody>())
        {
            // Speed in m/s is multiplied by 3.6 to give km/h before minSpeed..maxSpeed is mapped
            // onto the shutter range. For example, 10 m/s counts as 36.
            shutter = Mathf.Lerp(minShutter, maxShutter, Mathf.InverseLerp(minSpeed, maxSpeed, h.root.GetComponent<Rigidbody>().velocity.magnitude * 3.6f));
        }
        else
        {
            shutter = minShutter;
        }
        shutter = Mathf.Lerp(value.shutterAngle.value, shutter, shutterLerp * Time.deltaTime);
        value.shutterAngle.value = shutter;
    }
}
