/*
 * Runs a looping day/night cycle and applies it each physics step to the sun, skybox, fog, ambient
 * light, lens flares, clouds, stars, lamps, heat haze and ambient audio. FStart must run first: it
 * converts the phase lengths, sets the skybox and sun, caches the star particle module and starts
 * the once-per-second biome sampling. FixedUpdate turns level time plus the accumulated offset
 * `tekeres` into a cycle position `t`. It then calls exactly one of Reggeledik, Nappal, Esteledik
 * or Este, which set the phase flags and a 0..1 `lerp` that the rest of FixedUpdate reads. The
 * strongest nearby sandstorm and the biome weights in `CurrentColor` bend most of these values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class napszakvaltakozas : MonoBehaviour
{
	//Grafika
	public static napszakvaltakozas s;
	/// <summary>
	/// Publishes this instance through the static `s`; with several instances, the last one to wake
	/// is the one stored.
	/// </summary>
	void Awake()
	{
		s = this;
	}
	/// <summary>
	/// Holds the `t` of the previous step; it is written at the end of FixedUpdate.
	/// </summary>
	public float tLastFrame;
	public Transform[] skystuffs;
	public Material skyMaterial;

	public Color CloudLowCurrentColor;
	public Color CloudHighCurrentColor;
	public float CloudPerlinSpread;
	public float CloudPerlinSpeed;
	public float CloudPerlinCurrent;
	/// <summary>
	/// Kept within (-1, 0] by the loop in FixedUpdate, so it is only ever used as a Perlin sample
	/// coordinate.
	/// </summary>
	float CloudPerlin;

	public float CloudLowMinSpeed;
	public float CloudLowMaxSpeed;
	public float CloudLowMidSpeed;

	public Color CloudLowDayColor;
	public Color CloudLowTransitionColor;
	public Color CloudLowNightColor;

	public float CloudLowDensityMin;
	public float CloudLowDensityMax;
	public float CloudLowDensityCurrent;


	public float CloudHighMinSpeed;
	public float CloudHighMaxSpeed;
	public float CloudHighMidSpeed;

	public Color CloudHighDayColor;
	public Color CloudHighTransitionColor;
	public Color CloudHighNightColor;

	public float CloudHighDensityMin;
	public float CloudHighDensityMax;
	public float CloudHighDensityCurrent;


	public Material materialCloudLow;
	public Material materialCloudHigh;

	/// <summary>
	/// Picks cloud scroll speeds with a split curve. Below 0.5 the speed rises from the mid speed
	/// toward the max speed. From 0.5 up it rises from the min speed to the mid speed. So 0 and 1
	/// both give the mid speed, 0.49 gives nearly the max speed, and exactly 0.5 gives the min
	/// speed.
	/// </summary>
	public void Felho(float _lerp)
	{
		materialCloudLow.SetFloat("_Speed", _lerp < 0.5f ? Mathf.Lerp(CloudLowMidSpeed, CloudLowMaxSpeed, Mathf.InverseLerp(0f, 0.5f, _lerp)) : Mathf.Lerp(CloudLowMinSpeed, CloudLowMidSpeed, Mathf.InverseLerp(0.5f, 1f, _lerp)));
		materialCloudHigh.SetFloat("_Speed", _lerp < 0.5f ? Mathf.Lerp(CloudHighMidSpeed, CloudHighMaxSpeed, Mathf.InverseLerp(0f, 0.5f, _lerp)) : Mathf.Lerp(CloudHighMinSpeed, CloudHighMidSpeed, Mathf.InverseLerp(0.5f, 1f, _lerp)));
	}

	public float ambientSoundModifier;
	public float onlyAmbientSoundModifier;
	public AudioSource[] DayAmbientSound;
	public AudioSource[] NightAmbientSound;

	public float[] dayAmbientSoundVolumeDay;
	public float[] dayAmbientSoundVolumeNight;
	public float[] nightAmbientSoundVolumeDay;
	public float[] nightAmbientSoundVolumeNight;

	public float temp;
	public float heatHazeTempMax;
	public float heatHazeTempMin;
	public float heathaze;
	public Material Mheathaze;

	public Light Sun;
	/// <summary>
	/// This and the other three-element biome arrays are read through LerpColor or LerpFloat. Index
	/// 2 is the base, index 0 is weighted by `CurrentColor.r` and index 1 by `CurrentColor.b`.
	/// </summary>
	public Color[] skyColors;
	public Color[] daySkyGroundColors;
	public Color[] nightSkyGroundColors;

	public float[] fogDensityDays;
	public float[] fogDensityNights;

	public Color[] dayFogColors;
	public Color[] nightFogColors;

	public float[] tempDays;
	public float[] tempNights;
	public float[] tempAddNoons;

	public float[] sunFlareReggel;
	public float[] sunFlareDay;
	public float[] sunFlareEsteledik;
	public float[] sunFlareNight;

	public Gradient color;

	//Idorendszer
	public float tekerve;
	/// <summary>
	/// Seconds added on top of level time. Scrubbing, sleeping and SetStartTime all move the cycle
	/// by changing this value.
	/// </summary>
	public float tekeres;
	public float tekeresSpeed;
	public float tekeresHelp;
	/// <summary>
	/// When set, FStart treats `daytime`, `nighttime`, `reggelTime` and `esteTime` as minutes and
	/// multiplies them by 60.
	/// </summary>
	public bool minute;
	public float daytime;
	public float nighttime;
	public float reggelTime;
	public float esteTime;
	public float dayIntensity;
	public float nightIntensity;
	public float noonIntensity;
	public float dayAmbient;
	public float nightAmbient;
	public float minReflection;
	public float maxReflection;

	public float maxExposure;
	public float minExposure;

	/// <summary>
	/// Position in the cycle, in seconds, from 0 to `dt + nt`.
	/// </summary>
	public float t;
	public float dayAngleMin;
	public float dayAngleMax;
	public float midnightAngleR;
	public float midnightAngleE;
	public float ambient;
	public float angle;
	public float angle2;
	public float minMoonAngle;
	public float maxMoonAngle;
	public float moonAngle;
	public float startTime;
	public float currentTime;
	/// <summary>
	/// Phase lengths in seconds, filled by FStart. The phase windows are [0, rt], (rt, dt-et],
	/// (dt-et, dt] and (dt, dt+nt].
	/// </summary>
	public float dt;
	public float nt;
	public float rt;
	public float et;

	public bool reggeledik;
	public bool nappal;
	public bool esteledik;
	public bool este;

	public float time;
	public float lerp;

	public float exposure;
	public float starSpeed;
	

	public Transform cloudTransform;
	public Transform starTransform;
	public ParticleSystem stars;
	/// <summary>
	/// A copy of the star system's main module, taken in FStart; setting its properties changes the
	/// particle system itself.
	/// </summary>
	public ParticleSystem.MainModule sm;
	public ParticleSystem stars2;
	public ParticleSystem.MainModule sm2;
	public Material starMaterial;
	public Color starColorDay;
	public Color starColorNight;

	/// <summary>
	/// When set, the phase methods keep their last `lerp`, so phase-driven visuals hold still while
	/// the flags still follow `t`.
	/// </summary>
	public bool stop;
	public Gradient atmosphereThickness;

	public GameObject sunFlare;
	public LensFlare[] sunFlareFlare;
	public float currentSunFlareBrightness;
	public float currentSunFlareLerp;
	public float sunFlareLerpMStart;
	public float sunFlareLerpMEnd;

	public Material planeTrailMaterial;
	public Color planeTrailColorDay;
	public Color planeTrailColorNight;

	void FixedUpdate()
	{
        // `syncRunning` keeps a second sync coroutine from starting while one is alive.
        if (syncScript.IsHost() && !syncRunning)
        {
            StartCoroutine(multiSyncTime());
        }

        // With dev mode on and the day/night setting off, the cycle is frozen. `fd` becomes 0, and
        // `startTime` is moved by exactly as much as level time advanced since the last step, so
        // `time + tekeres - startTime` stays the same. F2/F3 scrubbing can still shift it through
        // `tekeres`.
        if (settingsscript.s.S.BDevMode && !kaposztaleves.s.settings.daynight)
        {
            fd = 0;
            startTime = Time.timeSinceLevelLoad + tekeres + (startTime - (time + tekeres));
        }
        else
        {
            fd = Time.fixedDeltaTime;
        }
        time = Time.timeSinceLevelLoad;

        // Once stars have been emitted the simulation is paused, so they stay fixed and move only
        // through the transform rotation below.
        if (stars.particleCount > 0)
        {
            sm.simulationSpeed = 0;
        }
        else
        {
            sm.simulationSpeed = 1;
        }

        // This uses the scrub or sleep step `tekerve` from the previous step, because it is reset
        // below, so the stars jump along with skipped time.
        starTransform.Rotate(new Vector3(starSpeed * fd + tekerve, 0, 0), Space.Self);
        stars2.transform.Rotate(new Vector3(starSpeed * fd + tekerve, 0, 0), Space.Self);

        // Scrub speed is scaled by the current phase's length, so holding a key crosses a short
        // phase and a long phase in a similar number of steps.
        tekeresHelp = reggeledik ? rt : nappal ? dt : este ? nt : et;

        tekerve = 0;
		if(settingsscript.s.S.BDevMode){
			tekerve = Input.GetKey(KeyCode.F2) ? -tekeresSpeed * Time.fixedDeltaTime * tekeresHelp : Input.GetKey(KeyCode.F3) ? tekeresSpeed * Time.fixedDeltaTime * tekeresHelp : 0;
			tekeres += tekerve;
		}
		if (mainscript.s.sleeping)
		{
			// While sleeping, time advances by the ratio of in-game sleep time to real sleep time,
			// at half rate per step. For example, a ratio of 120 with a step of 0.02 adds 1.2 s
			// per step.
			tekerve = mainscript.s.sleepTimeInGame / mainscript.s.sleepRealTime * fd * 0.5f;
			tekeres += tekerve;
		}
		t = time + tekeres - startTime;

		// Wraparound only changes `startTime`, and `t` is recomputed next step. Going past the end
		// makes next step's `t` 0; going below 0 makes it `dt + nt`.
		if (t > dt + nt)
		{
			startTime = time + tekeres;
		}
		if (t < 0)
		{
			startTime = time + tekeres - (dt + nt);
		}
		// Normalised cycle position, clamped to 0..1 by InverseLerp.
		currentTime = Mathf.InverseLerp(0, dt + nt, t);
        SandStormSet();

        // The checks run from the latest phase back to the earliest. Lamps switch on halfway
        // through the evening transition and off halfway through the morning one.
        if (t > dt)
		{
			Este();
            mainscript.s.TurnLamps(true);
		}
		else if (t > dt - et)
		{
			Esteledik();
            mainscript.s.TurnLamps(lerp > 0.5f);
        }
		else if (t > rt)
		{
			Nappal();
            mainscript.s.TurnLamps(false);
        }
		else
		{
			Reggeledik();
            mainscript.s.TurnLamps(lerp < 0.5f);
        }
			

		// At night the light is turned to the moon angle in local space. Otherwise the world
		// rotation comes from `angle` and `angle2`.
		if (este)
		{
			Sun.transform.localEulerAngles = new Vector3(moonAngle, 0, 0);
		}
		else
		{
			Sun.transform.eulerAngles = new Vector3(angle, angle2, 0);
		}

		RenderSettings.ambientLight = new Color(ambient * sandStormAmbientMultiplier, ambient * sandStormAmbientMultiplier, ambient * sandStormAmbientMultiplier, 1);
		// Reflection intensity follows ambient as a fraction of `dayAmbient`, clamped to 0..1, so
		// a storm-dimmed light does not dim reflections here.
		RenderSettings.reflectionIntensity = Mathf.Lerp(minReflection, maxReflection, Mathf.InverseLerp(0f, dayAmbient, ambient));
        skyMaterial.SetFloat("_Exposure", exposure);
        // Atmosphere thickness is 0 at night. By day it moves toward the storm value as
        // `inSandStorm` cubed (0.5 gives 0.125). In the transitions the gradient's red channel is
        // scaled by 255 and blended from the storm value by max(1 - s³, lerp). With no storm this
        // gives the gradient value.
        skyMaterial.SetFloat("_AtmosphereThickness", este ? 0 : nappal ? Mathf.Lerp(1f, sandStormAtmosphereThickness, inSandStorm * inSandStorm * inSandStorm) : Mathf.Lerp(sandStormAtmosphereThickness, atmosphereThickness.Evaluate(esteledik ? lerp : 1f - lerp).r * 255f, Mathf.Max(1f - inSandStorm * inSandStorm * inSandStorm, lerp)));

        sunFlare.SetActive(!mainscript.s.disableSunFlare);
		if (!mainscript.s.disableSunFlare)
		{
			currentSunFlareLerp = lerp;
			if(nappal)
			{
				currentSunFlareBrightness = Mathf.Lerp(LerpFloat(sunFlareDay), 0, inSandStorm);
			}
			else if(este)
			{
				currentSunFlareBrightness = LerpFloat(sunFlareNight);
			}
			else if(reggeledik)
            {
				// When `sunFlareLerpMStart` < `sunFlareLerpMEnd`, InverseLerp clamps a value below
				// the start to 0. The flare then stays at night brightness until the start point
				// is passed.
				if(currentSunFlareLerp < sunFlareLerpMStart)
                {
					currentSunFlareLerp = Mathf.Lerp(0f, sunFlareLerpMEnd, Mathf.InverseLerp(sunFlareLerpMStart, sunFlareLerpMEnd, currentSunFlareLerp));
                }
				currentSunFlareBrightness = Lerp3(LerpFloat(sunFlareNight), Mathf.Lerp(LerpFloat(sunFlareReggel), 0, inSandStorm), Mathf.Lerp(LerpFloat(sunFlareDay), 0, inSandStorm), currentSunFlareLerp);
			}
            else
            {
				// Above the start point, the evening value is remapped from [start, end] onto
				// [start, 1]. For example, with start 0.4 and end 0.6, a lerp of 0.5 becomes 0.7,
				// so the flare reaches night brightness early.
				if (currentSunFlareLerp > sunFlareLerpMStart)
				{
					currentSunFlareLerp = Mathf.Lerp(sunFlareLerpMStart, 1f, Mathf.InverseLerp(sunFlareLerpMStart, sunFlareLerpMEnd, currentSunFlareLerp));
				}
				currentSunFlareBrightness = Lerp3(Mathf.Lerp(LerpFloat(sunFlareDay), 0, inSandStorm), Mathf.Lerp(LerpFloat(sunFlareEsteledik), 0, inSandStorm), LerpFloat(sunFlareNight), currentSunFlareLerp);
			}
			foreach (LensFlare lens in sunFlareFlare)
			{
				lens.brightness = currentSunFlareBrightness;
			}
		}
        // In the morning, fog density reaches the day value by lerp 0.5. In the evening it leaves
        // the day value only after lerp 0.5. Storm density is weighted by the cubed storm factor.
        RenderSettings.fogDensity = nappal ? Mathf.Lerp(LerpFloat(fogDensityDays), sandStormFogDensity, inSandStorm * inSandStorm * inSandStorm) : este ? LerpFloat(fogDensityNights) : reggeledik ? Mathf.Lerp(LerpFloat(fogDensityNights), Mathf.Lerp(LerpFloat(fogDensityDays), sandStormFogDensity, inSandStorm * inSandStorm * inSandStorm), Mathf.InverseLerp(0, 0.5f, lerp)) : Mathf.Lerp(Mathf.Lerp(LerpFloat(fogDensityDays), sandStormFogDensity, inSandStorm * inSandStorm * inSandStorm), LerpFloat(fogDensityNights), Mathf.InverseLerp(0.5f, 1, lerp));

		// Fog colour uses the opposite halves from density: in the morning it changes during lerp
		// 0.5..1, and in the evening during 0..0.5.
		RenderSettings.fogColor = nappal ? Color.Lerp(LerpColor(dayFogColors), sandStormFogColor, inSandStorm) : este ? LerpColor(nightFogColors) : reggeledik ? Color.Lerp(LerpColor(nightFogColors), Color.Lerp(LerpColor(dayFogColors), sandStormFogColor, inSandStorm), Mathf.InverseLerp(0.5f, 1, lerp)) : Color.Lerp(Color.Lerp(LerpColor(dayFogColors), sandStormFogColor, inSandStorm), LerpColor(nightFogColors), Mathf.InverseLerp(0, 0.5f, lerp));

		// Daytime temperature adds the noon bonus as lerp goes from 0.3 to 0.55 and removes it
		// again from 0.7 to 0.9. At lerp 0.6 the result is day plus noon; at 0.95 it is the day
		// value.
		temp = nappal ? LerpFloat(tempDays) + Mathf.Lerp(0, LerpFloat(tempAddNoons), Mathf.InverseLerp(0.3f, 0.55f, lerp)) + (Mathf.Lerp(LerpFloat(tempAddNoons), 0, Mathf.InverseLerp(0.7f, 0.9f, lerp)) - LerpFloat(tempAddNoons)) : este ? LerpFloat(tempNights) : reggeledik ? Mathf.Lerp(LerpFloat(tempNights), LerpFloat(tempDays), lerp) : Mathf.Lerp(LerpFloat(tempDays), LerpFloat(tempNights), lerp);

        // Heat haze weight is 0 at or below `heatHazeTempMin` and 1 at or above `heatHazeTempMax`.
        heathaze = Mathf.InverseLerp(heatHazeTempMin, heatHazeTempMax, temp);
		Mheathaze.SetFloat("_Weight", heathaze);

		dayVolume = (nappal ? LerpFloat(dayAmbientSoundVolumeDay) : este ? LerpFloat(dayAmbientSoundVolumeNight) : reggeledik ? Mathf.Lerp(LerpFloat(dayAmbientSoundVolumeNight), LerpFloat(dayAmbientSoundVolumeDay), lerp) : Mathf.Lerp(LerpFloat(dayAmbientSoundVolumeDay), LerpFloat(dayAmbientSoundVolumeNight), lerp)) * ambientSoundModifier * onlyAmbientSoundModifier;
		nightVolume = (nappal ? LerpFloat(nightAmbientSoundVolumeDay) : este ? LerpFloat(nightAmbientSoundVolumeNight) : reggeledik ? Mathf.Lerp(LerpFloat(nightAmbientSoundVolumeNight), LerpFloat(nightAmbientSoundVolumeDay), lerp) : Mathf.Lerp(LerpFloat(nightAmbientSoundVolumeDay), LerpFloat(nightAmbientSoundVolumeNight), lerp)) * ambientSoundModifier * onlyAmbientSoundModifier;

        // The three sources in each set are weighted by biome. At r=1, b=0 only source 0 plays; at
        // b=1 only source 1 plays; at r=0, b=0 only source 2 plays. Each set must have at least
        // three sources.
        DayAmbientSound[0].volume = dayVolume * (CurrentColor.r - CurrentColor.b);
		DayAmbientSound[1].volume = dayVolume * CurrentColor.b;
		DayAmbientSound[2].volume = dayVolume * Mathf.Min(1 - CurrentColor.r, 1 - CurrentColor.b);

		NightAmbientSound[0].volume = nightVolume * (CurrentColor.r - CurrentColor.b);
        NightAmbientSound[1].volume = nightVolume * CurrentColor.b;
        NightAmbientSound[2].volume = nightVolume * Mathf.Min(1 - CurrentColor.r, 1 - CurrentColor.b);

		// Lerp(v, v - d, s) is the same as v - d·s, so a storm cuts each ambient volume by its
		// decrease in proportion to `inSandStorm`.
		for(int a = 0; a < DayAmbientSound.Length; a++)
        {
			DayAmbientSound[a].volume = Mathf.Lerp(DayAmbientSound[a].volume, DayAmbientSound[a].volume - sandStormAmbientDecrease, inSandStorm);
        }
		for(int a = 0; a < NightAmbientSound.Length; a++)
        {
			NightAmbientSound[a].volume = Mathf.Lerp(NightAmbientSound[a].volume, NightAmbientSound[a].volume - sandStormAmbientDecrease, inSandStorm);
        }

		sandStormSource.volume = sandStormSound * inSandStorm;

        // Both modifiers move by `mainscript.jamDecrease` per second and are clamped to 0..1.
        ambientSoundModifier = Mathf.Clamp(ambientSoundModifier + Time.deltaTime * mainscript.jamDecrease, 0f, 1f);
        onlyAmbientSoundModifier = Mathf.Clamp(onlyAmbientSoundModifier + Time.deltaTime * mainscript.jamDecrease, 0f, 1f);

		if (settingsscript.s.S.BSkyObjs)
		{
			CloudLowCurrentColor = nappal ? Color.Lerp(CloudLowDayColor, sandStormCloudColor, inSandStorm) : este ? CloudLowNightColor : reggeledik ? lerp < 0.5f ? Color.Lerp(CloudLowNightColor, Color.Lerp(CloudLowTransitionColor, sandStormCloudColor, inSandStorm), Mathf.InverseLerp(0.3f, 0.5f, lerp)) : Color.Lerp(Color.Lerp(CloudLowTransitionColor, sandStormCloudColor, inSandStorm), Color.Lerp(CloudLowDayColor, sandStormCloudColor, inSandStorm), (lerp - 0.5f) * 2) : lerp < 0.5f ? Color.Lerp(Color.Lerp(CloudLowDayColor, sandStormCloudColor, inSandStorm), Color.Lerp(CloudLowTransitionColor, sandStormCloudColor, inSandStorm), lerp * 2) : Color.Lerp(Color.Lerp(CloudLowTransitionColor, sandStormCloudColor, inSandStorm), CloudLowNightColor, Mathf.InverseLerp(0.5f, 0.7f, lerp));
			CloudHighCurrentColor = nappal ? Color.Lerp(CloudHighDayColor, sandStormCloudColor, inSandStorm) : este ? CloudHighNightColor : reggeledik ? lerp < 0.5f ? Color.Lerp(CloudHighNightColor, Color.Lerp(CloudHighTransitionColor, sandStormCloudColor, inSandStorm), Mathf.InverseLerp(0.3f, 0.5f, lerp)) : Color.Lerp(Color.Lerp(CloudHighTransitionColor, sandStormCloudColor, inSandStorm), Color.Lerp(CloudHighDayColor, sandStormCloudColor, inSandStorm), (lerp - 0.5f) * 2) : lerp < 0.5f ? Color.Lerp(Color.Lerp(CloudHighDayColor, sandStormCloudColor, inSandStorm), Color.Lerp(CloudHighTransitionColor, sandStormCloudColor, inSandStorm), lerp * 2) : Color.Lerp(Color.Lerp(CloudHighTransitionColor, sandStormCloudColor, inSandStorm), CloudHighNightColor, Mathf.InverseLerp(0.5f, 0.7f, lerp));
			materialCloudLow.SetColor("_CloudColor", CloudLowCurrentColor);
			materialCloudHigh.SetColor("_CloudColor", CloudHighCurrentColor);

			// Density is 0 at the hottest daytime temperature and 1 at the night temperature.
			CloudLowDensityCurrent = Mathf.InverseLerp(LerpFloat(tempDays) + LerpFloat(tempAddNoons), LerpFloat(tempNights), temp);
			CloudHighDensityCurrent = Mathf.InverseLerp(LerpFloat(tempDays) + LerpFloat(tempAddNoons), LerpFloat(tempNights), temp);

			CloudPerlin += Time.deltaTime * CloudPerlinSpeed * mainscript.s.sleepModifier;
			// The loop keeps the noise coordinate in (-1, 0], so it never grows without limit.
			while(CloudPerlin > 0f){
				CloudPerlin -= 1;
			}
			// Perlin output is centred to about ±`CloudPerlinSpread`. The following Lerp clamps
			// its sum with the base density, so density stays between the min and max.
			CloudPerlinCurrent = (Mathf.PerlinNoise(CloudPerlin, 0f) - 0.5f) * 2 * CloudPerlinSpread;
			CloudLowDensityCurrent = Mathf.Lerp(CloudLowDensityMin, CloudLowDensityMax, CloudLowDensityCurrent + CloudPerlinCurrent);
			CloudHighDensityCurrent = Mathf.Lerp(CloudHighDensityMin, CloudHighDensityMax, CloudHighDensityCurrent + CloudPerlinCurrent);

			materialCloudLow.SetFloat("_Density", CloudLowDensityCurrent);
			materialCloudHigh.SetFloat("_Density", CloudHighDensityCurrent);
		}

		tLastFrame = t;
	}

	public void Este()
	{
		reggeledik = false;
		nappal = false;
		esteledik = false;
		este = true;

		// Night `lerp` runs from 0 at `dt` to 1 at `dt + nt`, and it drives the moon from its min
		// angle to its max angle.
		if (!stop)
		{
			lerp = Mathf.InverseLerp(dt, dt + nt, t);
		}

		angle = midnightAngleE;
		angle2 = 0;
		Sun.intensity = nightIntensity * sandStormIntensityMultiplier;
		Sun.color = color.Evaluate(1);
		ambient = nightAmbient;
		moonAngle = Mathf.Lerp(minMoonAngle, maxMoonAngle, lerp);
		exposure = maxExposure;
		starMaterial.color = starColorNight;
		skyMaterial.SetColor("_GroundColor", LerpColor(nightSkyGroundColors));

		planeTrailMaterial.color = planeTrailColorNight;
		for (int a = 0; a < sandStorms.Count; a++)
        {
			sandStorms[a].SetColorLerp(1);
        }
	}

	public void Nappal()
	{

		reggeledik = false;
		nappal = true;
		esteledik = false;
		este = false;

		if (!stop)
		{
			lerp = Mathf.InverseLerp(rt, dt - et, t);
		}
		angle = Mathf.Lerp(dayAngleMin, dayAngleMax, lerp);
		angle2 = 60;
		Sun.color = color.Evaluate(0f);
		ambient = dayAmbient;
		exposure = maxExposure;
		// Sun intensity is at `noonIntensity` for lerp 0.45..0.55, and at `dayIntensity` at or
		// below 0.35 and from 0.7 up. At 0.4 it is halfway between them.
		Sun.intensity = Mathf.Lerp(noonIntensity, dayIntensity, Mathf.Max(Mathf.InverseLerp(0.45f, 0.35f, lerp), Mathf.InverseLerp(0.55f, 0.7f, lerp))) * sandStormIntensityMultiplier;
		starMaterial.color = starColorDay;
		skyMaterial.SetColor("_GroundColor", Color.Lerp(LerpColor(daySkyGroundColors), sandStormSkyGroundColor, inSandStorm));

		planeTrailMaterial.color = planeTrailColorDay;

		for (int a = 0; a < sandStorms.Count; a++)
		{
			sandStorms[a].SetColorLerp(0);
		}
	}

	public void Esteledik()
	{
		reggeledik = false;
		nappal = false;
		esteledik = true;
		este = false;

		if (!stop)
		{
			lerp = Mathf.InverseLerp(dt - et, dt, t);
		}
		ambient = Mathf.Lerp(dayAmbient, nightAmbient, lerp);
		angle = Mathf.Lerp(dayAngleMax, midnightAngleE, lerp);
		moonAngle = minMoonAngle;
		Sun.intensity = Mathf.Lerp(dayIntensity, 0f, lerp) * sandStormIntensityMultiplier;
		angle2 = Mathf.Lerp(60, 0, lerp);
		Sun.color = color.Evaluate(lerp);
		exposure = Mathf.Lerp(maxExposure, minExposure, lerp);
		starMaterial.color = Color.Lerp(starColorDay, starColorNight, lerp);
		skyMaterial.SetColor("_GroundColor", Color.Lerp(Color.Lerp(LerpColor(daySkyGroundColors), sandStormSkyGroundColor, inSandStorm), LerpColor(nightSkyGroundColors), lerp));
		planeTrailMaterial.color = Color.Lerp(planeTrailColorDay, planeTrailColorNight, lerp);

		for(int a = 0; a < sandStorms.Count; a++)
        {
			sandStorms[a].SetColorLerp(lerp);
        }
	}

	public void Reggeledik()
	{

		reggeledik = true;
		nappal = false;
		esteledik = false;
		este = false;

		if (!stop)
		{
			// Morning `lerp` runs from 0 at `t` = 0 to 1 at `rt`. The sun, ambient, exposure and
			// colours run backward along the evening blend, so each evening value is met again in
			// the morning.
			lerp = Mathf.InverseLerp(0, rt, t);
		}

		ambient = Mathf.Lerp(nightAmbient, dayAmbient, lerp);

		angle = Mathf.Lerp(midnightAngleR, dayAngleMin, lerp);
		moonAngle = maxMoonAngle;
		Sun.intensity = Mathf.Lerp(0f, dayIntensity, lerp) * sandStormIntensityMultiplier;
		angle2 = Mathf.Lerp(0, 60, lerp);

		Sun.color = color.Evaluate(1 - lerp);
		exposure = Mathf.Lerp(minExposure, maxExposure, lerp);
		starMaterial.color = Color.Lerp(starColorNight, starColorDay, lerp);
		skyMaterial.SetColor("_GroundColor", Color.Lerp(LerpColor(nightSkyGroundColors), Color.Lerp(LerpColor(daySkyGroundColors), sandStormSkyGroundColor, inSandStorm), lerp));
		planeTrailMaterial.color = Color.Lerp(planeTrailColorNight, planeTrailColorDay, lerp);

		for (int a = 0; a < sandStorms.Count; a++)
		{
			sandStorms[a].SetColorLerp(1 - lerp);
		}
	}

	/// <summary>
	/// Sandstorm scripts read by SandStormSet and SetBiome, and told the day/night blend by each
	/// phase method: 0 by day, 1 at night.
	/// </summary>
	public List<sandstormscript> sandStorms = new List<sandstormscript>();
	float inSandStorm;
	int selectedSandStorm;

	Color sandStormSkyGroundColor;
	Color sandStormFogColor;
	float sandStormFogDensity;
	float sandStormAtmosphereThickness;
	float sandStormIntensityMultiplier;
	Color sandStormCloudColor;
	float sandStormAmbientMultiplier;
	float sandStormSound;
	float sandStormAmbientDecrease;
	public AudioSource sandStormSource;

	/// <summary>
	/// Picks the storm with the highest `distanceLerp`; with the strict comparison, ties keep the
	/// earlier one. If none is above 0, `inSandStorm` is 0, the index is -1 and the multipliers are
	/// 1. The other storm fields keep old values, but 0 weights them out.
	/// </summary>
	void SandStormSet()
    {
		inSandStorm = 0;
		selectedSandStorm = -1;
		sandStormIntensityMultiplier = 1;
		sandStormAmbientMultiplier = 1;
		for (int a = 0; a < sandStorms.Count; a++)
        {
			if (sandStorms[a].distanceLerp > inSandStorm)
			{
				inSandStorm = sandStorms[a].distanceLerp;
				selectedSandStorm = a;
				sandStormSkyGroundColor = sandStorms[a].skyGroundColor;
				sandStormFogDensity = sandStorms[a].fogDensity;
				sandStormFogColor = sandStorms[a].fogColor;
				sandStormAtmosphereThickness = sandStorms[a].atmosphereThickness;
				sandStormIntensityMultiplier = Mathf.Lerp(1, sandStorms[a].intensityMultipler, inSandStorm);
				sandStormCloudColor = sandStorms[a].CloudColor;
				sandStormAmbientMultiplier = Mathf.Lerp(1, sandStorms[a].ambientMultipler, inSandStorm);
				sandStormSound = sandStorms[a].volume;
				sandStormAmbientDecrease = sandStorms[a].ambientDecrease;
			}
		}
    }

	public int CurrentBiome;
	public Color CurrentColor;

	/// <summary>
	/// Samples the biome at the player once per second while the component is enabled. The result
	/// is reset to black first, so with no map or player LerpColor/LerpFloat fall back to index 2.
	/// </summary>
	IEnumerator SetBiome()
	{
		while (enabled)
		{
			yield return new WaitForSeconds(1);
			CurrentBiome = 0;
			CurrentColor = Color.black;

			if (menuhandler.s != null && menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.terrainGenSettings != null && menuhandler.s.currentMainMap.terrainGenSettings.Count > 0 && mainscript.s.player != null)
			{
				CurrentColor = menuhandler.s.currentMainMap.terrainGenSettings[0].Biome(mainscript.GlobalFromUnityPos(mainscript.s.player.BodyRot.position));
				CurrentBiome = menuhandler.s.currentMainMap.terrainGenSettings[0].GetBiomeInt(mainscript.GlobalFromUnityPos(mainscript.s.player.BodyRot.position));
			}

            // Uses the storm index from the last SandStormSet. The sky tint therefore only updates
            // on this one-second tick.
            if (selectedSandStorm >= 0) {
				skyMaterial.SetColor("_SkyTint", Color.Lerp(LerpColor(skyColors), sandStorms[selectedSandStorm].skyColor, inSandStorm));
			}
			else
			{
				skyMaterial.SetColor("_SkyTint", LerpColor(skyColors));
			}
		}
	}

	/// <summary>
	/// Blends index 2 toward index 0 by `CurrentColor.r`, then toward index 1 by `CurrentColor.b`.
	/// For example, r=0.5, b=0 gives the midpoint of elements 2 and 0. The array needs at least
	/// three entries.
	/// </summary>
	public Color LerpColor(Color[] cols)
    {
		return Color.Lerp(Color.Lerp(cols[2], cols[0], CurrentColor.r), cols[1], CurrentColor.b);
    }

	/// <summary>
	/// Same biome blend as LerpColor, for floats.
	/// </summary>
	public float LerpFloat(float[] floats)
    {
		return Mathf.Lerp(Mathf.Lerp(floats[2], floats[0], CurrentColor.r), floats[1], CurrentColor.b);
    }

	/// <summary>
	/// Three-point blend: V=0 gives A, 0.5 gives B and 1 gives C. 0.25 gives the midpoint of A and
	/// B.
	/// </summary>
	public float Lerp3(float A, float B, float C, float V)
    {
		return V < 0.5f ? Mathf.Lerp(A, B, Mathf.InverseLerp(0f, 0.5f, V)) : Mathf.Lerp(B, C, Mathf.InverseLerp(0.5f, 1f, V));
    }

	bool syncRunning;

	/// <summary>
	/// While this side is host, it sends the current `t` every 10 seconds. It clears the guard when
	/// hosting ends, so FixedUpdate can start it again.
	/// </summary>
	IEnumerator multiSyncTime()
    {
		syncRunning = true;
		while (syncScript.IsHost())
		{
			SendTime();
			yield return new WaitForSeconds(10);
		}
		syncRunning = false;
		yield break;
	}

	public void SendTime()
    {
		syncScript.s.SendTime(t);
    }

	/// <summary>
	/// Replaces the time offset, not `startTime`, so the cycle jumps by the difference from the
	/// previous offset.
	/// </summary>
	public void SetStartTime(float _time)
    {
		tekeres = _time;
    }

	public void FStart()
	{
		Debug.Log("napszakvaltakozas FStart()");
		RenderSettings.skybox = skyMaterial;
		RenderSettings.sun = Sun;
		// For example, `daytime` 10 with `minute` set gives `dt` 600 seconds.
		if (minute)
		{
			dt = daytime * 60;
			nt = nighttime * 60;
			rt = reggelTime * 60;
			et = esteTime * 60;
		}
		else
		{
			dt = daytime;
			nt = nighttime;
			rt = reggelTime;
			et = esteTime;
		}
		// A new game starts 20% into the daytime span; with `dt` 600 the offset is 120 seconds.
		if (!DataFromMenuScript.s.load)
		{
			tekeres = dt * 0.2f;
		}

		sm = stars.main;

		// Felho(1) gives the mid speeds for both cloud layers.
		Felho(1f);

		StartCoroutine(SetBiome());
	}



	float dayVolume;
	float nightVolume;
	float biomeVolumeLerp;

	public Texture cloudShadowCookie;

	/// <summary>
	/// Sets or removes the sun's light cookie.
	/// </summary>
	public void SetCloudShadow(bool _set)
	{
		if (_set)
		{
			Sun.cookie = cloudShadowCookie;
			return;
		}
		Sun.cookie = null;
	}

	/// <summary>
	/// Time step for star rotation and sleep advance; it is 0 while the cycle is frozen.
	/// </summary>
	float fd;
}
