/*
 * Spawns one randomly chosen prefab at one of several weighted spots. Start deactivates the object
 * unless debug spawning and dev mode are both on, so otherwise it spawns only when Spawn is called
 * on it. Spawn checks the holiday, the host role and the spawn chance, converts the weights into
 * running totals once through InitSpawn, picks an entry and a place with SelectSpawn, and
 * instantiates it with SpawnItem. Entries name either a single item or a category, and categories
 * resolve through the static selectId, which walks nested categories by weight.
 */
using System;
using UnityEngine;

public class newRandomStuffSpawnScript : MonoBehaviour
{
    [Serializable]
    public class item
    {
        /// <summary>
        /// Running total of this item's place weights, filled in by InitSpawn.
        /// </summary>
        public int cp;
        public bool isitem;
        public string prefab;
        public GameObject G;
        /// <summary>
        /// Weight set in the inspector; InitSpawn overwrites it with the running total.
        /// </summary>
        public int chance;
        public place[] places;
        public bool disableRandom;
        public bool randomRot;
        public int ir1, ir2; public float fr1, fr2;
        public bool overrideFluidAmount;
        public float minFluid, maxFluid;
        public bool overrideFluidType;
        public tankscript.randomfluidclass[] fluids;
        public bool noMixedFluids;
        public bool overrideMixChance;
        public float mixChance;
    }
    [Serializable]
    public class place
    {
        public int chance;
        public Transform T;
    }
    public bool dontSpawn;
    public mainscript.holiday holiday;
    public bool buildingAffectsThis;
    public bool debugspawn;
    public float chanceToSpawn;

    public item[] items;
    int ci;

    string selectedi;
    Vector3 selectedp;
    Quaternion selectedr;
    bool isitem;
    int selected;
    /// <summary>
    /// Set at the end of a completed SpawnItem. While it is false, the next Spawn rebuilds the
    /// running totals.
    /// </summary>
    public bool spawned;
    public bool SPAWN;
    randomUsableSet ru;


    public void Start()
    {
        if (!debugspawn || !settingsscript.s.S.BDevMode)
        {
            gameObject.SetActive(false);
        }
    }
    private void Update()
    {
        // In dev mode a debug spawner can also be triggered with F4.
        if (SPAWN || (debugspawn && settingsscript.s.S.BDevMode && Input.GetKeyDown(KeyCode.F4)))
        {
            if (debugspawn)
            {
                Debug.Log("DEBUGSPAWNED: " + gameObject.name, gameObject);
            }
            Spawn();
            SPAWN = false;
        }
    }



    public void Spawn()
    {

        if (holiday != mainscript.holiday.none)       
        {
            if (!mainscript.CheckHoliday(holiday))
            { return; }
        }

        if (!syncScript.IsHostOrSingle())
        {return; }


        // A roll from 0.001 to 1 is compared with chanceToSpawn, so 0.25 spawns about a quarter of
        // the time and 1 or more always spawns.
        if (UnityEngine.Random.Range(0.001f, 1f) > chanceToSpawn)
        {
            return;
        }
        if (!spawned)
        {
            InitSpawn();
        }
        SelectSpawn();
        SpawnItem();

    }

    /// <summary>
    /// Rewrites the weights in place as running totals, counting a zero weight as 1: item weights
    /// 0, 3, 2 become 1, 4, 6 with ci = 6. Each item's places get the same treatment, with the
    /// total kept in cp.
    /// </summary>
    public void InitSpawn()
    {itemdatabase IDB = itemdatabase.s;

        ci = 0;
        for (int i = 0; i < items.Length; ++i)
        {
            if(items[i].chance == 0)
            { ci += 1; }
            else
            { ci += items[i].chance;  }
            items[i].chance = ci;

            items[i].cp = 0;
            for (int j = 0; j < items[i].places.Length; ++j)
            {
                if (items[i].places[j].chance == 0)
                { items[i].cp += 1; }
                else
                { items[i].cp += items[i].places[j].chance; }
                items[i].places[j].chance = items[i].cp;
            }
        }

    }

