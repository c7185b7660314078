/*
 * Passes FStart's init value on to the attached randomRock, if one is set.
 */
using UnityEngine;

public class RandomSpawnedObjScript : MonoBehaviour
{
    public Vector2 pos;

    public randomRock mountain;

    public void FStart(int init)
    {
        if(mountain != null)
        {
            mountain.FStart(init);
        }
    }
}
