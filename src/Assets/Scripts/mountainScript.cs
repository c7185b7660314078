/*
 * Stores a 2D position, pos, for the object it is attached to.
 */
using UnityEngine;

public class mountainScript : MonoBehaviour
{
    public Vector2 pos;


}
