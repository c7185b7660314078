/*
 * Applies the temporal antialiasing setting to a PostProcessLayer and keeps this component in
 * mainscript.s.pplayers while it exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

public class pplayermelle : MonoBehaviour
{
    public PostProcessLayer pplayer;

    public void FStart()
    {
        // Falls back to a layer on the same object; without one, nothing is registered or changed,
        // and TurnOn and TurnOff expect pplayer to be set.
        if (pplayer == null && GetComponent<PostProcessLayer>() != null)
            pplayer = GetComponent<PostProcessLayer>();

        if (pplayer != null)
        {
            mainscript.s.pplayers.Add(this);

            // Uses the global TAA values from mainscript.s when the antialiasing setting is on.
            if (settingsscript.s.S.BAntialiasing)
            {
                TurnOn(mainscript.s.AntialiasingJitterSpread, mainscript.s.AntialiasingStationaryBlending, mainscript.s.AntialiasingMotionBlending, mainscript.s.AntialiasingSharpness);
            }
            else
            {
                TurnOff();
            }
        }
    }

    public void TurnOff()
    {
        pplayer.antialiasingMode = PostProcessLayer.Antialiasing.None;
    }

    public void TurnOn(float fjitterspread, float fstationary, float fmotion, float fsharpness)
    {
        pplayer.antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
        pplayer.temporalAntialiasing.jitterSpread = fjitterspread;
        pplayer.temporalAntialiasing.stationaryBlending = fstationary;
        pplayer.temporalAntialiasing.motionBlending = fmotion;
        pplayer.temporalAntialiasing.sharpness = fsharpness;
    }

    void OnDestroy()
    {
        // Unregisters so the list holds no destroyed layers.
        if (mainscript.s.pplayers.Contains(this))
        {
            mainscript.s.pplayers.Remove(this);
        }
    }
}
