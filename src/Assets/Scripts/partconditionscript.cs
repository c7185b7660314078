/*
 * Holds a part's wear state, colour, and optional mesh and object variants, and applies them to
 * its renderers. Wear runs from 0 to 4 across the new, used, middle, old and rusty materials.
 * FStart picks the material set from mainscript.s.conditionmaterials by tipus, optionally after a
 * weighted random tipus, and Refresh runs FStart first if needed. The StartRandom and StartPaint
 * methods choose state and colour and pass them down through childs. Refresh itself copies state
 * into isChild and sameStateAsParent children. Repair and Paint change state or colour under the
 * repairProperties table. With multiUpd in a connected session, changes are pushed through
 * tosaveitemscript.
 */
using System.Collections.Generic;
using UnityEngine;

public class partconditionscript : MonoBehaviour
{
    public headlightscript headlight;
    public itemdatabase.repairProperty RepairProperty;
    public float repairValue;

    public bool sameStateAsParent;

    public bool forceColor;

    public bool loaded;

    public bool isChild;

    public bool noInheritState;

    public bool isChildnewColor;

    public string tipus;

    public bool useRandomTipus;

    public int slectedRandomTipus;

    public float chanceToRandom;
    public tipusclass[] randomTipusok;
    public partconditionscript[] randomChildsSet;
    public bool useOnlyMaterialTipusForMaterial;
    public string materialTipus;
    /// <summary>
    /// Running total of the randomTipusok weights while FStart builds cumulative thresholds.
    /// </summary>
    float maxChance;
    public int layer;

    public bool disableColor;

    public Material defNew;

    public Material defUsed;

    public Material defMiddle;

    public Material defOld;

    public Material defRusty;

    public List<Color> colors;

    public Color color;

    public Material mNew;

    public Material mUsed;

    public Material mMiddle;

    public Material mOld;

    public Material mRusty;

    /// <summary>
    /// state picks the wear material or the MatList entry, state2 picks from MesList, and state3
    /// picks the active object in GoList.
    /// </summary>
    public int state;
    public int state2;
    public int state3;

    public List<Renderer> renderers;
    public bool refresh;

    public List<partconditionscript> childs;

    public bool started;

    public bool randomStart;
    public bool randomStartState3InFStart;
    public int randomMin;
    public int randomMax;

    public bool enableOverrideMin;
    public int overRideMin;
    public bool enableOverrideMax;
    public int overRideMax;

    public bool DontUseWorn;

    public bool UseMatList;
    public bool useMatListDontCreateNewMaterial;
    public bool UseMesList;
    public bool UseGoList;
    public List<Material> MatList;
    public List<Mesh> MesList;
    public List<GameObject> GoList;

    public bool setRandom;

    public bool dontSetRandomColorTo1;

    public tosaveitemscript tosave;
    Material selectedMaterial;
    /// <summary>
    /// Together with selectedMaterial, this lets Refresh skip making a new MatList copy when the
    /// state has not changed.
    /// </summary>
    int lastState;
    /// <summary>
    /// Looks up repairProperties[RepairProperty].b[state][tipus]. States beyond that table cannot
    /// be repaired by any tipus. tipus 0 is the paint permission used by CanPaint.
    /// </summary>
    public bool CanRepair(int tipus)
    {
        return state < itemdatabase.s.repairProperties[(int)RepairProperty].b.Length && itemdatabase.s.repairProperties[(int)RepairProperty].b[state][(tipus)];
    }

    /// <summary>
    /// Gains build up in repairValue, and a full unit moves state by one step and returns true.
    /// Tipus 1 with permission 3 wears the part down: -1 raises state, up to 4. Other tipus values
    /// restore it: with gain 0.3, the fourth call reaches 1.2 and state goes, say, 2 to 1. Update
    /// drains repairValue toward 0, so gains must arrive faster than that decay.
    /// </summary>
    public bool Repair(int tipus, float gain)
    {
        if(tipus == 1 && CanRepair(3) && state < 4)
        {
            repairValue -= gain;
            if (repairValue <= -1)
            {
                state++;
                Refresh(true);
                repairValue = 0;
                return true;
            }
        }
        else
        if (state > 0 && CanRepair(tipus))
        {
            repairValue += gain;
            if(repairValue >= 1)
            {
                state--;
                Refresh(true);
                repairValue = 0;
                return true;
            }
        }
        return false;
        
    }

