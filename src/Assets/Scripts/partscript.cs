/*
 * Handles a part that mounts into partslotscript slots. Scan finds the nearest slot in range that
 * accepts the part. Crafted switches GameObjects on mount or dismount. WouldFallOff weighs a force
 * against a threshold that drops as the part wears, and FallOFf then detaches the part from its
 * slot. FStart starts the pickupable first.
 */
using UnityEngine;

public class partscript : MonoBehaviour
{
    public partslotscript cover_CantCraftIfCovered;
    public tosaveitemscript tosaveitem;
    public partconditionscript condition;
    public mainscript.defFallOffChance fallOffCategory;
    public Vector3 localRotationAfterMount;
    public GameObject[] enableIfMounted;//ha fel tesznek engek
    public GameObject[] enableIfDismounted;//ha levesznek engek

    public GameObject[] disableIfMounted;//ha fel tesznek kiveszek
    public GameObject[] disableIfDismounted;//ha levesznek kiveszek
    public partslotscript slot;
    public pickupable p;
    public Transform T;
    public string[] maintipus;
    public string[] tipus;
    public bool started;

    public float scanRadius;

    Collider[] C;
    /// <summary>
    /// Only the list pair for the given direction is applied; the other pair is left as it is.
    /// </summary>
    public void Crafted(bool mounted)
    {
        if (mounted)
        {

            if (enableIfMounted != null)
                for (int i = 0; i < enableIfMounted.Length; i++)
                {
                    enableIfMounted[i].SetActive(true);
                }
            if (disableIfMounted != null)
                for (int i = 0; i < disableIfMounted.Length; i++)
                {
                    disableIfMounted[i].SetActive(false);
                }
        }
        else
        {
            if (enableIfDismounted != null)
                for (int i = 0; i < enableIfDismounted.Length; i++)
                {
                    enableIfDismounted[i].SetActive(true);
                }
            if (disableIfDismounted != null)
                for (int i = 0; i < disableIfDismounted.Length; i++)
                {
                    disableIfDismounted[i].SetActive(false);
                }
        }
    }

    /// <summary>
    /// A threshold of -1 means the category never falls off, and an unslotted part cannot fall.
    /// Each wear step lowers the threshold by a fifth: with threshold 10 and state 3, any lerp
    /// above 4 returns true. Unknown states use the full threshold.
    /// </summary>
    public bool WouldFallOff(float lerp)
    {
        if(mainscript.fallOffPowerNeeded[(int)fallOffCategory] == -1 || slot == null)
        {
            return false;
        }
        else
        if(condition == null)
        {
                return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory];
        }
        else
        {
            switch (condition.state)
            {
                case 0:
                    {
                        return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory];
                    }
                case 1:
                    {
                        return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory]*0.8f;
                    }
                case 2:
                    {
                        return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory] * 0.6f;
                    }
                case 3:
                    {
                        return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory] * 0.4f;
                    }
                case 4:
                    {
                        return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory] * 0.2f;
                    }
                 default:
                        {
                        return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory];
                    }
            }
        }
    }
    /// <summary>
    /// Needs a slot. dontMountTillPickup keeps the part from mounting again until it is picked up.
    /// </summary>
    public void FallOFf()
    {
        slot.UnCraft(true, true);
        p.dontMountTillPickup = true;
    }

    private void Start()
    {
        if (!started)
            FStart();
    }
    public void FStart()
    {
        p.FStart();
        started = true;

    }

    public partslotscript Scan()
    {
        // The radius is defScanRadius when scanRadius is 0, and otherwise scales it: defScanRadius
        // 0.5 and scanRadius 2 give 1.
        C = Physics.OverlapSphere(transform.position, scanRadius == 0 ? mainscript.s.defScanRadius : mainscript.s.defScanRadius * scanRadius, mainscript.s.scanLayer);

        // Bubble sort by squared distance, nearest first, so the first slot that accepts the part
        // is also the closest one.
        for (int i = 0; i < C.Length; i++)
        {
            for (int j = 1; j < C.Length - i; j++)
            {

                if ((C[j].transform.position - transform.position).sqrMagnitude < (C[j - 1].transform.position - transform.position).sqrMagnitude)
                {
                    var temp = C[j];
                    C[j] = C[j - 1];
                    C[j - 1] = temp;

                }
            }
        }
        partslotscript p = null;
        // Colliders without a partslotscript are skipped. The result is null when no slot in range
        // accepts this part.
        foreach (Collider c in C)
        {
            if (c.GetComponent<partslotscript>() != null)
            {
                p = c.GetComponent<partslotscript>();
                if (p.CanCraft(this))
                {
                    return p;
                }
            }
        }
        return null;
    }
}
