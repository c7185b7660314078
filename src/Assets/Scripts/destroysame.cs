/*
 * Destroys the referenced object whenever this component is destroyed, tying the two lifetimes
 * together.
 */
using UnityEngine;

public class destroysame : MonoBehaviour
{
    public GameObject same;

    private void OnDestroy() {
        Destroy(same);
    }
}
