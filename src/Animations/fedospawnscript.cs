/*
 * Counts nights from the napszakvaltakozas.s day-phase flags; when the count reaches a randomly
 * chosen night it rolls chance and may spawn the prefab behind this transform, on the host or in
 * single player only.
 */
using UnityEngine;

public class fedospawnscript : MonoBehaviour
{
    public int minNight;
    public int maxNight;
    public int nightsAfterSpawn;
    public float chance;
    public float minDistBack;
    public float maxDistBack;
    public float leftRightDist;
    public float distUp;

    public GameObject prefab;
    private fedoscript fedo;

    public int currentNight;
    public int selectedNight;
    public bool added;

    private Transform T;

    private void Start()
    {
        // Integer Random.Range excludes its maximum, hence the +1 to include maxNight.
        selectedNight = UnityEngine.Random.Range(minNight, maxNight + 1);
    }

    // Update is called once per frame
    private void Update()
    {
        if (napszakvaltakozas.s == null)
        {
            return;
        }

        // reggeledik clears the flag so the next este is counted exactly once.
        if (napszakvaltakozas.s.reggeledik)
        {
            added = false;
        }
        else if (napszakvaltakozas.s.este && !added)
        {
            added = true;
            currentNight++;
            if (currentNight >= selectedNight)
            {
                // The next target night is picked at every target night whether or not the roll
                // succeeds; a spawn adds nightsAfterSpawn more nights.
                selectedNight = currentNight + UnityEngine.Random.Range(minNight, maxNight + 1);

                if (UnityEngine.Random.Range(0f, 1f) < chance)
                {
                    DoSpawn();
                    selectedNight += nightsAfterSpawn;
                }
            }
        }
    }

    public void DoSpawn()
    {
        if (!syncScript.IsHostOrSingle())
        {
            return;
        }

        T = Instantiate(prefab).transform;
        // The offset uses world axes, so "behind" is negative world z, not this transform's back.
        T.position = transform.position + new Vector3(
            UnityEngine.Random.Range(-leftRightDist, leftRightDist),
            distUp,
            -UnityEngine.Random.Range(minDistBack, maxDistBack));
        fedo = T.GetComponent<fedoscript>();
        fedo.Spawned(transform);
        T = null;
    }
}
