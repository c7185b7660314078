/*
 * Each frame moves and turns T by flag priority: pos copies TargetPos; otherwise lerp places T
 * between Target1 and Target2, optionally kept within fclamp of C1, or clamp alone sets T toward
 * C2 at most fclamp from C1. For rotation, rot copies TargetRot, otherwise look faces TargetLook
 * with an Euler offset.
 */
using UnityEngine;

public class followposrotscript : MonoBehaviour
{
    public Transform T;

    public bool pos;
    public Transform TargetPos;
    public bool rot;
    public Transform TargetRot;
    public bool look;
    public Transform TargetLook;
    public Vector3 lookAngles;
    public bool lerp;
    public float flerp;
    public Transform Target1;
    public Transform Target2;
    public bool clamp;
    public float fclamp;
    public Transform C1;
    public Transform C2;

    // Update is called once per frame
    private void Update()
    {
        //lerp pose or set pos
        if (pos)
        {
            T.position = TargetPos.position;
        }
        else
        {
            if (lerp)
            {
                T.position = Vector3.Lerp(Target1.position, Target2.position, flerp);

                if (clamp)
                {
                    // With fclamp 2, a lerped point 5 units from C1 is pulled back to 2 units
                    // along the same direction.
                    T.position = C1.position + Vector3.ClampMagnitude(T.position - C1.position, fclamp);
                }
            }
            else
            {
                if (clamp)
                {
                    // If C2 is within fclamp of C1, T sits exactly on C2.
                    T.position = C1.position + Vector3.ClampMagnitude(C2.position - C1.position, fclamp);
                }
            }
        }

        //set rot
        if (rot)
        {
            T.rotation = TargetRot.rotation;
        }
        else
        {
            //Look
            if (look)
            {
                // lookAngles is applied in local space after facing TargetLook.
                T.rotation = Quaternion.LookRotation(TargetLook.position - T.position) * Quaternion.Euler(lookAngles);
            }
        }
    }
}
