/*
 * Builds a fresh list of the stimuli this object can currently see or hear, rebuilt on a timer by
 * a coroutine that Start launches. Start converts the inspector values once: it halves the view
 * angles, squares the distances and turns each ray's angles into a direction, so that Scan can
 * compare squared distances directly. Each Scan clears the list, collects nearby colliders on the
 * stimulus layers, and then runs the vision and hearing passes over that same collider set. The
 * vision rays also store their own sensed, value and dist results, which other code can read after
 * each scan.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class sensoryscript : MonoBehaviour
{

    /// <summary>
    /// Emptied at the start of every Scan, so it only ever holds the results of the latest scan.
    /// Each entry is a new stimul that uses the source collider's position together with the
    /// source's type and value.
    /// </summary>
    public List<stimul> stimuls = new List<stimul>();

    /// <summary>
    /// Time between scans in seconds.
    /// </summary>
    public float scanInterval;

    public bool alive;

    public bool hasEyes;
    public Transform eyes;
    public GameObject[] eyeObjects;
    /// <summary>
    /// Entered as a full angle but halved in Start. Scan compares it against the angle on one side
    /// of the eye's forward direction.
    /// </summary>
    public float fovX;
    public float fovY;
    public float fovZ;

    public bool hasEars;
    /// <summary>
    /// Compared against a source's raw value before any distance scaling is applied.
    /// </summary>
    public float minHearValue;
    public float hearDistance;
    public float hearModifier;
    public float minHearDistance;


    public LayerMask stimulMask;

    /// <summary>
    /// Each entry is tested on every scan while the object has eyes, and its results are written
    /// back into the entry.
    /// </summary>
    public visionRay[] visionRays;

    [System.Serializable]
    public class visionRay
    {
        public bool enabled;
        public bool sensed;
        public float value;
        public float dist;
        public bool inverted;
        public bool symmetry;
        public bool BOOL;

        public Vector3 rayDir;
        public float rayLength;
        public LayerMask rayMask;

        public float maxValue;
        public float spread;
    }
    public LayerMask visionMask;

    /// <summary>
    /// A scratch field that Scan reuses. It always holds a squared distance.
    /// </summary>
    public float dist;
    public float dist2;
    public float radius;

    private float debugDuration = 0.1f;

    public Collider[] colliders;

    private RaycastHit hit;

    public bool drawdebugray;
    void Start()
    {
        // For example, a fovX of 90 becomes 45, so a target 40 degrees off forward passes and one
        // 50 degrees off fails.
        fovX *= 0.5f;
        fovY *= 0.5f;
        // The radius is taken before the squaring below, so OverlapSphere gets a real distance.
        // For example, hearDistance 10 and fovZ 20 give radius 20, after which fovZ becomes 400
        // and hearDistance becomes 100.
        radius = Mathf.Max(hearDistance, fovZ);
        hearDistance *= hearDistance;
        minHearDistance *= minHearDistance;
        fovZ *= fovZ;

        foreach (visionRay ray in visionRays)
        {
            // rayDir holds Euler angles from the inspector. Rotating forward by them gives a
            // direction in the eye's local space, which TestRay later turns into world space with
            // TransformDirection.
            ray.rayDir = Quaternion.Euler(ray.rayDir.x, ray.rayDir.y, ray.rayDir.z) * Vector3.forward;
            // Each instance gets its own maxValue, shifted by a random amount of up to plus or
            // minus spread.
            ray.maxValue += Random.Range(-ray.spread, ray.spread);
        }

        StartCoroutine(DoScan());
    }
    IEnumerator DoScan()
    {
        // alive is only checked between scans. Once it is false the loop ends, and nothing here
        // starts it again.
        while (alive)
        {
            Scan();

            yield return new WaitForSeconds(scanInterval);

        }


    }

    public void Scan()
    {

        stimuls.Clear();
        // QueryTriggerInteraction.Collide makes trigger colliders count, so stimulus sources can
        // be triggers.
        colliders = Physics.OverlapSphere(transform.position, radius, (int)stimulMask, QueryTriggerInteraction.Collide);




        if (hasEyes && eyes != null)
        {
            foreach (var thisray in visionRays)
            {
                TestRay(thisray, eyes);
            }

            foreach (Collider collider in colliders)
            {
                dist = (eyes.position - collider.transform.position).sqrMagnitude;

                // Both distances here are squared. A source must be within range, flagged visible
                // and inside both angle limits. The raycast must also hit that same collider
                // first, so anything on visionMask in between blocks it. GetComponent assumes
                // every collider on stimulMask carries a stimulscript.
                if (dist < fovZ
                    && collider.GetComponent<stimulscript>().visible
                    && Vector3.Angle(eyes.forward, Vector3.ProjectOnPlane(collider.transform.position - eyes.position, eyes.up)) < fovY
                    && Vector3.Angle(eyes.forward, Vector3.ProjectOnPlane(collider.transform.position - eyes.position, eyes.right)) < fovX
                    && Physics.Raycast(eyes.position, collider.transform.position - eyes.position, out hit, fovZ, (int)visionMask, QueryTriggerInteraction.Ignore)
                    &&  hit.collider == collider)
                    {
                    foreach(stimul _s in collider.GetComponent<stimulscript>().stimuls)
                    {
                        stimuls.Add(new stimul(collider.transform.position, _s.tipus, _s.value));

                    }
                }

            }


        }

        if (hasEars)
        {
            foreach (Collider collider in colliders)
            {
                dist = (transform.position - collider.transform.position).sqrMagnitude;


                // This is a ring test on squared distances: a source must be closer than
                // hearDistance but farther than minHearDistance.
                if (dist < hearDistance
                    && dist > minHearDistance
                    && collider.GetComponent<stimulscript>().sound)
                {
                    
                    foreach (stimul _s in collider.GetComponent<stimulscript>().stimuls)
                    {
                        if (_s.value > minHearValue)
                        {
                            // The falloff is linear in squared distance. With hearDistance 10
                            // (stored as 100) and a source 5 units away (dist 25), the factor is
                            // (100-25)/100 = 0.75. A value of 2 with a hearModifier of 1 is then
                            // added as 1.5.
                            stimuls.Add(new stimul(collider.transform.position, _s.tipus, _s.value * hearModifier * Mathf.InverseLerp(hearDistance, 0, dist)));

                        }

                    }
                }

            }


        }
    }


    /// <summary>
    /// Casts the ray from the eye and turns the hit distance into a value. BOOL mode gives 0 or
    /// maxValue. Otherwise the value is linear in distance: with rayLength 10, a hit at 2.5 and
    /// maxValue 4, it is 3, or 1 when inverted. If symmetry is set, the mirrored ray's contribution
    /// is subtracted, so the value becomes a left minus right difference.
    /// </summary>
    public void TestRay(visionRay ray, Transform eye)
    {
        // A disabled ray is zeroed so readers never see a stale result. Its dist keeps its last
        // value.
        if (!ray.enabled)
        {
            ray.sensed = false;
            ray.value = 0;
            return;
        }

        // one
        if (Physics.Raycast(eye.position, eye.TransformDirection(ray.rayDir), out hit, ray.rayLength, (int)ray.rayMask))
        {
            ray.sensed = true;
            ray.dist = hit.distance;

            if (ray.BOOL)
            {
                ray.value = ray.inverted ? 0 : ray.maxValue;

            }
            else
            {
                if (ray.inverted)
                {
                    ray.value = ray.maxValue * Mathf.InverseLerp(0, ray.rayLength, hit.distance);

                }
                else
                {
                    ray.value = ray.maxValue * Mathf.InverseLerp(ray.rayLength, 0, hit.distance);

                }
            }

            if (drawdebugray)
            {
                Debug.DrawRay(eye.position, eye.TransformDirection(ray.rayDir) * ray.rayLength, Color.red, debugDuration);

            }

        }
        else
        {
            // On a miss, the distance counts as the full length. An inverted ray reports its full
            // maxValue, because an inverted ray rises with free distance.
            ray.dist = ray.rayLength;
            ray.sensed = false;
            ray.value = ray.inverted ? ray.maxValue : 0;
            if (drawdebugray)
            {
                Debug.DrawRay(eye.position, eye.TransformDirection(ray.rayDir) * ray.rayLength, Color.blue, debugDuration);

            }

        }


        

        // masodik

        if (!(ray.symmetry))
        {
            return;
        }

        // Reflecting across the plane whose normal is eye.right flips the sideways part of the
        // direction, which casts the mirror image of the first ray.
        if (Physics.Raycast(eye.position, Vector3.Reflect(eye.TransformDirection(ray.rayDir), eye.right), out hit, ray.rayLength, (int)ray.rayMask))
        {
            // dist becomes the average of the two rays. sensed is true if either ray hit.
            ray.dist = (ray.dist + hit.distance) / 2;
            ray.sensed = true;

            if (ray.BOOL)
            {
                if (!ray.inverted)
                {
                    // In BOOL mode only the non-inverted case subtracts, because an inverted BOOL
                    // hit contributes 0.
                    ray.value -= ray.maxValue;

                }


            }
            else
            {
                if (ray.inverted)
                {
                    ray.value += -ray.maxValue * Mathf.InverseLerp(0, ray.rayLength, hit.distance);

                }
                else
                {
                    ray.value += -ray.maxValue * Mathf.InverseLerp(ray.rayLength, 0, hit.distance);

                }
            }



            if (drawdebugray)
            {
                Debug.DrawRay(eye.position, Vector3.Reflect(eye.TransformDirection(ray.rayDir), eye.right) * ray.rayLength, Color.red, debugDuration);

            }

            return;
        }

        // The mirror ray missed, so it counts as the full length in the average. An inverted ray
        // subtracts its full maxValue, which matches what the first ray adds on a miss. A
        // non-inverted ray leaves the value unchanged.
        ray.dist = (ray.dist + ray.rayLength) / 2;
        if (ray.inverted)
        {
            ray.value -= ray.maxValue;

        }
        if (drawdebugray)
        {
            Debug.DrawRay(eye.position, Vector3.Reflect(eye.TransformDirection(ray.rayDir), eye.right) * ray.rayLength, Color.blue, debugDuration);

        }

    }


    /// <summary>
    /// Stops the vision pass from the next scan on and hides the eye objects. Stimuli already in
    /// the list stay there until the next Clear.
    /// </summary>
    public void LooseEyes()
    {
        hasEyes = false;
        if (eyeObjects.Length > 0)
        {
            foreach (GameObject _eye in eyeObjects)
            {

                _eye.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Stops the hearing pass from the next scan on.
    /// </summary>
    public void LooseEars()
    {
        hasEars = false;
    }

}
