/*
 * Each physics tick sets an AudioSource's volume from the player's distance, starts the source on
 * entering range, stops it at zero, and lowers a shared ambient modifier.
 */
using UnityEngine;

public class ambienceZone : MonoBehaviour
{
	private void FixedUpdate()
	{
		this.Upd();
	}

	public void Upd()
	{
		// The blend is 1 at minDist or closer and 0 at maxDist or beyond; with min 5, max 15 and
		// distance 10 it is 0.5.
		this.currentLerp = Mathf.InverseLerp(this.maxDist, this.minDist, (mainscript.s.player.transform.position - base.transform.position).magnitude);
		if (!this.Source.isPlaying)
		{
			if (this.currentLerp > 0f)
			{
				this.Source.Play();
			}
			return;
		}
		this.Source.volume = this.volume * this.currentLerp;
		napszakvaltakozas.s.onlyAmbientSoundModifier = Mathf.Min(napszakvaltakozas.s.onlyAmbientSoundModifier, 1f - this.currentLerp);
		if (this.currentLerp == 0f)
		{
			this.Source.Stop();
		}
	}

	public AudioSource Source;

	public float minDist;

	public float maxDist;

	public float volume;

	public float currentLerp;
}
