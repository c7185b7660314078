/*
 * Swings a door part by easing its local Euler angles toward either the opened or the closed
 * angles on every frame. Open and Close only change the target and may play one randomly chosen
 * clip. Start picks a per-door speed between minspeed and maxspeed, so doors in a set move at
 * slightly different rates.
 */
using UnityEngine;

public class busdooropenscript : MonoBehaviour
{
    public float minspeed;
    public float maxspeed;

    public Vector3 current;

    public Vector3 closed;
    public Vector3 opened;

    public AudioClip[] sounds;

    public float minTime;

    public float speed;

    public bool open;

    public float lastused;

    private void Start()
    {
        speed = Random.Range(minspeed, maxspeed);
        current = closed;
    }

    public void Open()
    {
        if (!open)
        {
            if (sounds.Length > 0)
            {
                // A clip plays only when the state actually flips and at least minTime has passed
                // since the last call. lastused is updated even on repeated calls, so a repeated
                // Open also delays the next sound.
                if (Time.time -  lastused >= minTime)
                {
                    mainscript.PlayClipAtPoint(sounds[Random.Range(0, sounds.Length)], transform.position, 1, mainscript.AudioPriorities[4]);
                }
            }
        }
        open = true;
        lastused = Time.time;

    }

    public void Close()
    {
        if (open)
        {
            if (sounds.Length > 0)
            {
                if (Time.time - lastused >= minTime)
                {
                    mainscript.PlayClipAtPoint(sounds[Random.Range(0, sounds.Length)], transform.position, 1, mainscript.AudioPriorities[4]);
                }
            }
        }
        open = false;
        lastused = Time.time;
    }

    private void Update()
    {
        // Moving a fraction of the remaining gap each frame gives an easing approach. For example,
        // with speed 2 at 60 frames per second, about 3.3 percent of the gap closes each frame.
        current = Vector3.Lerp(current, open ? opened : closed, Time.deltaTime * speed);
        transform.localEulerAngles = current;
    }
}
