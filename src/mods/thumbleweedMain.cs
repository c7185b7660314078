/*
 * Central tumbleweed controller, reached through the static s that Awake assigns. When Upd runs
 * after its timer expires, it prunes destroyed entries and, on the host or in single play, calls
 * Spawn, then schedules the next attempt with a 30% chance of a long delay. Spawn anchors on a
 * random genArounds transform of the current map, offsets a point around it, drops the point onto
 * ground by raycast and instantiates the prefab only where CheckWalls reports too few blocking
 * rays. Each thumbleweedScript also calls NewWind and CheckWalls here and reads its wind timing
 * settings from this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class thumbleweedMain : MonoBehaviour
{
    public static thumbleweedMain s;

    public List<thumbleweedScript> thumbleweeds = new List<thumbleweedScript>();

    [Header("spawn")]
    public int index;
    public GameObject prefab;
    public int rayCount;
    public float rayLength;
    public LayerMask spawnRayLm;
    public LayerMask rayLm;
    public int rayCountToStay;

    [Header("movement")]
    public float minWindForce;
    public float maxWindForce;
    public float minWindTime;
    public float maxWindTime;
    public float minWindLiveTime;
    public float maxWindLiveTime;

    [Header("time")]
    public float minShortSpawnTime;
    public float maxShortSpawnTime;
    public float minLongSpawnTime;
    public float maxLongSpawnTime;
    public int thumbleweedLimit;

    [Header("pos")]
    public float spawnMinDist;
    public float spawnMaxDist;
    public float fov;
    public float spawnMinDistinFov;
    public float spawnMaxDistinFov;





    public Vector3 wind;
    public bool walls;
    public int wallCount;
    public Vector3 objPos;
    public Vector3 spawnPos;
    public Vector3 spawnOffset;
    public Transform importatnt;
    public float spawnTime;
    RaycastHit hit;

    void Awake()
    {
        s = this;
    }
    
    /// <summary>
    /// Random horizontal direction: y is zeroed, then the vector is renormalized and scaled into
    /// minWindForce..maxWindForce; the result is also kept in the wind field.
    /// </summary>
    public Vector3 NewWind()
    {
        wind = Random.onUnitSphere;
        wind.y = 0;

        wind = wind.normalized * Random.Range(minWindForce, maxWindForce);

        return wind;
    }

    /// <summary>
    /// Casts rayCount horizontal rays evenly around _pos, so 8 rays point at 0, 45, ... 315 degrees
    /// because i/rayCount never reaches 1, and returns true when at least rayCountToStay of them
    /// hit rayLm.
    /// </summary>
    public bool CheckWalls(Vector3 _pos)
    {
        wallCount = 0;

        for (int i = 0; i < rayCount; i++)
        {
            if (Physics.Raycast(_pos, Quaternion.Euler(0, Mathf.InverseLerp(0, rayCount, i) * 360, 0) * Vector3.forward, rayLength, rayLm))
            {
                wallCount++;
            }
        }

        walls = wallCount >= rayCountToStay;

        return walls;
    }

    public void Spawn(bool ignoreLimit)
    {
        // Drops destroyed entries; i-- re-checks the same index after RemoveAt shifts the list.
        for (int i = 0; i < thumbleweeds.Count; i++)
        {
            if (thumbleweeds[i] == null)
            {
                thumbleweeds.RemoveAt(i);
                i--;
            }
        }

        // The limit counts only live entries, so the pruning above has to run first.
        if (!ignoreLimit)
        {
            if (thumbleweeds.Count >= thumbleweedLimit)
            {
                return;
            }
        }

        if (menuhandler.s.currentMainMap == null)
        {
            return;
        }

        importatnt = null;

        // Without a current map or any genArounds entry there is no anchor, so nothing spawns.
        if (menuhandler.s.currentMainMap.genArounds != null && menuhandler.s.currentMainMap.genArounds.Count > 0)
        {
            importatnt = menuhandler.s.currentMainMap.genArounds[Random.Range(0, menuhandler.s.currentMainMap.genArounds.Count)].t;
        }
        else
        {
            return;
        }

        objPos = importatnt.position;

        spawnOffset = Random.onUnitSphere;
        spawnOffset.y = 0;

        spawnOffset = spawnOffset.normalized * Random.Range(spawnMinDist, spawnMaxDist);

        spawnPos = objPos + spawnOffset;

        // A point within fov degrees of the anchor's facing is moved along the same direction to a
        // distance in spawnMinDistinFov..spawnMaxDistinFov.
        if (Vector3.Angle(importatnt.forward, spawnPos - importatnt.position) < fov)
        {
            spawnPos = importatnt.position + (spawnPos - importatnt.position).normalized * Random.Range(spawnMinDistinFov, spawnMaxDistinFov);
        }

        // Casts down from far above to find the surface on spawnRayLm; with no hit nothing spawns,
        // otherwise the point sits 2 units above the hit.
        if (Physics.Raycast(spawnPos + Vector3.up * 100000, Vector3.down, out hit, float.PositiveInfinity, spawnRayLm))
        {
            spawnPos.y = hit.point.y + 2;

            if (!CheckWalls(spawnPos))
            {
                nowSpawned = Instantiate(prefab, spawnPos, Quaternion.identity).GetComponent<tosaveitemscript>();

                nowSpawned.thumbleweed.tumbleweedindex = index;

                nowSpawned.FStart();

                // Only the host or a single-player game applies wind force to the new tumbleweed.
                nowSpawned.thumbleweed.bwind = syncScript.IsHostOrSingle();
            }
        }
    }

    public tosaveitemscript nowSpawned;

    public void Upd()
    {
        if (Time.time > spawnTime)
        {
            for (int i = 0; i < thumbleweeds.Count; i++)
            {
                if (thumbleweeds[i] == null)
                {
                    thumbleweeds.RemoveAt(i);
                    i--;
                }
            }

            if (syncScript.IsHostOrSingle())
            {
                Spawn(false);
            }

            // About 30% of attempts are followed by a long wait, the rest by a short one.
            if (Random.Range(0, 1f) < 0.3f)
            {
                spawnTime = Time.time + Random.Range(minLongSpawnTime, maxLongSpawnTime);
            }
            else
            {
                spawnTime = Time.time + Random.Range(minShortSpawnTime, maxShortSpawnTime);
            }
        }
    }
}
