// Stand-in for I360Render (the "360 Screenshot Capture" asset): a renderer, so Capture draws nothing; it returns a
// blank equirectangular image of the asked size (width x width/2), as JPG or PNG, so the screenshot file is still written.
using UnityEngine;

public static class I360Render
{
    /// <summary>
    /// renderCam and faceCameraDirection are ignored here, unlike the asset, which renders through
    /// that camera.
    /// </summary>
    public static byte[] Capture(int width = 1024, bool encodeAsJPEG = true, Camera renderCam = null, bool faceCameraDirection = true)
    {
        width = Mathf.Max(2, width);
        var tex = new Texture2D(width, width / 2, encodeAsJPEG ? TextureFormat.RGB24 : TextureFormat.RGBA32, false);
        return encodeAsJPEG ? tex.EncodeToJPG() : tex.EncodeToPNG();
    }
}
