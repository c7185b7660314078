/*
 * Holds one prefab reference, assigned in the inspector; no behaviour.
 */
using UnityEngine;

public class cigiscript : MonoBehaviour {
    public GameObject prefab;
}
