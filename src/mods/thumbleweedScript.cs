/*
 * Moves one tumbleweed: while bwind is set, FixedUpdate draws a new gust whenever nextWindTime
 * passes and pushes the Rigidbody with it each physics step until windLiveTime runs out.
 */
using UnityEngine;

public class thumbleweedScript : MonoBehaviour
{
    public float nextWindTime;
    public float windLiveTime;

    public Vector3 wind;

    public Rigidbody rb;

    public bool bwind;

    public int tumbleweedindex;

    void FixedUpdate()
    {
        if (bwind)
        {
            if (Time.time > nextWindTime)
            {
                NewWind();
            }

            if (windLiveTime > 0)
            {
                if (rb != null)
                {
                    rb.AddForce(wind);
                }

                windLiveTime -= Time.fixedDeltaTime;
            }
        }
    }

    public void NewWind()
    {
        // The next gust time is set before the wall check, so a blocked tumbleweed retries after
        // that interval instead of every step, and its wind and windLiveTime stay unchanged.
        nextWindTime = Time.time + Random.Range(thumbleweedMain.s.minWindTime, thumbleweedMain.s.maxWindTime);
        
        if (CheckWalls())
        {
            return;
        }

        windLiveTime = Random.Range(thumbleweedMain.s.minWindLiveTime, thumbleweedMain.s.maxWindLiveTime);

        wind = thumbleweedMain.s.NewWind();

        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
    }

    public bool CheckWalls()
    {
        return thumbleweedMain.s.CheckWalls(transform.position);
    }
}