    public bool CanPaint()
    {
        return CanRepair(0);
    }

    public void Paint(Color _C)
    {
        if (CanPaint())
        {
            color = _C;
            Refresh(true);
        }
    }

    private void Start()
    {
        if (!started)
            FStart();
    }

    /// <summary>
    /// Runs at most once per part. _selected is 1-based and clamped into randomTipusok. If the
    /// chosen tipus has no colours, the part turns white unless dontSetRandomColorTo1. The tipus
    /// string itself is set later in FStart.
    /// </summary>
    public void SetRandom(int _selected)
    {
        if (!setRandom)
        {
            setRandom = true;
            slectedRandomTipus = _selected;
            foreach(mainscript.conditionmaterial c in mainscript.s.conditionmaterials)
            {
                if(c.tipus == randomTipusok[Mathf.Clamp(slectedRandomTipus-1,0, randomTipusok.Length-1)].tipus)
                {
                    if(c.colors.Count == 0 && !dontSetRandomColorTo1)
                    {
                        color = new Color(1, 1, 1, 1);
                    }
                    break;
                }
            }
        }
    }

    public void FStart()
    {
        if (!isChild)
        {
            tosave = GetComponent<tosaveitemscript>();
        }
        // Set before the work below, so calls back into FStart through Refresh or RandomColor do
        // not run it again.
        started = true;
        if (useRandomTipus)
        {
            if (!setRandom)
            {
                if (Random.Range(0f, 1f) <= chanceToRandom)
                {
                    maxChance = 0;
                    // Rewrites each chance in place as a cumulative threshold. For example,
                    // weights 1 and 3 become 1 and 4; a roll of 2.5 in 0..4 skips the first entry
                    // (2.5 > 1) and selects the second.
                    for (int i = 0; i < randomTipusok.Length; i++)
                    {
                        maxChance += randomTipusok[i].chance;
                        randomTipusok[i].chance = maxChance;
                    }
                    float rand = Random.Range(0f, maxChance);
                    for (int i = 0; i < randomTipusok.Length; i++)
                    {
                        if (rand <= randomTipusok[i].chance)
                        {
                            SetRandom(i + 1);
                            break;
                        }
                    }
                }

                // Children get this part's selection even when this part did not roll; with
                // slectedRandomTipus 0 they fall back to the first entry.
                for (int i = 0; i < randomChildsSet.Length; i++)
                {
                    randomChildsSet[i].SetRandom(slectedRandomTipus);
                    randomChildsSet[i].Refresh();
                }
            }
            if (slectedRandomTipus != 0)
                tipus = randomTipusok[slectedRandomTipus - 1].tipus;
        }
        // A random object variant for fresh parts that did not go through the random-tipus path.
        if(!loaded && randomStartState3InFStart && !setRandom)
        {
            state3 = Random.Range(0, GoList.Count);
        }
        // The first matching entry wins. useOnlyMaterialTipusForMaterial matches on materialTipus
        // instead of tipus.
        foreach (mainscript.conditionmaterial c in mainscript.s.conditionmaterials)
        {
            if (useOnlyMaterialTipusForMaterial)
            {
                if (c.tipus == materialTipus)
                {
                    defNew = c.New;
                    defUsed = c.Used;
                    defMiddle = c.Middle;
                    defOld = c.Old;
                    defRusty = c.Rusty;
                    colors = c.colors;
                    break;
                }
            }
            else
            if (c.tipus == tipus)
            {
                defNew = c.New;
                defUsed = c.Used;
                defMiddle = c.Middle;
                defOld = c.Old;
                defRusty = c.Rusty;
                colors = c.colors;
                break;
            }
        }
        // The random variant picks assume MesList and GoList may be empty, in which case the index
        // is 0.
        if (randomStart)
        {
            state2 = UnityEngine.Random.Range(0, MesList.Count);
            state3 = UnityEngine.Random.Range(0, GoList.Count);
            RandomColor();
            StartRandom2(color, randomMin, randomMax, -1);
        }
        // The host refreshes with multiUpd so the result is sent to other players; clients only
        // apply it locally.
        if (syncScript.IsHost())
        {
            Refresh(true);
        }
        else
            Refresh();
        
    }

