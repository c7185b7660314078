// Stand-in for S3DCamsHandlerScript (the stereoscopic 3-D camera asset): plain. It keeps the chosen mode and its
// cameras (cR: left and right) and eye distance, and switches the cameras on for the stereo modes; nothing is drawn.
using UnityEngine;

public class S3DCamsHandlerScript : MonoBehaviour
{
    public enum m3DType { off, anaglyph, sbsLR, sbsRL, depth }

    public m3DType tip;
    public Camera[] cR = new Camera[0];
    public GameObject canv;
    public float fov = 60f;
    public float ipd = 0.064f;
    public float currentIPD = 0.064f;
    public bool canvVR;

    public void Upd()
    {
        foreach (var c in cR)
        {
            if (c != null) c.enabled = tip != m3DType.off;
        }
    }

    public void UpdFov(float _fov)
    {
        fov = _fov;
        foreach (var c in cR)
        {
            if (c != null) c.fieldOfView = _fov;
        }
    }

    // The eye distance while looking through binoculars, and back.
    public void UpdOnlyIPD(float _ipd)
    {
        currentIPD = _ipd;
    }

    public void ResetOnlyIPD()
    {
        currentIPD = ipd;
    }

    public void UpdCanv(bool _vr)
    {
        canvVR = _vr;
        if (canv != null) canv.SetActive(tip != m3DType.off);
    }

    public void CanvReset()
    {
        canvVR = false;
        if (canv != null) canv.SetActive(false);
    }
}
