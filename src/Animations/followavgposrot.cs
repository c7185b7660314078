/*
 * Each frame optionally puts T at the midpoint of TT1 and TT2 plus an offset in T's local space,
 * and optionally turns T toward TR with an extra rotation from Axis.
 */
using UnityEngine;

public class followavgposrot : MonoBehaviour
{
    public Transform T;

    public bool position;
    public Vector3 Offset;
    public Transform TT1;
    public Transform TT2;
    
    public bool rotation;
    public Vector3 Axis;
    public Transform TR;

    private Vector3 avgpos;

    // Update is called once per frame
    private void Update()
    {
        if(position)
        {
            avgpos = (TT1.position + TT2.position) * 0.5f;

            // TransformVector uses T's rotation and scale as they stand before this frame's
            // rotation update.
            T.position = avgpos + T.TransformVector(Offset);
        }
        else    avgpos = T.position;

        if(rotation)
        {
            T.rotation = Quaternion.LookRotation(TR.position - avgpos) * 
                Quaternion.FromToRotation(Vector3.forward,Axis);
        }
    }
}
