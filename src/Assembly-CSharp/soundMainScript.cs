/*
 * Holds sound clips grouped by sound type in a static instance set in Awake, and plays a chosen
 * clip at a world position through mainscript.
 */
using System;
using UnityEngine;

public class soundMainScript : MonoBehaviour
{
	private void Awake()
	{
		soundMainScript.s = this;
	}

	public void PlaySound(Vector3 _pos, soundenum _soundenum, int _clip, float _volume, float _pitch, int _priority)
	{
		mainscript.PlayClipAtPoint(this.GetClip(_soundenum, _clip), _pos, _volume, _pitch, (byte)_priority);
	}

	public AudioClip GetClip(soundenum _soundenum, int _clip)
	{
		// The enum value is used directly as the group index, so the clip groups must be ordered
		// to match the enum.
		return this.clips[(int)_soundenum].clips[_clip];
	}

	public int GetLength(soundenum _soundenum)
	{
		return this.clips[(int)_soundenum].clips.Length;
	}

	public AudioClip defCollisionClip;

	public static soundMainScript s;

	public soundMainScript.audios[] clips;

	[Serializable]
	public class audios
	{
		public AudioClip[] clips;
	}
}
