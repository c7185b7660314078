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
    }
}
