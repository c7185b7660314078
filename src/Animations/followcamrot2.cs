/*
 * In VR, before culling, it copies Target's rotation to T and renders T's camera by hand.
 */
using UnityEngine;

public class followcamrot2 : MonoBehaviour
{
    public Transform Target;
    public Transform T;

    private void OnPreCull()
    {
        if (mainscript.IsVR())
        {
            T.rotation = Target.rotation;
            T.GetComponent<Camera>().Render();
        }
    }
}
