/*
 * Deals painting indices at random without repeats, refilling the pool from defindex once it is
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class paintingMain : MonoBehaviour
{
    public List<int> defindex;
    public List<int> available;

    int rand;
    int retu;

    

    public void ResetAvailable()
    {
        available.Clear();
        foreach(int i in defindex)
        {
            available.Add(i);
        }
    }

    public int GetRandom()
    {
        if(available == null)
        {
            available = new List<int>();
        }

        if(available.Count < 1)
        {
            ResetAvailable();
        }

        // Picks and removes one entry, so each index comes back only after a refill.
        rand = Random.Range(0, available.Count);
        retu = available[rand];
        available.RemoveAt(rand);

        return retu;
    }
}
