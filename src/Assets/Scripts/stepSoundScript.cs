/*
 * Plays footstep sounds by casting a ray down from this object to find the floor, picking a walk
 * sound type for the surface hit, and playing a clip of that type at this position. A step is
 * triggered either by calling Step directly or from Update, which watches the foot sensors and
 * fires on each foot that starts sensing. When sync is on and a connection exists, the same step,
 * with its clip index and a volume scaled by syncMultiplier, is also sent through syncScript.
 */
using System.Collections.Generic;
using UnityEngine;

public class stepSoundScript : MonoBehaviour {
    public bool sync;
    public float syncMultiplier;
    public float stepSound;
    public float rayDist;

    AudioClip StepSoundClip;
    float StepSoundVolume;

    bool updEnabled;
    RaycastHit hit;
    otherStepSoundScript otherStep;
    public List<sens> feetSens;
    List<bool> lastS;

    mainscript.walkSoundType currentType;
    public int currentClipIndex;

    void Start() {
        if (feetSens != null && feetSens.Count > 0) {
            lastS = new List<bool>();
            for (int i = 0; i < feetSens.Count; i++) {
                // Every sensor starts as already touching, so a foot resting on the ground at
                // start does not play a step on the first frame.
                lastS.Add(true);
            }
            // Update does nothing unless sensors were assigned; without them, steps come only from
            // outside calls to Step.
            updEnabled = true;
        }
    }
    
    
    public void Step() {
        Step(1);
    }

    void Update() {
        if (updEnabled) {
            for (int i = 0; i < feetSens.Count; i++) {
                // Only the change from not sensed to sensed plays a step, so a foot held on the
                // ground plays once and not every frame.
                if (feetSens[i].sensed && !lastS[i]) {
                    Step();
                }
                lastS[i] = feetSens[i].sensed;
            }
        }
    }

    public void Step(float _modifier) {
        // If the ray finds no floor within rayDist, nothing is played or sent.
        if (Physics.Raycast(
            transform.position,
            -transform.up,
            out hit,
            rayDist,
            (int) mainscript.s.floorLayerMask
        )) {
            otherStep = hit.collider.GetComponent<otherStepSoundScript>();
            if (otherStep != null) {
                // A surface component on the hit collider sets the type directly and overrides the
                // layer and tag checks below.
                currentType = otherStep.tip;
            } else {
                if (hit.collider.gameObject.layer == mainscript.sandLayer || hit.collider.gameObject.layer == mainscript.sandLayer2 || hit.collider.CompareTag("Sand")) {
                    // Sand-like ground sounds by biome: 1 gives winter, 2 gives grass, and any
                    // other value gives desert.
                    switch (mainscript.s.GetCurrentBiome()) {
                        case (byte) 1://winter
                            currentType = mainscript.walkSoundType.winter;
                            break;

                        case (byte) 2:
                            currentType = mainscript.walkSoundType.grass;
                            break;

                        default:
                            currentType = mainscript.walkSoundType.desert;
                            break;
                    }
                } else if (hit.collider.CompareTag("Wood")) {
                    currentType = mainscript.walkSoundType.wood;
                } else {
                    currentType = mainscript.walkSoundType.road;
                }
            }
            // The clip index is chosen first and then used to fetch the clip, so the same index
            // can be sent over the network for the same clip to play remotely.
            currentClipIndex = mainscript.GetWalkClip(currentType);
            StepSoundClip = mainscript.GetWalkClip(currentType, currentClipIndex);
            StepSoundVolume = mainscript.GetWalkVolume(currentType);

            // Final volume is walk volume times modifier times stepSound, so 0.8 with modifier 1
            // and stepSound 0.5 plays at 0.4.
            mainscript.PlayClipAtPoint(StepSoundClip, transform.position, StepSoundVolume * _modifier * stepSound, true, mainscript.AudioPriorities[3]);

            if (sync && syncScript.IsConnected()) {
                syncScript.s.SendStepSound(mainscript.GlobalFromUnityPos(transform.position), currentType, currentClipIndex, StepSoundVolume * _modifier * stepSound * syncMultiplier);
            }
        }
    }
}
