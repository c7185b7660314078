/*
 * Places T along the line from T1 to T2 in proportion to TT's distance from TT1, relative to the
 * TT1–TT2 distance measured at Start.
 */
using UnityEngine;

public class followspringscript : MonoBehaviour
{
    public Transform T;

    public Transform TT;
    public Transform T1;
    public Transform T2;

    public Transform TT1;
    public Transform TT2;

    private float maxDist;

    private void Start()
    {
        // Measured once, so later moves of TT1 or TT2 do not change the reference length.
        maxDist = Vector3.Distance(TT1.position, TT2.position);
    }

    private void Update()
    {
        // Unclamped, so a distance of 1.5 × maxDist puts T half a segment past T2; distances are
        // never negative, so T never goes behind T1.
        T.position = Vector3.LerpUnclamped(T1.position, T2.position,
            Vector3.Distance(TT1.position, TT.position)/maxDist);
    }
}