    public void SelectSpawn()
    {
        // Integer Range excludes its maximum, so r1 runs 0..ci. With totals 1, 4, 6, item 0 wins
        // for r1 0–1, item 1 for 2–4 and item 2 for 5–6.
        int r1 = UnityEngine.Random.Range(0, (ci+1));

        // These defaults stand when no entry or place matches.
        selectedi = "error";
        selectedp = new Vector3(0, 0, 0);
        selectedr = transform.rotation;

        for (int i = 0; i < items.Length; i++)
        {
            if (debugspawn) { Debug.Log("r1:" + r1.ToString() + " i: " + i.ToString() + " chance: " +items[i].chance.ToString()); }
            if (r1 <= items[i].chance)
            {

                // With peacefulEnemies at 2, a humanmonster entry is passed over, and the loop
                // goes on to the next entry whose total also covers r1.
                if (!(gamemodesettingsscript.s.S.peacefulEnemies==2 && items[i].prefab== "humanmonster"))
                {
                    selected = i;
                    selectedi = items[i].prefab;
                    isitem = items[i].isitem;


                    // Places are chosen the same way: r2 runs 0..cp and is checked against the
                    // places' running totals.
                    int r2 = UnityEngine.Random.Range(0, (items[i].cp+1));
                    for (int j=0; j< items[i].places.Length; ++j)
                    {
                        if (debugspawn) { Debug.Log("r2:" + r2.ToString() + " i2: " + j.ToString() + " chance: " + items[i].places[j].chance.ToString()); }
                        if (r2 <= items[i].places[j].chance)
                        {

                            try
                            {

                                // Stored in local space so SpawnItem can convert it back through
                                // this transform. If reading the place's transform throws, the
                                // error is logged and the zero position and own rotation set above
                                // are kept.
                                selectedp = transform.InverseTransformPoint(items[i].places[j].T.position);
                                selectedr = items[i].places[j].T.rotation;

                            }
                            catch
                            {
                                Debug.Log(gameObject.name + " spawn error--------------------------------", gameObject);
                            }
                            break;

                        }
                    }

                    break;
                }
            }


            
        }
    }
    public void SpawnItem()
    {GameObject PREFAB = null; int ik = -1; int ii = -1; int os = -1;
        try
        {
            


            // An entry with a direct prefab G, or one flagged as a single item, skips category
            // selection.
            if (isitem || items[selected].G != null)
            {
                if (items[selected].G == null)
                {
                    // The prefab name is parsed as an itemdatabase.i member, and the result
                    // indexes itemdatabase.s.items.
                    ii = (int)Enum.Parse(typeof(itemdatabase.i), selectedi);
                    PREFAB = itemdatabase.s.items[ii];
                }
                else
                {
                    os = selected;
                    PREFAB = items[selected].G;
                }
            }
            else
            {
                // Otherwise the name is an itemdatabase.k category, and selectId picks a weighted
                // item index inside it.
                itemdatabase.k k = (itemdatabase.k)Enum.Parse(typeof(itemdatabase.k), selectedi);
                ik = (int)k;

                if (debugspawn)
                {
                    Debug.Log(gameObject.name + ": kategoria int: " + k.ToString(), gameObject);
                    Debug.Log(gameObject.name + ": Kint: " + ik.ToString(), gameObject);
                }

                PREFAB = itemdatabase.s.items[selectId((int)k)];
            }
        }
        catch (Exception e)
        {
            Debug.Log(gameObject.name + ": prefab hiba: " + selectedi +
                "; k_int: " + ik.ToString() + "; i_int: " + ii.ToString() + "; s_int: " + os.ToString() +" ; categories.length: " + itemdatabase.s.categories.Length.ToString() + " ; error: " + e.Message, gameObject);
            // A failed lookup, such as a name that is not an enum member, is logged and nothing
            // spawns; spawned stays false.
            return;
        }

        GameObject g = Instantiate(PREFAB, transform.TransformPoint(selectedp), selectedr);

        if (items[selected].randomRot)
        {
            // Adds a random yaw on top of the place's rotation.
            g.transform.Rotate(0f, UnityEngine.Random.Range(0f, 360f), 0f, Space.Self);
        }

        // A prefab that is itself a spawner is only told to spawn and gets none of the item setup
        // below.
        if (g.GetComponent<newRandomStuffSpawnScript>() != null)
        { g.GetComponent<newRandomStuffSpawnScript>().Spawn(); }
        else
        {
            // Child spawners run after the prefab has been placed and rotated, so their places are
            // read relative to its final transform.
            newRandomStuffSpawnScript[] s =g.GetComponentsInChildren<newRandomStuffSpawnScript>();
            foreach (newRandomStuffSpawnScript n in s)
            { n.Spawn(); }

            {
                // When the prefab carries childunparent, the setup below applies to its g object
                // instead.
                childunparent cu = g.GetComponent<childunparent>();
                if (cu!=null)
                {
                    g = cu.g;
                }


                if (!items[selected].disableRandom)
                {
                    // Passes the entry's random settings (ranges, fluid overrides, mix chance) to
                    // the spawned object.
                    g.GetComponent<tosaveitemscript>().RandomSpawned(items[selected]);
                }

                Rigidbody r = g.GetComponent<Rigidbody>();
                if (r != null)
                {
                    r.isKinematic = true;
                }

                // FStart goes through childunparent's g when the object itself has no
                // tosaveitemscript.
                if (g.GetComponent<tosaveitemscript>() != null)
                { g.GetComponent<tosaveitemscript>().FStart(); }
                else
                { if (g.GetComponent<childunparent>().g != null)
                    {
                        g.GetComponent<childunparent>().g.GetComponent<tosaveitemscript>().FStart();
                    }
                }

            }
        }

        spawned = true; 
       
    }
    /// <summary>
    /// Returns an items index: a single item's enum value, or a weighted pick from the named
    /// category.
    /// </summary>
    public static int SelectItem(string _categoryName, bool _isOneItem)
    {
        if (_isOneItem)
        {
            return (int)Enum.Parse(typeof(itemdatabase.i), _categoryName);
        }

        return selectId((int)Enum.Parse(typeof(itemdatabase.k), _categoryName));
    }
    /// <summary>
    /// Picks an item index from a category, weighing its own items against its subcategories. Each
    /// list's weights, 1 apiece when no chance array is set, become running totals in cc and cc2.
    /// </summary>
    public static int selectId(int categoryId)
    {
        int totalChance = 0;
        int[] cc = null;

        if (itemdatabase.s.categories[categoryId].items != null)
        {
            cc = new int[itemdatabase.s.categories[categoryId].items.Length];
            if (itemdatabase.s.categories[categoryId].itemchances == null)
            {
                for (int j = 0; j < cc.Length; ++j)
                { cc[j] = 1; }
            }
            else
            {
                for (int j = 0; j < cc.Length; ++j)
                {
                    cc[j] = itemdatabase.s.categories[categoryId].itemchances[j];
                }
            }
                for (int j = 0; j < itemdatabase.s.categories[categoryId].items.Length; ++j)
                {
                    totalChance += cc[j];
                    cc[j] = totalChance;
                }
            }


        int totalChance2 = 0;
        int[] cc2 = null;
        if (itemdatabase.s.categories[categoryId].categories != null)
        {
            cc2 = new int[itemdatabase.s.categories[categoryId].categories.Length];
            if (itemdatabase.s.categories[categoryId].categorychances == null)
            {
                for (int j = 0; j < cc2.Length; ++j)
                { cc2[j] = 1; }
            }
            else
            {
                for (int j = 0; j < cc2.Length; ++j)
                {
                    cc2[j] = itemdatabase.s.categories[categoryId].categorychances[j];
                }
            }
                for (int j = 0; j < itemdatabase.s.categories[categoryId].categories.Length; ++j)
                {
                    totalChance2 += cc2[j];
                    cc2[j] = totalChance2;
                }
            
        }

        // r1 is drawn from 1 to the sum of both totals; values up to totalChance choose among the
        // items and larger ones choose among the subcategories.
        int r1 = UnityEngine.Random.Range(1, totalChance + totalChance2 + 1);

        if (r1 <= totalChance)
        {
            // Car-dependent categories ignore the weights. On 25 of 100 rolls they return the
            // entry at the current car's index when it exists. Otherwise a uniform index is drawn
            // up to 10 times to avoid that index, and after 10 tries the last draw is used even if
            // it matches.
            if (itemdatabase.s.categories[categoryId].dependOnCar)
            {

                if (UnityEngine.Random.Range(0, 100) < 25 && itemdatabase.s.carTypeToCarID[(int)mainscript.s.currentCar] < itemdatabase.s.categories[categoryId].items.Length)
                {
                    return itemdatabase.s.categories[categoryId].items[itemdatabase.s.carTypeToCarID[(int)mainscript.s.currentCar]];
                }

                int rr;
                int _maxLimit = 0;
                do
                {
                    rr = UnityEngine.Random.Range(0, itemdatabase.s.categories[categoryId].items.Length);
                    ++_maxLimit;
                }
                while (rr == itemdatabase.s.carTypeToCarID[(int)mainscript.s.currentCar] && _maxLimit<10);

                return itemdatabase.s.categories[categoryId].items[rr];
            }


            // The first running total that reaches r1 wins; with weights 2, 1, 3 (totals 2, 3, 6),
            // r1 = 3 selects the second item.
            for (int j = 0; j < cc.Length; ++j)
            {
                if (r1<= cc[j])
                {
                    return itemdatabase.s.categories[categoryId].items[j];
                }
            }
        }
        else
        {
            // Subcategories recurse into selectId with the chosen category id, so nested
            // categories resolve down to a single item index.
            if (itemdatabase.s.categories[categoryId].dependOnCar)
            {
                if (UnityEngine.Random.Range(0, 100) < 25 && itemdatabase.s.carTypeToCarID[(int)mainscript.s.currentCar] < itemdatabase.s.categories[categoryId].categories.Length)
                {
                    return selectId(itemdatabase.s.categories[categoryId].categories[itemdatabase.s.carTypeToCarID[(int)mainscript.s.currentCar]]);
                }

                int rr;
                int _maxLimit = 0;
                do
                {
                    rr = UnityEngine.Random.Range(0, itemdatabase.s.categories[categoryId].categories.Length);
                    ++_maxLimit;
                }
                while (rr == itemdatabase.s.carTypeToCarID[(int)mainscript.s.currentCar] && _maxLimit < 10);

                return selectId(itemdatabase.s.categories[categoryId].categories[rr]);
            }


            for (int j = 0; j < cc2.Length; ++j)
            {
                if (r1 <= cc2[j])
                {
                    return selectId(itemdatabase.s.categories[categoryId].categories[j]);
                }
            }
        }

        // Returned when no running total reaches r1.
        return 0;
    }
}
