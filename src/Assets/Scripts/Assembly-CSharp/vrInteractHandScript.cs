/*
 * Lets one VR hand grab a usable object. While grip is held, it scans a sphere for colliders,
 * picks one whose parent has a slideable or rotatable usablescript, starts the interaction at the
 * interactOffset point and then feeds that point to it each frame. Releasing grip drops the
 * object. LUpd copies poses from the target transforms onto ts.
 */
using UnityEngine;

public class vrInteractHandScript : MonoBehaviour
{
    public Transform interactOffset;
    public handControllerInputScript input;
    public usablescript use;
    public bool handEmpty
    {
        get
        {
            return use == null;
        }
    }
    public SphereCollider col;
    public Collider[] cols;
    public Transform[] ts;
    public Transform[] target;
    public void Scan()
    {
        cols = Physics.OverlapSphere(col.transform.position, col.radius);
    }
    private void Update()
    {
        // The scan also runs on a trigger press, so cols is refreshed even without a grab.
        if (input.gripButtonHold || input.triggerButtonDown) Scan();
        if (input.gripButtonHold)
        {
            if (handEmpty)
            {
                // use is overwritten for each collider checked. If the loop ends without a break,
                // use keeps whatever the last collider returned, and the block below runs for it.
                for (int i = 0; i < cols.Length; i++)
                {
                    use = cols[i].GetComponentInParent<usablescript>();
                    if (use != null)
                    {
                        if (use.slideAble)
                        {
                            use.SlideVRStart(interactOffset.position);
                            break;
                        }
                        else if (use.rotateAble)
                        {
                            use.RotVRStart(interactOffset.position);
                            break;
                        }
                    }
                }
            }
            if (use != null)
            {
                // Both calls run when a usable is both slideable and rotatable.
                if (use.slideAble) use.SlideVR(interactOffset.position);
                if (use.rotateAble) use.RotVR(interactOffset.position);
            }
        }
        else
        {
            use = null;
        }
    }
    public void LUpd()
    {
        if (ts != null && target != null)
        {
            // Only indices present in both arrays are copied, and null entries are skipped.
            for (int i = 0; i < ts.Length && i < target.Length; i++)
            {
                if (ts[i] != null && target[i] != null) 
                {
                    ts[i].SetPositionAndRotation(target[i].position, target[i].rotation);
                }
            }
        }
    }
}
