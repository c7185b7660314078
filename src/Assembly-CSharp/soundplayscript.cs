/*
 * Plays random ambient clips at random intervals, choosing the clip list by time of day when a
 * day-cycle component is present. Update waits until randomTime has passed since lastTime. It then
 * requests a sound for each day phase whose flag is set on both the cycle and this component and
 * whose lerp lies strictly inside that phase's window. Every request through the list overload
 * restarts the timer, then plays only with probability chance, either as a one-shot at this
 * position or on SSource when it is idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class soundplayscript : MonoBehaviour
{
	private void Start()
	{
		if (this.findNap)
		{
			this.nap = mainscript.s.GetComponent<napszakvaltakozas>();
		}
	}

	private void Update()
	{
		// If no phase matches, lastTime is not reset, so the check repeats every frame until one
		// matches.
		if (Time.time - this.lastTime > this.randomTime)
		{
			if (this.nap != null)
			{
				if (this.nap.reggeledik && this.reggeledik && this.nap.lerp > this.minLerpReggel && this.nap.lerp < this.maxLerpReggel)
				{
					this.PlaySound(0);
				}
				if (this.nap.nappal && this.nappal && this.nap.lerp > this.minLerpNappal && this.nap.lerp < this.maxLerpNappal)
				{
					this.PlaySound(1);
				}
				if (this.nap.esteledik && this.esteledik && this.nap.lerp > this.minLerpEsteledik && this.nap.lerp < this.maxLerpEsteledik)
				{
					this.PlaySound(2);
				}
				if (this.nap.este && this.este && this.nap.lerp > this.minLerpEste && this.nap.lerp < this.maxLerpEste)
				{
					this.PlaySound(3);
				}
			}
			else
			{
				// Without a day cycle, the morning list is used for every play.
				this.PlaySound(this.clipsReggel);
			}
		}
	}

	public void PlaySound(int n)
	{
		// With same set, the morning list stands in for all four phases.
		if (this.same)
		{
			this.PlaySound(this.clipsReggel);
			return;
		}
		switch (n)
		{
		default:
			return;
		case 0:
			this.PlaySound(this.clipsReggel);
			return;
		case 1:
			this.PlaySound(this.clipsNappal);
			return;
		case 2:
			this.PlaySound(this.clipsEsteledik);
			return;
		case 3:
			this.PlaySound(this.clipsEste);
			return;
		}
	}

	public void PlaySound(List<AudioClip> clip)
	{
		this.lastTime = Time.time;
		this.randomTime = UnityEngine.Random.Range(this.minTime, this.maxTime);
		// The timer restarts before the chance roll, so a failed roll still waits a full new
		// interval. Example: chance 0.25 plays on about one attempt in four.
		if (UnityEngine.Random.Range(0f, 1f) > this.chance)
		{
			return;
		}
		if (this.SSource == null)
		{
			// The one-shot path uses no pitch range.
			mainscript.PlayClipAtPoint(clip[UnityEngine.Random.Range(0, clip.Count)], base.transform.position, UnityEngine.Random.Range(this.minVolume, this.maxVolume), mainscript.AudioPriorities[7]);
			return;
		}
		// A clip still playing on SSource is not interrupted, and the attempt is simply spent.
		if (!this.SSource.isPlaying)
		{
			this.SSource.clip = clip[UnityEngine.Random.Range(0, clip.Count)];
			this.SSource.volume = UnityEngine.Random.Range(this.minVolume, this.maxVolume);
			this.SSource.pitch = UnityEngine.Random.Range(this.minPitch, this.maxPitch);
			this.SSource.Play();
		}
	}

	public AudioSource SSource;

	public float minVolume;

	public float maxVolume;

	public float minPitch;

	public float maxPitch;

	public bool findNap;

	public napszakvaltakozas nap;

	public List<AudioClip> clipsReggel;

	public List<AudioClip> clipsNappal;

	public List<AudioClip> clipsEsteledik;

	public List<AudioClip> clipsEste;

	public bool same;

	public float minTime;

	public float maxTime;

	public float chance;

	public bool reggeledik;

	public bool nappal;

	public bool esteledik;

	public bool este;

	public float minLerpReggel;

	public float maxLerpReggel;

	public float minLerpNappal;

	public float maxLerpNappal;

	public float minLerpEsteledik;

	public float maxLerpEsteledik;

	public float minLerpEste;

	public float maxLerpEste;

	public float randomTime;

	public float lastTime;
}
