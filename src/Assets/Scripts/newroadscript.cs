/*
 * Lays out an endless road as a chain of segments and keeps only the segments near the player
 * instantiated. Each croad records where its piece starts, where the next one begins and the
 * orientations involved. GenetareNextRoad appends a segment after the last one, choosing its
 * prefab through NumToRoad from Perlin noise on the segment number and nm's seed, so the same seed
 * yields the same road. When the player's distance to the nearest segment changes enough, Refresh
 * extends the chain and queues or destroys pieces around the player; Update instantiates queued
 * pieces one per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class newRoadScript : MonoBehaviour
{
    [Serializable]
    public class croad
    {
        public GameObject prefab;
        public Vector3 pos;
        public Vector3 nextPos;
        public Quaternion rot;
        public Quaternion nextRot;
        /// <summary>
        /// Segment number fed to NumToRoad when the following segment is generated.
        /// </summary>
        public int num;
        public GameObject placed;
        public croad(GameObject pPrefab, Vector3 pPos, Vector3 pNextPos, Quaternion pRot, Quaternion pNextRot, int pNum)
        {
            prefab = pPrefab; pos = pPos; nextPos = pNextPos; rot = pRot; nextRot = pNextRot;
            num = pNum;
        }
    }
    public GameObject RF, RL, RR, RU, RD;
    /// <summary>
    /// For each piece type, V* is the offset from a piece's start to the next start in the piece's
    /// frame, and E* is the Euler turn the piece adds, converted to Q* in Start.
    /// </summary>
    public Vector3 VRF, ERF, VRL, ERL, VRR, ERR, VRU, ERU, VRD, ERD;
    Quaternion QRF, QRL, QRR, QRU, QRD;
    public newMapRandomGenerator nm;
    public float chForward; public float chTurn;
    public float terrainToRoadDist;
    public float terrainToRoadDist2;
    public List<croad> roads = new List<croad>();
    public int count;
    public int made;
    public int makeCount;
    int halfMakeCount;
    public int selectedRoad;

    public int dbEgyenes;
    public int dbBal;
    public int dbJobb;
    public int dbFel;
    public int dbLe;

    public int currentRoad;
    public float lastRDist;
    public float currentRDist;
    public float controlDist;
    Vector3 playerpos;
    public List<croad> ToSpawn = new List<croad>();

    void Start()
    {
        halfMakeCount = makeCount / 2;

        QRF = Quaternion.Euler(ERF);
        QRL = Quaternion.Euler(ERL);
        QRR = Quaternion.Euler(ERR);
        QRU = Quaternion.Euler(ERU);
        QRD = Quaternion.Euler(ERD);

        // Squared once here because Update compares it with a change in squared distances; 10
        // becomes 100.
        controlDist *= controlDist;
        roads.Add(GenetareNextRoad(Vector3.zero, Vector3.zero, Quaternion.Euler(0, 0, 0), QRF, 0));
        Refresh();
    }
    void Update()
    {
        
        playerpos = transform.InverseTransformPoint(mainscript.s.player.transform.position);

        // Horizontal squared distance from the player to the nearest segment found by the last
        // Refresh.
        currentRDist = Vector3.ProjectOnPlane(playerpos - roads[selectedRoad].pos,Vector3.up).sqrMagnitude;
        
        if (Mathf.Abs(lastRDist - currentRDist) >= controlDist)
        { lastRDist = currentRDist;
                    Refresh();
        }

        if (ToSpawn.Count > 0)
        {
            // Refresh can queue a segment more than once, so a segment that is already placed is
            // skipped.
            if (ToSpawn[0].placed == null)
            {
                ToSpawn[0].placed = Instantiate(ToSpawn[0].prefab, transform.TransformPoint(ToSpawn[0].pos), ToSpawn[0].rot, transform);
            }
            ToSpawn.RemoveAt(0);
        }

    }

    public void Refresh()
    {


        // Extends the chain once the player is no farther from roads[currentRoad] than from the
        // last segment. currentRoad becomes the index of the first new segment, and the loop adds
        // made - count segments. With makeCount 10 after the initial segment, that adds 9 and
        // leaves 10.
        if ((roads[currentRoad].pos - playerpos).sqrMagnitude <= (roads[roads.Count - 1].pos - playerpos).sqrMagnitude)
        {  made += makeCount;
            currentRoad = roads.Count;
            for (int i = count; i < made; ++i)
            { roads.Add(GenetareNextRoad(roads[roads.Count - 1])); }
           
        }

        float d = float.MaxValue;
        for (int i = 0; i < roads.Count; ++i)
        {
            float d2 = (roads[i].pos - playerpos).sqrMagnitude;
            if (d2 < d)
            {
                d = d2;
                selectedRoad = i;
            }
        }

        // Segments strictly within halfMakeCount of selectedRoad are kept; with selectedRoad 20
        // and halfMakeCount 5 that is 16 to 24. All others are destroyed.
        for(int i=0; i<roads.Count; ++i)
        {
            if((i>-1) && (i < roads.Count))
            {
                if (i > selectedRoad - halfMakeCount && i< selectedRoad + halfMakeCount)
                {
                    if (roads[i].placed == null)
                    {
                        ToSpawn.Add(roads[i]);
                    }

                }
                else
                {
                    if (roads[i].placed != null)
                    {
                        Destroy(roads[i].placed);
                        roads[i].placed = null;
                    }

                }
            }
        }
    }

    public GameObject NumToRoad(int pNum)
    {
        float FSeed = nm.FSeed;
        float FSeed2 = FSeed * 0.5413f;
        float FSeed3 = FSeed * 2.9867f;

        float n = pNum; float n2 = pNum * 0.5f;

        float EREDMENY3 = 0.98f;
        // Three noise samples at different seed offsets, all indexed by the segment number. F1
        // picks straight pieces, F2 picks turns over up/down pieces, and F3 picks the side or
        // direction.
        float F1 = Mathf.PerlinNoise(FSeed + n * EREDMENY3, FSeed + n2 * EREDMENY3);
        float F2 = Mathf.PerlinNoise(FSeed2 + n * EREDMENY3, FSeed2 + n2 * EREDMENY3);
        float F3 = Mathf.PerlinNoise(FSeed3 + n * EREDMENY3, FSeed3 + n2 * EREDMENY3);
        if (F1 < chForward) { return RF; }
        if (F2 < chTurn)
        {
            if (F3 < 0.5f) { return RL; }
            return RR;
        }
        else
        {
            if (F3 < 0.5f) { return RU; }
            return RD;
        }
    }

    public croad GenetareNextRoad(croad c)
    {        return          GenetareNextRoad(c.pos, c.nextPos, c.rot, c.nextRot, c.num);        }

    public croad GenetareNextRoad(Vector3 pPos, Vector3 pNextPos, Quaternion pRot, Quaternion pNextRot, int pNum)
    {
        // The new segment starts where the previous one ends. Rot combines the previous segment's
        // rotation with the turn its piece adds, and the end point is the start plus the piece's
        // offset rotated by Rot.
        GameObject G = NumToRoad(pNum++); Quaternion Rot = pNextRot * pRot; Quaternion Rot2 = Quaternion.identity;
        Vector3 ppp = pNextPos; Vector3 FPos = ppp;
        if (G == RF) { FPos += Rot * VRF; Rot2 = QRF;  ++dbEgyenes; }
        else if (G == RR) { FPos += Rot * VRR; Rot2 = QRR;  ++dbJobb; }
        else if (G == RL) { FPos += Rot * VRL; Rot2 = QRL;  ++dbBal; }
        else if (G == RU) { FPos += Rot * VRU; Rot2 = QRU;  ++dbFel; }
        else if (G == RD) { FPos += Rot * VRD; Rot2 = QRD;  ++dbLe; }
        ++count;
        // pNum was already incremented in the NumToRoad call, so the stored number is one higher
        // than the previous segment's; the trailing ++ does not change it.
        return new croad(G, ppp, FPos, Rot, Rot2, pNum++);

    }


}
