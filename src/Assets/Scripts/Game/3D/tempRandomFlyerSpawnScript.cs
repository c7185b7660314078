/*
 * After a 0.1 second wait, spawns one randomFlyerPrefab at a random point around this object,
 * unless it is limited to Halloween, it is not Halloween and the spawn is not forced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class tempRandomFlyerSpawnScript : MonoBehaviour
{
    public float offsetty;
    public float rangeVertical;
    public float rangeHorizontalMin;
    public float rangeHorizontalMax;
    public bool randomFlyerOnHalloween;
    public bool forceRandomFlyer;
    void Start()
    {
        StartCoroutine(Spawn());
    }

    public IEnumerator Spawn()
    {
        yield return new WaitForSeconds(0.1f);
        if (randomFlyerOnHalloween && !forceRandomFlyer && !mainscript.CheckHoliday(mainscript.holiday.halloween)) yield break;
        Random r = new Random();
        // A random yaw times a distance between rangeHorizontalMin and rangeHorizontalMax puts the
        // point on a horizontal ring around the object.
        Vector3 d = Quaternion.Euler(0f, (float)r.NextDouble() * 360f, 0f) * Vector3.forward * Mathf.Lerp(rangeHorizontalMin, rangeHorizontalMax, (float)r.NextDouble());
        // The height above the object is offsetty plus a random share of rangeVertical.
        Instantiate(mainscript.s.randomFlyerPrefab, transform.position + d + Vector3.up * (offsetty + (float)r.NextDouble() * rangeVertical), Quaternion.identity);
    }
}
