/*
 * Marks an object as a stimulus source that sensors read through its visible, sound and stimuls
 * fields. It also keeps the first stimulus's value tracking the object's audio. Unless
 * DontStartCheckingAudioSources is set, Start launches a half-second polling loop. Each pass of
 * that loop sets stimuls[0].value to the loudest playing source's volume times maxSoundValue, so
 * silence gives 0. SetAudioValue writes the same slot directly from a given volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class stimulscript : MonoBehaviour
{
    public bool visible;
    public bool sound;
    public bool smell;

    public List<stimul> stimuls;

    //visual
    //smell
    //sound

    public AudioSource[] audioSources;
    public float maxSoundValue;

    public bool DontStartCheckingAudioSources;
    private float max;

    public void Start()
    {
        if (!DontStartCheckingAudioSources)
        {
            StartCheckingAudioSources();
        }

    }
    public void StartCheckingAudioSources()
    {
        // With no audio sources, no polling loop starts and stimuls[0] keeps whatever value it
        // has.
        if (audioSources.Length > 0)
        {
            StartCoroutine(DoCheckAudioSources());
        }
    }
    public void CheckAudioSources()
    {
        max = 0;
        foreach(var _clip in audioSources)
        {
            if (_clip.isPlaying)
            {
                if (_clip.volume > max)
                {
                    max = _clip.volume;
                }
            }
            // This write runs inside the loop, so it happens once per source. It still ends with
            // the maximum over all sources.
            if (stimuls[0] != null)
            {
                stimuls[0].value = max * maxSoundValue;
            }

        }

        }
    public void SetAudioValue(float volume)
    {
        if (stimuls[0] != null)
        {
            stimuls[0].value = volume * maxSoundValue;
        }

    }


    IEnumerator DoCheckAudioSources()
    {
        // Disabling the component ends the loop. It only restarts if StartCheckingAudioSources is
        // called again.
        while (enabled)
        {
            CheckAudioSources();
            yield return new WaitForSeconds(0.5f);
        }
    }
}
