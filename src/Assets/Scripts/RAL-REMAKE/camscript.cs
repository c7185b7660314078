/*
 * Per-camera hook that applies the shared background colour and refreshes post-processing effects.
 * It unregisters itself from mainscript.s.Cams when destroyed. When updMirrors is set, it also
 * asks mainscript to update mirrors from this camera's eye position before each render.
 */
using System.Collections.Generic;
using UnityEngine;

public class camscript : MonoBehaviour
{
    public bool updMirrors;
    public bool dontAffect;
    public bool mirror;
    public bool distantCamera;
    public bool skyCamera;

    public Camera cam;
    public Camera pcam;

    public postprocessingscript[] postprocessing;
    public postprocessingscript depth;
    public postprocessingscript heathaze;

    Camera tempCam;
    camscript selected;

    // Start is called before the first frame update
    void Start()
    {
        // The assigned cam takes priority; the component's own Camera is used only when cam is
        // empty.
        if (cam != null) { cam.backgroundColor = mainscript.s.bgcolor; return; }
        tempCam = GetComponent<Camera>();
        if (tempCam != null) { tempCam.backgroundColor = mainscript.s.bgcolor; }
    }

    public void FUpd()
    {
        foreach(postprocessingscript p in postprocessing) { p.FStart(); }
        if (depth != null) { depth.FStart(); }
        // Heat haze is only switched on or off to follow the current settings flag, not restarted.
        if (heathaze != null) { heathaze.enabled = settingsscript.s.S.BHeatHaze; }
    }

    private void OnDestroy()
    {
        mainscript.s.Cams.Remove(this);
    }
    void OnPreRender()
    {
        if (updMirrors)
        {
            if (mainscript.IsVR())
            {
                // Each eye sits half the stereo separation from the camera centre along its right
                // axis, with the left eye negative: a separation of 0.064 gives offsets of -0.032
                // and +0.032.
                switch (cam.stereoActiveEye)
                {
                    case Camera.MonoOrStereoscopicEye.Left:
                        mainscript.s.MirrorsUpdate(cam.transform.position + (cam.transform.right * cam.stereoSeparation * (-0.5f)), cam);
                        break;
                    case Camera.MonoOrStereoscopicEye.Right:
                        mainscript.s.MirrorsUpdate(cam.transform.position + (cam.transform.right * cam.stereoSeparation * (0.5f)), cam);
                        break;
                    case Camera.MonoOrStereoscopicEye.Mono:
                        mainscript.s.MirrorsUpdate(cam.transform.position, cam);
                        break;
                    default:
                        break;
                }
            }
            else
            { 
                mainscript.s.MirrorsUpdate(cam.transform.position, cam);
            }
        }
    }
}
