/*
 * Controls a remote player's body: it turns colliders on only after a delay, resizes the body
 * capsule for ducking and sitting, swaps the rigidbody and collider layer when sitting, and moves
 * the lips with the loudness of the voice audio. Start and UpdCollider decide when colliders are
 * enabled, SetTrigger keeps the colliders' original trigger flags, and Upd drives the mouth from
 * the audio source set by Speak.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mpplayerscript : MonoBehaviour
{
    public ulong steamID;
    public float startTime;

    public bool readyToMove;//ready to set position and rotation to this object

    public playermodeloutfitscript outfit;
    public playeranimationscript anim;
    public helptextscript nameText;
    public AudioSource SVoice;
    public GameObject GTestVoice;
    public List<GameObject> GMenus;
    public Transform handParent;
    public massScript mass;
    public bool zooming;

    public Collider[] cols;
    public Transform HeadCollider;
    public CapsuleCollider CBody;
    public Transform THead;
    public Transform Th;
    public Transform TProneHeadPos;
    public float minBodyRadius;
    public float maxBodyRadius;
    private Vector3 hposy;

    private void Start()
    {
        // Colliders stay off for the first three seconds after spawn.
        startTime = Time.time;
        EnableColliders(false);
        StartCoroutine(EnableCollidersWithDelay(3f, true));
    }

    private IEnumerator EnableCollidersWithDelay(float _delay, bool _enable)
    {
        yield return new WaitForSeconds(_delay);
        EnableColliders(_enable);
    }

    public void EnableColliders(bool _enable)
    {
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].enabled = _enable;
        }
    }
    bool lastSitting;
    public void UpdCollider(float _duck, bool _sitting)
    {
        // On the switch from sitting to standing, colliders are turned off for one second before
        // they come back.
        if (lastSitting && !_sitting)
        {
            EnableColliders(false);
            StartCoroutine(EnableCollidersWithDelay(1f, true));
        }

        if (_sitting)
        {
            mass.RemoveRB();
        }
        else
        {
            // AddRB's result decides whether the rotation locks are set; the velocities are zeroed
            // on every standing call.
            if (mass.AddRB())
            {
                mass.RB.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            }
            mass.RB.angularVelocity = Vector3.zero;
            mass.RB.velocity = Vector3.zero;
        }
        HeadCollider.position = THead.position;

        // The capsule spans from the prone head position up or down to head height. Example: a
        // prone head y of 0.3 and a head y of 1.7 give a centre y of 1.0 and a height of 1.4.
        hposy = TProneHeadPos.position;
        hposy.y = THead.position.y;

        CBody.transform.position = (hposy + TProneHeadPos.position) * 0.5f;
        CBody.height = Vector3.Distance(hposy, TProneHeadPos.position);
        CBody.radius = Mathf.Lerp(minBodyRadius,maxBodyRadius,_duck);
        SetTrigger(_sitting);
        for (int i = 0; i < cols.Length; i++)
        {
            if (_sitting)
            {
                // Sitting puts every collider on layer 10, and standing puts them back on layer 0.
                cols[i].gameObject.layer = 10;
            }
            else
            {
                cols[i].gameObject.layer = 0;

            }
        }

        lastSitting = _sitting;
    }

    /// <summary>
    /// Turns collisions on or off between every collider under _t and every collider of this
    /// player, skipping null entries.
    /// </summary>
    public void IgnoreCollision(Transform _t, bool _ignore)
    {
        Collider[] _cols = _t.GetComponentsInChildren<Collider>();
        for (int i = 0; i < _cols.Length; i++)
        {
            for (int j = 0; j < cols.Length; j++)
            {
                if (_cols[i] != null && cols[j]!=null)
                {
                    Physics.IgnoreCollision(_cols[i], cols[j], _ignore);
                }
            }
        }
    }

    private bool[] trigger;
    public void SetTrigger(bool _trigger)
    {
        // Records the colliders' trigger flags the first time and again whenever the collider
        // count changes, so that colliders which start as triggers stay triggers after _trigger is
        // cleared.
        if (trigger == null 
            || (trigger != null && trigger.Length != cols.Length))
        {
            trigger = new bool[cols.Length];
            for (int i = 0; i < cols.Length; i++)
            {
                trigger[i] = cols[i].isTrigger;
            }
        }

        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].isTrigger = _trigger || trigger[i];
        }
    }

    public AudioSource currentSpeak;
    public Transform lipT;
    public Transform lipC;
    public Transform lipO;
    public float lipMin;
    public float lipMax;
    public float lipSpeed;
    public float lipTarget;
    public float lipCurrent;
    public float[] audioCurrent;
    public void Speak(AudioSource _source)
    {
        currentSpeak = _source;
    }
    /// <summary>
    /// Reads 256 output samples from channel 0, takes the largest absolute value and maps it into 0
    /// to 1 between lipMin and lipMax. lipCurrent then moves toward that target at a rate set by
    /// lipSpeed, and the lip transform is blended between its closed pose lipC and its open pose
    /// lipO.
    /// </summary>
    public void Upd()
    {
        if(currentSpeak != null &&
            currentSpeak.clip != null &&
            currentSpeak.isPlaying && 
            currentSpeak.time >= 0 && 
            currentSpeak.time < currentSpeak.clip.length)
        {
            if (currentSpeak.clip.samples > 0 &&
                (currentSpeak.timeSamples >= 0 && currentSpeak.timeSamples < currentSpeak.clip.samples))
            {
                // The buffer is created once and reused on later calls.
                if (audioCurrent == null || audioCurrent.Length != 256)
                {
                    audioCurrent = new float[256];
                }
                currentSpeak.GetOutputData(audioCurrent, 0);
                float _peak = 0f;
                for (int i = 0; i < audioCurrent.Length; i++)
                {
                    _peak = Mathf.Max(_peak, Mathf.Abs(audioCurrent[i]));
                }
                lipTarget = Mathf.InverseLerp(lipMin, 
                    lipMax, 
                    _peak);
            }
            else
            {
                // When the audio position is out of range or nothing is playing, the target is 0,
                // so the mouth eases shut instead of snapping closed.
                lipTarget = 0f;
            }
        }
        else
        {
            lipTarget = 0f;
        }
        lipCurrent = Mathf.Lerp(lipCurrent, lipTarget,Time.deltaTime* lipSpeed);
        lipT.SetPositionAndRotation(
            Vector3.Lerp(lipC.position, lipO.position, lipCurrent),
            Quaternion.Lerp(lipC.rotation, lipO.rotation, lipCurrent)
            );
        lipT.localScale = Vector3.Lerp(lipC.localScale, lipO.localScale, lipCurrent);
    }
}
