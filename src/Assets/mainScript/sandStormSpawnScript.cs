/*
 * Spawns a storm prefab on a repeating random timer. Update waits until the randomly chosen
 * interval since lastTime has passed, restarts the timer, and then places the prefab on a circle
 * of the given radius around the player with a random yaw.
 */
using UnityEngine;

public class sandStormSpawnScript : MonoBehaviour
{
    public float minTime;
    public float maxTime;
    public float nextTime;
    public float lastTime;

    public float radius;
    public int prefabid;

    float r;
    Vector3 pos;

    void Start()
    {
        // A nonzero lastTime set before Start keeps its timer running; only zero starts a new
        // interval here.
        if (lastTime == 0)
        {
            UpdTime();
        }
    }

    void UpdTime()
    {
        lastTime = Time.time;
        nextTime = Random.Range(minTime, maxTime);
    }

    void Update()
    {
        if (Time.time >= lastTime + nextTime)
        {
            UpdTime();
            Spawn();
        }
    }

    public void Spawn()
    {
        r = Random.Range(0, Mathf.PI*2);
        // For example, r = π/2 gives cos 0 and sin 1, so the storm lands radius units along +Z
        // from the player.
        pos = mainscript.s.player.transform.position + Vector3.right * Mathf.Cos(r) * radius + Vector3.forward * Mathf.Sin(r) * radius;
        SpawnAt(pos);
    }

    public void SpawnAtPlayer()
    {
        SpawnAt(mainscript.s.player.transform.position);
    }

    public void SpawnAt(Vector3 _pos)
    {
        GameObject g = Instantiate(itemdatabase.s.storms[prefabid], _pos, Quaternion.Euler(0, Random.Range(0f, 360f), 0));
    }
}