    /// <summary>
    /// The override bounds apply to this part only. Children receive the plain randomMin and
    /// randomMax and this part's colour, and apply their own overrides in StartRandom2.
    /// </summary>
    public void StartRandom3()
    {
        if (isChild)
            return;
        RandomColor();
        RandomState(enableOverrideMin ? overRideMin: randomMin, enableOverrideMax ? overRideMax : randomMax);
        Refresh();
        foreach (partconditionscript p in childs)
        {
            if (!p.loaded && !p.noInheritState)
            {
                p.StartRandom2(color, randomMin, randomMax, -1);
            }
        }

    }
    /// <summary>
    /// A condition of -1, or DontUseWorn, falls back to the fully random version. Otherwise the
    /// given state goes to this part and to unloaded, inheriting children.
    /// </summary>
    public void StartRandom3(int condition)
    {
        if (isChild)
            return;
        if (condition != -1 && !DontUseWorn)
        {
            state = condition;
        }
        else
        {
            StartRandom3();
            return;
        }
        RandomColor();
        Refresh();
        foreach (partconditionscript p in childs)
        {
            if (!p.loaded && !p.noInheritState)
            {
                p.StartRandom2(color, randomMin, randomMax, condition);
            }
        }
    }

    /// <summary>
    /// Recurses through childs, skipping loaded and noInheritState children. Parts marked isChild
    /// return at once, since Refresh drives them instead.
    /// </summary>
    public void StartRandom2(Color c, int min, int max, int condition)
    {
        if (isChild)
            return;
        color = c;
        if (condition == -1)
        {
            RandomState(enableOverrideMin ? overRideMin : min, enableOverrideMax ? overRideMax : max);
        }
        else
        {
            state = condition;
        }
        Refresh();
        foreach (partconditionscript p in childs)
        {
            if (!p.loaded && !p.noInheritState)
            {
                p.StartRandom2(c, min, max, condition);
            }
        }
    }

    /// <summary>
    /// Children get this part's exact state and colour through StartPaint rather than rolling their
    /// own.
    /// </summary>
    public void StartRandom(int min, int max)
    {
        if (isChild)
            return;
        RandomStuff(min,max);
        Refresh();
        foreach (partconditionscript p in childs)
        {
            if (!p.loaded && !p.noInheritState)
            {
                p.StartPaint(state, color);
            }
        }

    }

    /// <summary>
    /// Every unloaded, inheriting child rolls its own state and colour within the same bounds.
    /// </summary>
    public void StartFullRandom(int min, int max)
    {
        if (isChild)
            return;
        RandomStuff(min, max);
        Refresh();
        foreach (partconditionscript p in childs)
        {
            if (!p.loaded && !p.noInheritState)
            {
                p.StartFullRandom(min,max);
            }
        }
    }

    

    /// <summary>
    /// Recurses into children that are neither isChild nor loaded; unlike the StartRandom methods,
    /// noInheritState is not checked here.
    /// </summary>
    public void StartPaint(int p, Color c)
    {
        
        Refresh(p, c);
        

        foreach (partconditionscript partCon in childs)
        {
            if (!partCon.isChild && !partCon.loaded)
            {
                partCon.StartPaint(p, c);
            }
        }
    }

    public void RandomStuff(int min, int max)
    {
        RandomState(min, max);
        RandomColor();
    }

    public void RandomState(int min, int max)
    {
        // The integer Random.Range excludes its upper bound, so the +1 makes max inclusive: min 1
        // and max 3 give 1, 2 or 3.
        state = Random.Range(min, max + 1);
    }

