// Stand-in for CameraFollow (the grass shader asset's helper that keeps its camera on the player): plain; it moves
// its transform to follow's position after everything else has moved.
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform follow;

    void LateUpdate()
    {
        if (follow != null)
        {
            transform.position = follow.position;
        }
    }
}
