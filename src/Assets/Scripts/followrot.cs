using UnityEngine;

public class followrot : MonoBehaviour
{

    public Transform TR1;
    public Transform TR2;
    public Transform TT1;
    public Transform TT2;
    // Update is called once per frame
    void Update()
    {
        // Rotations are copied in world space every frame, so TR1 and TR2 never keep their own
        // rotation.
        TR1.rotation = TT1.rotation;
        TR2.rotation = TT2.rotation;
    }
}
