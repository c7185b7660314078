/*
 * Makes the attached Camera render a depth texture, starting from Start.
 */
using UnityEngine;

public class enableDepthOnCamear : MonoBehaviour
{
    void Start()
    {
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
