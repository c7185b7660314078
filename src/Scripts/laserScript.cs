/*
 * Stretches a beam object between laserStart and a target point. The target is projected onto
 * laserStart's forward line. The beam is then centred between the two points, aimed along them and
 * scaled on z to their distance.
 */
using UnityEngine;

public class laserScript : MonoBehaviour
{
    public Transform laserStart;
    public Transform laserTransform;
    public Vector3 laserEnd;

    // Start is called before the first frame update
    void Start()
    {
        if (laserTransform == null) {
            laserTransform = transform;
        }
    }

    public void SetLaserEnd(Vector3 _laserEnd)
    {
        laserEnd = laserStart.position + Vector3.Project(_laserEnd - laserStart.position, laserStart.forward);
        laserTransform.position = (laserStart.position + laserEnd) * 0.5f;
        laserTransform.rotation = Quaternion.LookRotation(laserEnd - laserStart.position);
        laserTransform.localScale = new Vector3(
            laserTransform.localScale.x, 
            laserTransform.localScale.y, 
            (laserEnd - laserStart.position).magnitude);
    }

    public void ResetLaserEnd()
    {
        // The default end is a point 100 units straight ahead of laserStart.
        SetLaserEnd(laserStart.position + laserStart.forward * 100f);
    }
}
