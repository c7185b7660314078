/*
 * Before this camera culls, outside VR, it copies T's rotation.
 */
using UnityEngine;

public class followcamrot : MonoBehaviour
{
    public Transform T;

    private void OnPreCull()
    {
        if (!mainscript.IsVR())
        {
            transform.rotation = T.rotation;
        }
    }
}
