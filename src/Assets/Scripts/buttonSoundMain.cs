/*
 * Plays UI button sounds from one shared AudioSource through static calls, with a clip set for
 * each button type. Awake stores the instance in s, so the static methods need an awake instance
 * first. A buttonTypes value indexes sounds directly, so sounds needs entries for def, news and
 * tape in that order.
 */
using UnityEngine;

public class buttonSoundMain : MonoBehaviour
{
	public static buttonSoundMain s;
	public enum buttonTypes
    {
		def,
		news,
		tape
	}
	/// <summary>
	/// Each entry holds press/release clips played at volume and pointer enter/exit clips played at
	/// volumeT, each behind its own on/off flag.
	/// </summary>
	[System.Serializable]
	public class soundTypes
    {
		public float volume;

		public bool playSoundDown;
		public AudioClip[] soundDown;
		public bool playSoundUp;
		public AudioClip[] soundUp;

		public float volumeT;

		public bool playTouchSoundDown;
		public AudioClip[] soundTDown;
		public bool playTouchSoundUp;
		public AudioClip[] soundTUp;
		
	}
	public AudioSource Source;
	public float minPitch;
	public float maxPitch;
	public soundTypes[] sounds;
    private void Awake()
    {
		s = this;
	}
    public static void SoundDown(buttonTypes _type)
    {
		int i = (int)_type;
		if (!s.sounds[i].playSoundDown)
		{
			return;
		}
		// Before each play the pitch is set to a random value between minPitch and maxPitch, then
		// a random clip from the array is played.
		s.Source.pitch = UnityEngine.Random.Range(s.minPitch, s.maxPitch);
		s.Source.PlayOneShot(s.sounds[i].soundDown[UnityEngine.Random.Range(0, s.sounds[i].soundDown.Length)], s.sounds[i].volume);
	}
	public static void SoundUp(buttonTypes _type)
    {
		int i = (int)_type;
		if (!s.sounds[i].playSoundUp)
		{
			return;
		}
		s.Source.pitch = UnityEngine.Random.Range(s.minPitch, s.maxPitch);
		s.Source.PlayOneShot(s.sounds[i].soundUp[UnityEngine.Random.Range(0, s.sounds[i].soundUp.Length)], s.sounds[i].volume);
	}

	public static void SoundTDown(buttonTypes _type)
	{
		int i = (int)_type;
		if (!s.sounds[i].playTouchSoundDown)
		{
			return;
		}
		s.Source.pitch = UnityEngine.Random.Range(s.minPitch, s.maxPitch);
		s.Source.PlayOneShot(s.sounds[i].soundTDown[UnityEngine.Random.Range(0, s.sounds[i].soundTDown.Length)], s.sounds[i].volumeT);
	}
	public static void SoundTUp(buttonTypes _type)
	{
		int i = (int)_type;
		// Only this method also skips when Source is missing.
		if (!s.sounds[i].playTouchSoundUp || s.Source == null)
		{
			return;
		}
		s.Source.pitch = UnityEngine.Random.Range(s.minPitch, s.maxPitch);
		s.Source.PlayOneShot(s.sounds[i].soundTUp[UnityEngine.Random.Range(0, s.sounds[i].soundTUp.Length)], s.sounds[i].volumeT);
	}
}
