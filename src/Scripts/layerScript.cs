/*
 * Records the object's collider, that collider's physic material and the starting layer once,
 * either on Start or on an earlier FStart call; started guards against repeats.
 */
using UnityEngine;

public class layerScript : MonoBehaviour
{
    public int defLayer;
    public bool started;
    public pickupable p;
    public PhysicMaterial dpm;
    public Collider col;

    // Start is called before the first frame update
    void Start()
    {
        FStart();
    }

    public void FStart()
    {
        if (started) {
            return;
        }
        col = GetComponent<Collider>();
        dpm = col.material;
        defLayer = gameObject.layer;
        started = true;
    }
}
