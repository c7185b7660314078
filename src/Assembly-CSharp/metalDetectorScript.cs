/*
 * Every scanMinTime seconds the detector fires rayCount rays. Each ray goes from a random point in
 * a disc of radius rayStartRadius toward a random point in a disc of radius rayEndRadius,
 * rayDistance ahead. Each ray scores its first tagged hit, and the scores are averaged into
 * currentValue. Every frame currentValueSmooth eases toward that value and drives the beep's pitch
 * and volume and the matching meter needles. Turn reads the on/off button and enables or disables
 * the whole component.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class metalDetectorScript : MonoBehaviour
{
	public AudioSource Source;

	public Transform detectorTransform;

	public float detectorMinRange;

	public float detectorMaxRange;

	public AnimationCurve detectorReScale;

	public AnimationCurve detectorRangeCurve;

	public AnimationCurve detectorHitAngleCurve;

	public LayerMask detectorLayerMask;

	public QueryTriggerInteraction detectorTriggerInteraction;

	public string[] detectTags;

	public int hitsArraySize;

	public Collider[] ignoreColliders;

	public int rayCount;

	public float rayStartRadius;

	public float rayEndRadius;

	public float rayDistance;

	public float wallMaxRangeMultiplier;

	public float wallMinRangeMultiplier;

	public float scanMinTime;

	public usablescript onOffButton;

	public meterscript meter;

	public electronicsscript electronics;

	public string meterType;

	public float beepVolume;

	public float beepMinPitch;

	public float beepMaxPitch;

	public float beepMinVolume;

	public float beepMaxVolume;

	public float beepMinPitchValue;

	public float beepMaxPitchValue;

	public float beepMinVolumeValue;

	public float beepMaxVolumeValue;

	public float valueLerpSpeed;

	public float currentValue;

	public float currentValueSmooth;

	private float nextScanTime;

	private RaycastHit[] hits;

	private int scannedCount;

	private Vector3 currentPos;

	private Vector3 currentDir;

	private float currentRayValue;

	private float detectorCurrentMaxRange;

	private float detectorCurrentMinRange;

	private void Start()
	{
		// The buffer length caps how many hits one ray can record.
		hits = new RaycastHit[hitsArraySize];
		Turn();
	}

	public void Turn()
	{
		// Disabling the component stops Update, so no scans run while off; UpdSound below may
		// start the source, and the off branch then stops it.
		base.enabled = onOffButton.currentTurnState != 0;
		currentValue = 0f;
		currentValueSmooth = 0f;
		UpdSound();
		if (base.enabled)
		{
			if (!Source.isPlaying)
			{
				Source.Play();
			}
		}
		else
		{
			Source.Stop();
		}
		UpdMeter(currentValueSmooth);
	}

	private void UpdSound()
	{
		currentValueSmooth = Mathf.Lerp(currentValueSmooth, currentValue, Time.deltaTime * valueLerpSpeed);
		// Pitch and volume map the smoothed value linearly between their value bounds, clamped at
		// both ends; below beepMinVolumeValue the beep is muted.
		Source.pitch = Mathf.Lerp(beepMinPitch, beepMaxPitch, Mathf.InverseLerp(beepMinPitchValue, beepMaxPitchValue, currentValueSmooth));
		if (currentValueSmooth < beepMinVolumeValue)
		{
			Source.volume = 0f;
		}
		else
		{
			Source.volume = Mathf.Lerp(beepMinVolume, beepMaxVolume, Mathf.InverseLerp(beepMinVolumeValue, beepMaxVolumeValue, currentValueSmooth));
		}
		if (!Source.isPlaying)
		{
			Source.Play();
		}
	}

	private void Update()
	{
		if (Time.time >= nextScanTime)
		{
			Scan();
		}
		UpdSound();
		UpdMeter(currentValueSmooth);
	}

	private void Scan()
	{
		nextScanTime = Time.time + scanMinTime;
		currentValue = 0f;
		for (int i = 0; i < rayCount; i++)
		{
			detectorCurrentMaxRange = detectorMaxRange;
			detectorCurrentMinRange = detectorMinRange;
			currentRayValue = 0f;
			currentDir = Random.insideUnitCircle * rayStartRadius;
			currentPos = detectorTransform.position + detectorTransform.right * currentDir.x + detectorTransform.up * currentDir.y;
			currentDir = Random.insideUnitCircle * rayEndRadius;
			currentDir = currentPos + detectorTransform.forward * rayDistance + detectorTransform.right * currentDir.x + detectorTransform.up * currentDir.y;
			currentDir -= currentPos;
			// The cast length is detectorMaxRange; rayDistance only shapes the direction.
			scannedCount = Physics.RaycastNonAlloc(currentPos, currentDir, hits, detectorMaxRange, detectorLayerMask, detectorTriggerInteraction);
			// Sorting by distance lets obstacles in front of a target shrink the range before the
			// target is scored.
			System.Array.Sort(hits, 0, scannedCount, Comparer<RaycastHit>.Create((x, y) => x.distance.CompareTo(y.distance)));
			for (int j = 0; j < scannedCount; j++)
			{
				if (!ignoreColliders.Contains(hits[j].collider))
				{
					if (detectTags.Contains(hits[j].collider.tag))
					{
						currentRayValue += detectorRangeCurve.Evaluate(Mathf.InverseLerp(detectorCurrentMinRange, detectorCurrentMaxRange, hits[j].distance));
						// Only the first tagged hit on a ray adds to its score.
						break;
					}
					// A non-ignored hit that is neither tagged nor a part slot counts as a wall.
					// Multipliers of 0.5 turn a 0–10 window into 0–5, so a target 3 units away
					// samples the curve at 0.6 instead of 0.3.
					if (hits[j].collider.GetComponent<partslotscript>() == null)
					{
						detectorCurrentMaxRange *= wallMaxRangeMultiplier;
						detectorCurrentMinRange *= wallMinRangeMultiplier;
					}
				}
			}
			currentValue += currentRayValue;
		}
		// Averages over all rays, then reshapes through detectorReScale.
		currentValue /= rayCount;
		currentValue = detectorReScale.Evaluate(currentValue);
		if (electronics != null)
		{
			// Jamming can raise the reading but never lower it.
			currentValue = Mathf.Max(currentValue, electronics.jamValue);
		}
	}

	private void UpdMeter(float _value)
	{
		// Without a meter nothing is written; otherwise every needle whose tipus equals meterType
		// gets the value.
		if (!(meter != null))
		{
			return;
		}
		foreach (meterscript.meterstuff item in meter.mutatok)
		{
			if (item.tipus == meterType)
			{
				item.value = _value;
			}
		}
	}
}
