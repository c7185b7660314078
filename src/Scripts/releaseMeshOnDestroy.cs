/*
 * On destroy, immediately destroys the MeshFilter's shared mesh, even when it is an asset.
 */
using UnityEngine;

public class releaseMeshOnDestroy : MonoBehaviour
{
    void OnDestroy()
    {
        DestroyImmediate(GetComponent<MeshFilter>().sharedMesh,true);
    }
}
