/*
 * Each spawner adds itself to mainscript's airPlaneSpawns from LateUpdate. From then on, Upd calls
 * Spawn whenever a random interval between minTime and maxTime has run out since lastTime, and
 * moves every plane along its direction at speed. planes and dirs are parallel lists, so they must
 * always be added to and removed from together.
 */
using System.Collections.Generic;
using UnityEngine;

// Now and then an airplane high over the player, crossing the sky in a straight line (its trail's colour is set by
// napszakvaltakozas). mainscript calls Upd every frame for the spawners in its airPlaneSpawns.
public class AirPlaneSpawnScript : MonoBehaviour
{
    public GameObject planePrefab;
    public float minTime = 120f;
    public float maxTime = 600f;
    public float nextTime;
    public float lastTime;
    public float height = 1500f;
    public float radius = 5000f;
    public float speed = 200f;
    public List<Transform> planes = new List<Transform>();
    public List<Vector3> dirs = new List<Vector3>();

    void Start()
    {
        lastTime = Time.time;
        nextTime = Random.Range(minTime, maxTime);
    }

    void LateUpdate()
    {
        // This is retried every frame until mainscript's list exists, and Contains keeps the
        // spawner from being added twice.
        if (mainscript.s != null && mainscript.s.airPlaneSpawns != null && !mainscript.s.airPlaneSpawns.Contains(this))
        {
            mainscript.s.airPlaneSpawns.Add(this);
        }
    }

    public void Upd()
    {
        if (mainscript.s == null || mainscript.s.player == null) return;
        Vector3 center = mainscript.s.player.transform.position;
        if (Time.time >= lastTime + nextTime)
        {
            lastTime = Time.time;
            nextTime = Random.Range(minTime, maxTime);
            Spawn(center);
        }
        for (int i = 0; i < planes.Count; i++)
        {
            // A plane destroyed elsewhere leaves a null entry. Removing it from both lists and
            // stepping i back keeps the pairs aligned.
            if (planes[i] == null)
            {
                planes.RemoveAt(i);
                dirs.RemoveAt(i);
                i--;
                continue;
            }
            planes[i].position += dirs[i] * speed * Time.deltaTime;
            // A plane spawns at exactly radius with d opposed to dir, so it is kept. With radius
            // 5000, it is removed only beyond 5250 m while heading away.
            Vector3 d = planes[i].position - center;
            d.y = 0f;
            // Gone past the far side.
            if (d.magnitude > radius * 1.05f && Vector3.Dot(d, dirs[i]) > 0f)
            {
                Destroy(planes[i].gameObject);
                planes.RemoveAt(i);
                dirs.RemoveAt(i);
                i--;
            }
        }
    }

    public void Spawn(Vector3 _center)
    {
        if (planePrefab == null) return;
        float a = Random.Range(0f, Mathf.PI * 2f);
        // b is roughly opposite a, within ±0.6 rad, so the path passes up to about 0.3·radius
        // (≈1480 m) beside the player.
        float b = a + Mathf.PI + Random.Range(-0.6f, 0.6f);
        Vector3 from = _center + new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a)) * radius;
        Vector3 to = _center + new Vector3(Mathf.Cos(b), 0f, Mathf.Sin(b)) * radius;
        from.y = to.y = _center.y + height;
        Vector3 dir = (to - from).normalized;
        GameObject g = Instantiate(planePrefab, from, Quaternion.LookRotation(dir));
        if (g.GetComponent<visszarako>() == null)
        {
            g.AddComponent<visszarako>().dontlookUnderMap = true;
        }
        planes.Add(g.transform);
        dirs.Add(dir);
    }
}