    public void RandomColor()
    {
        // FStart must have filled colors from the condition material set before a colour can be
        // drawn.
        if (!started)
        {
            FStart();
        }
        int Crand = Random.Range(0, colors.Count);
        // An empty colour list leaves the current colour unchanged.
        if(colors.Count > 0)
            color = colors[Crand];
    }

    private void Update()
    {
        // Lets other code request a re-apply by setting refresh.
        if (refresh)
        {
            refresh = false;
            Refresh();
        }
        // Pulls repairValue back toward zero from either side at repairValueDecrease per second,
        // stopping at zero instead of overshooting.
        if(repairValue > 0)
        {
            repairValue -= mainscript.s.repairValueDecrease * Time.deltaTime;
            if (repairValue < 0)
                repairValue = 0;
        }
        else
        if(repairValue < 0)
        {
            repairValue += mainscript.s.repairValueDecrease * Time.deltaTime;
            if (repairValue > 0)
                repairValue = 0;
        }
    }

    public void Refresh(int p, Color c)
    {
        state = p;
        color = c;
        Refresh(p);
    }

    public void Refresh(int p)
    {
        state = p;
        Refresh();
    }

    public void Refresh()
    {
        Refresh(false);
    }

    /// <summary>
    /// Builds the material M in layers. MatList comes first, then the worn material for state 0 to
    /// 4 replaces it unless DontUseWorn. A state outside 0 to 4 keeps the MatList result, or null.
    /// </summary>
    public void Refresh(bool multiUpd)
    {
        if (!started)
        {
            FStart();
        }
        
        Material M = null;
        Mesh mesh = null;
        GameObject G = null;
        // When these lists are non-empty, state3 and state2 have to be valid indices into them.
        if (UseGoList && GoList.Count > 0)
        {
            G = GoList[state3];
        }
        if (UseMesList && MesList.Count > 0)
        {
            mesh = MesList[state2];
        }

        if (UseMatList)
        {
            if(useMatListDontCreateNewMaterial)
            {
                // The MatList entry is used directly and shared, so tinting it affects every user
                // of that material.
                selectedMaterial = MatList[state];
            }
            else
                if(selectedMaterial == null || state != lastState)
            {

                // A copy is made only when the state changed. An out-of-range state keeps the
                // previously selected material.
                if (state >= 0 && state < MatList.Count)
                {
                    if (disableColor)
                        selectedMaterial = MatList[state];
                    else
                        selectedMaterial = new Material(MatList[state]);
                }
                lastState = state;
            }
            M = selectedMaterial;

            if (forceColor && !disableColor)
                M.color = color;
        }
        if (!DontUseWorn)
        {
            // Each worn material is made once and then reused. With disableColor the shared
            // default is used directly and never tinted.
            switch (state)
            {
                case 0:
                    {
                        if (mNew == null)
                        {
                            if (disableColor)
                                mNew = defNew;
                            else
                                mNew = new Material(defNew);
                        }
                        M = mNew;
                        if (!disableColor)
                            M.color = color;


                    }
                    break;
                case 1:
                    {
                        if (mUsed == null)
                        {
                            if (disableColor)
                                mUsed = defUsed;
                            else
                                mUsed = new Material(defUsed);
                        }
                        M = mUsed;
                        if (!disableColor)
                            M.color = color;
                    }
                    break;
                case 2:
                    {
                        if (mMiddle == null)
                        {
                            if (disableColor)
                                mMiddle = defMiddle;
                            else
                                mMiddle = new Material(defMiddle);
                        }
                        M = mMiddle;
                        if (!disableColor)
                            M.color = color;
                    }
                    break;
                case 3:
                    {
                        if (mOld == null)
                        {
                            if (disableColor)
                                mOld = defOld;
                            else
                                mOld = new Material(defOld);
                        }
                        M = mOld;
                        if (!disableColor)
                            M.color = forceColor ? color : defRusty.color;
                    }
                    break;
                case 4:
                    {
                        if (mRusty == null)
                        {
                            if (disableColor)
                                mRusty = defRusty;
                            else
                                mRusty = new Material(defRusty);
                        }
                        M = mRusty;
                        if (!disableColor)
                            M.color = forceColor ? color : defRusty.color;
                    }
                    break;
            }
        }
        // On the first pass, a fresh part adopts defNew's colour and a loaded part keeps its saved
        // colour. M may still be null here, so the renderer loop falls back to tinting.
        if (forceColor && DontUseWorn && defNew != null)
        {
            if (mNew == null)
            {
                mNew = new Material(defNew);
                if (loaded)
                    mNew.color = color;
                else
                    color = defNew.color;
                foreach (Renderer g in renderers)
                {
                    g.sharedMaterials = new Material[] { mNew };
                }
            }
            else
            {
                mNew.color = color;
            }
        }

        foreach (Renderer R in renderers)
        {
            if(M != null)
            {
                try
                {
                    // Cuts each renderer down to a single material slot before assigning M; a
                    // failure is only logged.
                    R.materials = new Material[1];
                }
                catch
                {
                    Debug.Log("PartconRenderer null: " + gameObject.name, gameObject);
                }
                if(!disableColor)
                    if (isChildnewColor)
                    {
                        M.color = color;
                    }
                R.material = M;
            }
            else
            if(!disableColor)
            {
                // With no material chosen, the renderer's current material is tinted with
                // colors[state] if the list is long enough.
                if (colors != null && colors.Count > state)
                {
                    R.material.color = colors[state];
                }
            }
            if (mesh != null)
            {
                R.GetComponent<MeshFilter>().mesh = mesh;
            }
        }


        // Shows only the chosen variant object and hides the other GoList objects.
        if (G != null)
        {
            foreach (GameObject g in GoList)
            {
                g.SetActive(G == g);
            }
        }
        
        

        foreach (partconditionscript partCon in childs)
        {
            // isChild parts mirror this part's state unless this part has noInheritState. A child
            // that rolls its own state3 keeps it.
            if (partCon.isChild)
            { 
                if (!noInheritState)
                {
                    partCon.state = state;
                    partCon.state2 = state2;
                    if(!partCon.randomStartState3InFStart)
                        partCon.state3 = state3;
                }

                if (!partCon.loaded)
                {
                    // isChildnewColor gives an unloaded child one random colour of its own and is
                    // then cleared, so the colour is not rolled again.
                    if (partCon.isChildnewColor)
                    {
                        partCon.RandomColor();
                        partCon.isChildnewColor = false;
                    }
                }
                partCon.Refresh();
            }
            else
            if (partCon.sameStateAsParent)
            {
                // sameStateAsParent children copy all three indices, regardless of noInheritState.
                partCon.state = state;
                partCon.state2 = state2;
                partCon.state3 = state3;
                partCon.Refresh();
            }
        }

        // Only root parts with a tosaveitemscript send a sync update.
        if(syncScript.IsConnected() && !isChild && multiUpd && tosave != null)
        {
            tosave.ForcePartConditionUpd();
        }

        if (headlight != null)
        {
            headlight.RefreshLights();
        }
    }

    /// <summary>
    /// Frees the per-part material copies. This is skipped with disableColor, because those fields
    /// then point at shared defaults.
    /// </summary>
    private void OnDestroy()
    {
        if (!disableColor)
        {
            if(mNew != null)
            {
                Destroy(mNew);
            }
            if(mUsed != null)
            {
                Destroy(mUsed);
            }
            if(mMiddle != null)
            {
                Destroy(mMiddle);
            }
            if(mOld != null)
            {
                Destroy(mOld);
            }
            if(mRusty != null)
            {
                Destroy(mRusty);
            }
            if (renderers != null)
            {
                foreach (Renderer R in renderers)
                {
                    if(R != null)
                        foreach (Material m in R.materials)
                        {
                            Destroy(m);
                        }
                }
            }
        }
    }
    /// <summary>
    /// One entry of the weighted tipus draw. FStart overwrites chance with the cumulative value.
    /// </summary>
    [System.Serializable]
   public class tipusclass
    {
        public string tipus;
        public float chance;
    }
}
