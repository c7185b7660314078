/*
 * Pairs a GameObject with the real-time moment it falls due, unaffected by timeScale.
 */
using UnityEngine;

public class destroyVoiceAudioSourceClass
{
    public float destroyTime;
    public GameObject obj;

    public destroyVoiceAudioSourceClass(GameObject _obj, float _delay)
    {
        obj = _obj;
        // Absolute deadline: a delay of 2 at time 10 gives 12.
        destroyTime = Time.realtimeSinceStartup + _delay;
    }
}
