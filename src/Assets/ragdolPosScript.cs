/*
 * Copies the world position and rotation of each ragdoll bone from another instance, matching
 * bones by array index.
 */
using UnityEngine;

public class ragdolPosScript : MonoBehaviour
{
    public Transform head;

    public Transform[] ragdolT;

    public void Upd(ragdolPosScript _other)
    {
        for (int i = 0; i < ragdolT.Length; i++)
        {
            ragdolT[i].position = _other.ragdolT[i].position;
            ragdolT[i].rotation = _other.ragdolT[i].rotation;
        }
    }
}
