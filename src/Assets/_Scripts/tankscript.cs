/*
 * Holds one fluid container and keeps the rest of the game in step with it. Upd prunes empty
 * fluids, refreshes the parent massScript, and sends the contents through syncScript once enough
 * change has built up. FStart must run once before use; it creates the container when none is
 * assigned and registers with the parent massScript. RandomFluid fills the tank from weighted
 * fluid choices. TryExplode replaces the tank with an explosion when its contents or flags allow,
 * and destroying the tank also destroys its caps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static tankscript;

public class tankscript : MonoBehaviour
{
    public massScript mass;
    
    public uint tosaveid;
    public int tankid;
    public bool setid;
    public bool setpoi;
    public int poigenid;
    public Vector3d poiid;
    /// <summary>
    /// Identity for a saved object; SyncMulti sends with these ids while setpoi is false.
    /// </summary>
    public void SetID(uint _tosaveid, int _tankid)
    {
        tosaveid = _tosaveid;
        tankid = _tankid;
        setid = true;
    }

    /// <summary>
    /// Identity for a point of interest; setpoi makes SyncMulti use the point-of-interest overload
    /// of SendTank.
    /// </summary>
    public void SetID(int _poigenid, Vector3d _poiid,  int _tankid)
    {
        poigenid = _poigenid;
        poiid = _poiid;
        tankid = _tankid;
        setid = true;
        setpoi = true;
    }

    public tankscript[] otherTanks;
    [Serializable]
    public class randomfluidclass
    {
        public mainscript.fluidenum type;
        public float chance;
        public float chance2;
    }
    public bool alwaysDefaultFluid;
    public float emptyChance;
    public float mixChance;
    public float minFluid, maxFluid;
    public randomfluidclass[] randomFluids;
    float randomMaxChance;
    public float selectedChance;
    public bool noMixedFluids;
    public float explosionForceNeededToExplode;
    public bool alreadyExploded;
    public bool slowOil;

    public Transform parentDest;
    
    public bool noFillThis, noFillFrom, noDrink, noShootHole, noShootExplode, neverExplode, alwaysExplode;
    public float alwaysExplodeForce;

    public int explosionType;

    public mainscript.fluidcontainer F;
    public List<tankcapscript> TC;
    /// <summary>
    /// Returns early for neverExplode or an earlier explosion; otherwise it explodes only with
    /// explosive contents or alwaysExplode, and only when forceAdd reaches
    /// explosionForceNeededToExplode.
    /// </summary>
    public void TryExplode(float forceAdd, bool add)
    {
        if (neverExplode)
        {
            return;
        }
        if (!alreadyExploded)
        {
            if (F.isExplosive() || alwaysExplode)
            {
                if (forceAdd >= explosionForceNeededToExplode)
                {
                    // Set first, so any later call returns without exploding again.
                    alreadyExploded = true;

                    // Blast strength equals the fluid amount unless alwaysExplode fixes it: 12
                    // units of explosive fluid give force 12. add decides whether forceAdd is
                    // passed on as well.
                    explosionForce = alwaysExplode ? alwaysExplodeForce : F.GetAmount();
                    GameObject g = Instantiate(mainscript.s.GetExplosionType(explosionType), transform.position, Quaternion.identity);
                    g.GetComponent<explosionscript>().Explode(explosionForce, add ? forceAdd : 0);

                    // parentDest is removed only when it carries a tosaveitemscript.
                    if (parentDest != null && parentDest.GetComponent<tosaveitemscript>() != null)
                    {
                        Destroy(parentDest.gameObject);
                    }

                    randomSlice.Slicc(gameObject, 0, explosionForce);
                    Destroy(gameObject);
                }
            }
        }
        
    }
    float explosionForce;
    bool started;
    void Start()
    {
        FStart();
    }

    public void FStart()
    {
        if (started)
        {
            return;
        }

        started = true;
        // Creates an empty container when none is assigned, so the F accesses below and in Upd
        // have an object to work on.
        if (F == null)
        {
            F = new mainscript.fluidcontainer();
        }

        mass = GetComponentInParent<massScript>();
        if (mass != null)
        {
            hasMassCript = true;
            mass.tanks.Add(this);
        }

        // The initial update skips syncing.
        Upd(true);
    }

    bool hasMassCript;
    public void Upd(bool dontSync = false)
    {
        // Removes only the first fluid at or below zero per call; any other empty entries wait for
        // later calls.
        for (int i = 0; i < F.fluids.Count; i++)
        {
            if (F.fluids[i].amount <= 0)
            {
                F.fluids.RemoveAt(i);
                break;
            }
        }

        if (hasMassCript)
        {
            mass.Upd();
        }

        if (!dontSync)
            CheckSyncValue();
    }

    public void CheckSyncValue()
    {
        // Sends only once accumulated change reaches syncTankChangeLimit, so small changes do not
        // each trigger a send.
        if (F.changeSinceSync >= syncScript.s.syncTankChangeLimit)
        {
            SyncMulti();
        }
    }

    public void CheckSyncTime()
    {
        // Sends whatever is still marked unsynced, however small the change.
        if (F.unsynced)
        {
            SyncMulti();
        }
    }

    public void SyncMulti()
    {
        // Runs before the connection and id checks, so the sync state resets even when nothing is
        // sent.
        F.ResetSync();
        if (syncScript.IsConnected() && setid)
        {
            if (setpoi)
            {
                syncScript.s.SendTank(poigenid, poiid, tankid, F.fluids);
            }
            else
            {
                syncScript.s.SendTank(tosaveid, tankid, F.fluids);
            }
        }
    }
    private void OnDestroy()
    {
        foreach (tankcapscript TCT in TC)
        {
            // Each cap's GameObject is destroyed along with the tank.
            if (TC != null && TCT != null)
            {
                Destroy(TCT.gameObject);
            }
        }
    }

    public void RandomFluid()
    {
        // Turns chances into running totals: chances 0.5, 0.3 and 0.2 give chance2 values of 0.5,
        // 0.8 and 1.0.
        randomMaxChance = 0;
        for (int i = 0; i < randomFluids.Length; i++)
        {
            randomMaxChance += randomFluids[i].chance;
            randomFluids[i].chance2 = randomMaxChance;
        }

        F.fluids.Clear();
        // The tank stays empty when the roll is at or below emptyChance.
        if (UnityEngine.Random.Range(0f, 1f) > emptyChance)
        {
            if (noMixedFluids || randomFluids.Length == 1 || UnityEngine.Random.Range(0f, 1f) >= mixChance)
            {
                // Single fluid: a roll of 0.6 in 0–1.0 picks the first running total above it,
                // 0.8, so the second fluid, with an amount between minFluid and maxFluid.
                selectedChance = UnityEngine.Random.Range(0, randomMaxChance);
                for (int i = 0; i < randomFluids.Length; i++)
                {
                    if (selectedChance < randomFluids[i].chance2)
                    {
                        F.ChangeOne(UnityEngine.Random.Range(minFluid, maxFluid), randomFluids[i].type);
                        break;
                    }
                }
            }
            else
            {
                // Mixed fill: the total budget is a random amount between minFluid and maxFluid.
                // Each fluid that passes its own chance roll adds a random amount up to what is
                // left, the amount ChangeOne returns is deducted, and filling stops once the
                // budget is used up.
                float randomChance = UnityEngine.Random.Range(minFluid, maxFluid);
                foreach (randomfluidclass RFC in randomFluids)
                {
                    if (UnityEngine.Random.Range(0f, 1f) < RFC.chance)
                    {
                        randomChance -= F.ChangeOne(UnityEngine.Random.Range(minFluid, randomChance), RFC.type);
                        if (randomChance <= 0)
                        {
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Reached with emptyChance 0 only when the 0–1 roll comes out exactly 0.
            if (emptyChance <= 0f)
            {
                Debug.Log(gameObject.name + " AAAAAAAAAAASSSSSSSSSDDDDDDDDDDD", gameObject);
            }
        }

        // Upd here also checks the sync threshold, so a fresh random fill can be sent.
        Upd();
    }
}
