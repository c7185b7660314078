/*
 * Rotates this object about a local axis, starting from its original rotation, by an angle between
 * min and max. state eases toward input each frame. A sound fades in while the object moves and
 * fades out after it stops, and Refresh applies the current state immediately.
 */
using UnityEngine;

public class door_rot : MonoBehaviour
{
    public float input;
    public float state;
    public float min, max;
    public float speed;
    public Vector3 axis;
    Quaternion startRot;
    bool started;
    public bool isMoving;
    public float volume;
    public float volumeLerp;
    public AudioSource Source;


    void Start()
    {
        FStart();
    }

    void FStart(){
        // Captures the start rotation only once, so Refresh called before Start still rotates from
        // the original pose.
        if(started) return;
        started = true;
        startRot = transform.localRotation;
    }

    public void Refresh(){
        FStart();
        transform.localRotation = startRot;
        transform.Rotate(axis, Mathf.Lerp(min, max, Mathf.InverseLerp(-1, 1, state)), Space.Self);
    }

    void Update()
    {
        isMoving = false;
        if(state != input){
            Upd();
        }
        if(Source != null){
            if(isMoving && !Source.isPlaying){
                Source.Play();
            }
            if(Source.isPlaying){
                // Once playing, the volume eases toward volume while moving and toward 0 when
                // still. Below 0.01 the source stops, and the next movement restarts it.
                Source.volume = Mathf.Lerp(Source.volume, isMoving ? volume : 0, volumeLerp * Time.deltaTime);
                if(Source.volume <= 0.01f){
                    Source.Stop();
                }
            }
        }
    }
    void Upd(){
        isMoving = true;
        // input is clamped to -1..1. state then steps by speed per second and snaps to input
        // instead of overshooting: state 0.95, input 1 and a step of 0.1 lands on exactly 1.
        input = Mathf.Clamp(input, -1, 1);
        if(state > input){
            state -= speed * Time.deltaTime;
            if(state < input){
                state = input;
            }
        }else if(state < input){
            state += speed * Time.deltaTime;
            if(state > input){
                state = input;
            }
        }
        transform.localRotation = startRot;
        // state -1 gives min degrees, 1 gives max, and 0 the midpoint.
        transform.Rotate(axis, Mathf.Lerp(min, max, Mathf.InverseLerp(-1, 1, state)), Space.Self);
    }
}
