/*
 * Simulates a tunable AM/FM radio. UpdValues turns the tune and volume knobs into a snapped
 * frequency FR and a volume v, and labels the knobs. Update reacts to knob changes, switches the
 * radio on or off with volume, and calls SetRadio each frame while powered. SetRadio picks the
 * channel nearest to FR from mainscript's AM or FM list and keeps the clip's playback time in step
 * with the channel's cTime. It also crossfades static against channel audio according to how far
 * FR is from that channel. Without power, or when off, all three sources stop and the off
 * materials are shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class radioscript : MonoBehaviour
{
    public tosaveitemscript tosave;

    public bool ON;

    public usablescript Bvolume;

    public usablescript Btune;

    public usablescript BChangeAMFM;

    [Space]
    public bool amfm;

    public float AMmin;

    public float AMmax;

    public float FMmin;

    public float FMmax;

    public float AMStep;

    public float FMStep;

    [Space]
    public float FR;

    public float v;

    public float vSpeed;

    public float turnVolume;

    /// <summary>
    /// Static noise source; its volume is whatever the nearest channel leaves.
    /// </summary>
    public AudioSource SS;

    /// <summary>
    /// Plays the nearest channel's clip.
    /// </summary>
    public AudioSource SC;

    /// <summary>
    /// Plays the clip of the channel that SetRadio leaves in secondNearest.
    /// </summary>
    public AudioSource SC2;

    public AudioClip Cturned;

    [Space]
    public float staticVolume;

    public float channelVolume;

    public float channelVolume2;

    public Transform ST1;

    public Transform ST2;

    public Transform TMutato;

    public Material SOff;

    public Material SOn;

    public Material MutatoOff;

    public Material MutatoOn;

    public Renderer RS;

    public Renderer RMutato;

    public Transform DefMainObj;

    public electronicsscript electronics;

    private List<mainscript.radioCH> currentRadioCH;

    private void Start()
    {
        UpdValues();
        SS.priority = (int)mainscript.AudioPriorities[5];
        SC.priority = (int)mainscript.AudioPriorities[5];
    }

    public void UpdValues()
    {
        Btune.Refresh();
        Bvolume.Refresh();
        // Tuning snaps to the step grid. For example, with AMmin 530, AMmax 1600, AMStep 10 and
        // tunedLerp 0.3, the lerp gives 851, which rounds to 85 steps, so FR is 850.
        if (amfm)
            FR = Mathf.Round(Mathf.Lerp(AMmin, AMmax, Btune.tunedLerp) / AMStep) * AMStep;
        else
            FR = Mathf.Round(Mathf.Lerp(FMmin, FMmax, Btune.tunedLerp) / FMStep) * FMStep;
        v = Bvolume.tunedLerp;
        // Volume is shown as v times ten with two digits, so v 0.4 shows 04.
        Bvolume.tuneValue = $"{ls.l.g(ls.w.volume)}: {v * 10f:00}";
        if (amfm)
            Btune.tuneValue = $"{ls.l.g(ls.w.am)} {FR:000}";
        else
            Btune.tuneValue = $"{ls.l.g(ls.w.fm)} {FR:00.0}";
    }

    private void Update()
    {
        // Knob changes are consumed here: the flags are reset before recomputing, so the next
        // frame does not repeat the work.
        if (Bvolume.tuned || Btune.tuned)
        {
            Bvolume.TuneReset();
            Btune.TuneReset();
            UpdValues();
        }
        // Volume doubles as the power switch: any v above zero turns the radio on, and exactly
        // zero turns it off.
        if (v > 0f && !ON)
            TurnRadio(_on: true);
        else if (v == 0f && ON)
            TurnRadio(_on: false);
        if ((bool)BChangeAMFM && BChangeAMFM.turned)
        {
            BChangeAMFM.turned = false;
            // Switch state 1 selects AM; any other state selects FM.
            amfm = BChangeAMFM.currentTurnState == 1;
            mainscript.PlayClipAtPoint(Cturned, SS.transform.position, turnVolume, randomPitch: true, mainscript.AudioPriorities[4]);
            UpdValues();
        }
        // Sound plays only while the radio is on and the electronics output exceeds
        // mainscript.lightTurnOffValue. Otherwise the code below silences all three sources.
        if (ON && electronics.output > mainscript.lightTurnOffValue)
        {
            SetRadio();
            RS.material = SOn;
            RMutato.material = MutatoOn;
            return;
        }
        if (SS.isPlaying)
            SS.Stop();
        if (SC.isPlaying)
            SC.Stop();
        if (SC2.isPlaying)
            SC2.Stop();
        RS.material = SOff;
        RMutato.material = MutatoOff;
    }

    public void TurnRadio(bool _on)
    {
        // Volumes start at zero so nothing sounds at stale levels before SetRadio sets them.
        SS.volume = 0f;
        SC2.volume = 0f;
        SC.volume = 0f;
        if (_on)
        {
            ON = true;
            SS.Play();
            SC.Play();
            SC2.Play();
        }
        else
        {
            ON = false;
            SS.Stop();
            SC.Stop();
            SC2.Stop();
        }
        mainscript.PlayClipAtPoint(Cturned, SS.transform.position, turnVolume, randomPitch: true, mainscript.AudioPriorities[4]);
    }

    public void SetRadio()
    {
        int nearest = -1;
        int secondNearest = -1;
        float nearestDist = float.MaxValue;
        float secondDist = float.MaxValue;
        currentRadioCH = (amfm ? mainscript.s.radioChsAM : mainscript.s.radioChs);
        // Scans for the smallest frequency gap. Whenever a closer channel is found, the previous
        // holder moves into secondNearest.
        for (int i = 0; i < currentRadioCH.Count; i++)
        {
            float dist = Mathf.Abs(currentRadioCH[i].FR - FR);
            if (dist < nearestDist)
            {
                if (nearest != -1)
                {
                    secondDist = nearestDist;
                    secondNearest = nearest;
                }
                nearestDist = dist;
                nearest = i;
            }
        }
        if (SC.clip != currentRadioCH[nearest].currentClip)
        {
            SC.clip = currentRadioCH[nearest].currentClip;
            SC.time = 0f;
        }
        // Playback is resynced when it drifts more than half a second from the channel's cTime, so
        // this radio follows the channel's time. A cTime past the clip's end is held 0.1 s before
        // the end.
        if (Mathf.Abs(SC.time - currentRadioCH[nearest].cTime) > 0.5f && SC.clip != null)
        {
            if (currentRadioCH[nearest].cTime < SC.clip.length)
                SC.time = currentRadioCH[nearest].cTime;
            else
                SC.time = SC.clip.length - 0.1f;
        }
        // InverseLerp from FRT down to 0 gives 1 at an exact match and 0 at FRT or farther. For
        // example, FRT 2 and a gap of 0.5 give 0.75, which is then scaled by electronics.output.
        channelVolume = Mathf.InverseLerp(amfm ? mainscript.s.FRTAM : mainscript.s.FRTFM, 0f, nearestDist) * electronics.output;
        // Static fills whatever the channel leaves, so an exact match leaves the static silent.
        staticVolume = 1f - channelVolume;
        channelVolume2 = Mathf.InverseLerp(amfm ? mainscript.s.FRTAM : mainscript.s.FRTFM, 0f, secondDist) * electronics.output;
        SS.volume = Mathf.Lerp(0f, staticVolume, v);
        // Custom channels play at half the channel level and ignore the channel's currentVolume.
        if (currentRadioCH[nearest].custom)
            SC.volume = Mathf.Lerp(0f, channelVolume * 0.5f, v);
        else
            SC.volume = Mathf.Lerp(0f, channelVolume, v) * currentRadioCH[nearest].currentVolume;
        if (secondNearest != -1)
        {
            if (SC2.clip != currentRadioCH[secondNearest].currentClip)
            {
                SC2.clip = currentRadioCH[secondNearest].currentClip;
                SC2.time = 0f;
            }
            if ((bool)SC2.clip)
            {
                if (Mathf.Abs(SC2.time - currentRadioCH[secondNearest].cTime) > 0.5f)
                {
                    if (currentRadioCH[secondNearest].cTime < SC2.clip.length)
                        SC2.time = currentRadioCH[secondNearest].cTime;
                    else
                        SC2.time = SC2.clip.length - 0.1f;
                }
                if (currentRadioCH[secondNearest].custom)
                    SC2.volume = Mathf.Lerp(0f, channelVolume2 * 0.5f, v);
                else
                    SC2.volume = Mathf.Lerp(0f, channelVolume2, v);
            }
            if (!SC2.isPlaying && (bool)SC2.clip)
                SC2.Play();
        }
        else
        {
            // With no runner-up channel, SC2 is muted but keeps playing.
            SC2.volume = 0f;
        }
        if (!SS.isPlaying)
            SS.Play();
        if (!SC.isPlaying)
            SC.Play();
    }
}
