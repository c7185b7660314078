/*
 * Applies material M to the camera's whole rendered image. When FStart runs, the depth texture is
 * turned on only if depthText is set and heat haze is enabled.
 */
using UnityEngine;

public class postprocessingscript : MonoBehaviour
{
    public Material M;

    public bool depthText;

    public Camera C;



    public void FStart()
    {
        if (!C && (bool)GetComponent<Camera>())
            C = GetComponent<Camera>();
        if (depthText && (bool)C && settingsscript.s.S.BHeatHaze)
            C.depthTextureMode = DepthTextureMode.Depth;
        else if ((bool)C)
            C.depthTextureMode = DepthTextureMode.None;
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, M);
    }
}
