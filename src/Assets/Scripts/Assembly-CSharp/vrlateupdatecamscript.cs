/*
 * Just before rendering, snaps each listed transform back to its parent's origin with no local
 * rotation.
 */
using UnityEngine;

public class vrlateupdatecamscript : MonoBehaviour
{
    public Transform[] cams;
    
    private void OnPreRender()
    {
        foreach(Transform t in cams)
        {
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }
}
