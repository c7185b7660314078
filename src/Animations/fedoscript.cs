using UnityEngine;

// What fedospawnscript brings on some nights, behind the one who carries the spawner. Spawned turns it
// toward the spawner and starts its save item, as every spawned item is started.
public class fedoscript : MonoBehaviour
{
    public Transform spawner;
    public tosaveitemscript tosave;

    public void Spawned(Transform _spawner)
    {
        spawner = _spawner;
        if (spawner != null)
        {
            Vector3 to = spawner.position - transform.position;
            to.y = 0f;
            if (to != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(to, Vector3.up);
            }
        }
        if (tosave == null)
        {
            tosave = GetComponent<tosaveitemscript>();
        }
        if (tosave != null)
        {
            tosave.FStart();
        }
    }
}
