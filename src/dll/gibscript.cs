/*
 * Manages debris lifetime. A gibMain object scatters its children with random rotations, offsets
 * and velocity kicks, then detaches them and destroys itself. Other instances are destroyed either
 * once they are at least life units from the player or after life seconds, with their colliders
 * turned off at 95% of that time.
 */
using UnityEngine;

public class gibscript : MonoBehaviour
{
    public bool gibMain;
    public Transform[] childs;
    public bool gibMainDontRot;
    public bool gibMainAddSmallPos;
    public bool distance;
    public float life;
    public float life2;
    public float startTime;
    public bool colsOff;
    private mainscript m;
    private Vector3 childCenter;

    void Start()
    {
        m = mainscript.s;
        startTime = Time.time;
        // With life 10, colliders go off at 9.5 seconds and the object is destroyed at 10.
        life2 = life * 0.95f;
        if (gibMain)
        {
            if (!gibMainDontRot)
            {
                for (int i = 0; i < childs.Length; i++)
                {
                    // Each action rolls its own 50% chance, and there are two rotation rolls, so a
                    // child may rotate zero, one or two times.
                    if (Random.Range(0f, 1f)<0.5f)
                    {
                        childs[i].Rotate(Random.Range(-mainscript.s.gibMainChildsRandomRot, mainscript.s.gibMainChildsRandomRot), Random.Range(-mainscript.s.gibMainChildsRandomRot, mainscript.s.gibMainChildsRandomRot), Random.Range(-mainscript.s.gibMainChildsRandomRot, mainscript.s.gibMainChildsRandomRot));
                    }
                    if (Random.Range(0f, 1f)<0.5f)
                    {
                        childs[i].Rotate(Random.Range(-mainscript.s.gibMainChildsRandomRot, mainscript.s.gibMainChildsRandomRot), Random.Range(-mainscript.s.gibMainChildsRandomRot, mainscript.s.gibMainChildsRandomRot), Random.Range(-mainscript.s.gibMainChildsRandomRot, mainscript.s.gibMainChildsRandomRot));
                    }
                    if (Random.Range(0f, 1f)<0.5f)
                    {
                        // Each child that wins this roll must carry a Rigidbody.
                        childs[i].GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * Random.Range(0f, mainscript.s.gibMainChildsAddForce), ForceMode.VelocityChange);
                    }
                }
            }
            if (gibMainAddSmallPos)
            {
                // A running pairwise average, where each new child counts half. Children at x = 0,
                // 2 and 4 give ((0+2)/2+4)/2 = 2.5.
                childCenter = childs[0].position;
                for (int j = 1; j < childs.Length; j++)
                {
                    childCenter = (childCenter + childs[j].position) * .5f;
                }
                for (int j = 0; j < childs.Length; j++)
                {
                    if (Random.Range(0f, 1f)<0.5f)
                    {
                        // Pushes the child away from the center; a child lying exactly on the
                        // center gets a zero direction and does not move.
                        childs[j].position += ((childs[j].position - childCenter).normalized) * Random.Range(0f, mainscript.s.gibMainChildsRandomPos);
                    }
                    if (Random.Range(0f, 1f)<0.5f)
                    {
                        childs[j].position += Random.onUnitSphere * Random.Range(0f, mainscript.s.gibMainChildsRandomPos);
                    }
                    if (Random.Range(0f, 1f)<0.5f)
                    {
                        childs[j].GetComponent<Rigidbody>().AddForce(Random.onUnitSphere * Random.Range(0f, mainscript.s.gibMainChildsAddForce), ForceMode.VelocityChange);
                    }
                }
            }
            // Children are detached before destruction so they remain as separate objects.
            transform.DetachChildren();
            Destroy(gameObject);
        }
    }
    void Update()
    {
        if (distance)
        {
            // In distance mode life is measured in world units, not seconds.
            if (Vector3.Distance(m.player.transform.position, transform.position) >= life)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // Once colsOff is set, whether by the branch below or in the inspector, the object is
            // destroyed when life seconds have passed.
            if (colsOff)
            {
                if (Time.time-startTime>=life)
                {
                    Destroy(gameObject);
                }
            }
            else
            {
                if (Time.time-startTime>=life2)
                {
                    // Every collider in the object and its children is disabled, and colsOff
                    // switches the next frames to the destroy timer.
                    Collider[] cols = GetComponentsInChildren<Collider>();
                    for (int i = 0; i < cols.Length; i++)
                    {
                        cols[i].enabled = false;
                    }
                    colsOff = true;
                }
            }
        }
    }
}
