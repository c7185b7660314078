/*
 * Applies a character outfit: it shows only the selected character's renderers and gives each
 * segment either its own tinted material copy or the invisible material. An outfit can come from
 * the refresh flag in Update, from SetRandom, or from CopyFrom. Refresh then sets the "_Dist"
 * shader value, sends the outfit when a connection exists and the change was local, and pushes the
 * result to copyTo. In multiplayer, Start asks for the outfit once a second until a Refresh has
 * happened.
 */
using Steamworks;
using System.Collections;
using UnityEngine;

public class playermodeloutfitscript : MonoBehaviour
{
    public setsubshaderplayercamscript AddTo;
    public playermodeloutfitscript copyTo;
    public characterscript[] characters;
    public AudioSource hum;
    public int selectedCharacter;
    public CSteamID steamID;
    public bool isMultiplayer;
    public float distance;
    public float VRdistance;
    public bool refreshed;
    public Material defInvisible;
    public bool refresh;
    public Material[] materials;
    private void Start()
    {
        if (AddTo != null)
        {
            AddTo.AddStuff(this);
        }
        if (isMultiplayer)
        {
            // Polling stops only when Refresh sets refreshed.
            StartCoroutine(CheckOutfit());
            ReSetDistance();
        }
    }
    private IEnumerator CheckOutfit()
    {
        while (!refreshed)
        {
            yield return new WaitForSeconds(1f);
            syncScript.s.SendPlayerAskOutfit();
        }
        yield break;
    }
    private void Update()
    {
        // Setting refresh triggers a local refresh, so a connected client sends its outfit.
        if (refresh)
        {
            refresh = false;
            Refresh(fromMultiplayer: false);
        }
    }
    /// <summary>
    /// Only the selected character's segments are copied, with RGB taken over and alpha forced to
    /// 1. Both outfits need at least as many segments for that character, or indexing fails.
    /// Passing fromMultiplayer true keeps the copy from being sent again.
    /// </summary>
    public void CopyFrom(playermodeloutfitscript _outfit)
    {
        selectedCharacter = _outfit.selectedCharacter;
        for (int i = 0; i < characters[selectedCharacter].ch.segments.Length; i++)
        {
            characters[selectedCharacter].ch.segments[i].BEnabled = _outfit.characters[selectedCharacter].ch.segments[i].BEnabled;
            Color ccolor = new Color(1f, 0f, 1f, 1f);
            ccolor.r = _outfit.characters[selectedCharacter].ch.segments[i].Ccolor.r;
            ccolor.g = _outfit.characters[selectedCharacter].ch.segments[i].Ccolor.g;
            ccolor.b = _outfit.characters[selectedCharacter].ch.segments[i].Ccolor.b;
            characters[selectedCharacter].ch.segments[i].Ccolor = ccolor;
        }
        Refresh(fromMultiplayer: true);
    }

    public void SetRandom(bool _FullRandom)
    {
        if (_FullRandom)
        {
            // The integer overload excludes the upper bound, so only characters 0 and 1 can be
            // chosen.
            selectedCharacter = Random.Range(0, 2);
            for (int i = 0; i < characters[selectedCharacter].ch.segments.Length; i++)
            {
                // Each segment is shown with even odds.
                characters[selectedCharacter].ch.segments[i].BEnabled = Random.Range(0, 2) == 0;
                Color ccolor = new Color(1f, 0f, 1f, 1f);
                ccolor.r = Random.Range(0f, 1f);
                ccolor.g = Random.Range(0f, 1f);
                ccolor.b = Random.Range(0f, 1f);
                characters[selectedCharacter].ch.segments[i].Ccolor = ccolor;
            }
        }
        else
        {
            selectedCharacter = Random.Range(0, 2);
            for (int j = 0; j < characters[selectedCharacter].ch.segments.Length; j++)
            {
                // Each segment is shown with a 75% chance.
                characters[selectedCharacter].ch.segments[j].BEnabled = Random.Range(0f, 1f) < 0.75f;
                Color ccolor2 = new Color(1f, 0f, 1f, 1f);
                // Characters beyond the colour table reuse its last entry, so character 1 with a
                // one-entry table uses entry 0.
                int num = Mathf.Clamp(selectedCharacter, 0, mainscript.s.randomRagdolColors.Length - 1);
                // The table is indexed by segment number. An empty gradient list for a segment
                // falls back to random RGB; otherwise a random gradient is sampled at a random
                // point, including its alpha.
                if (mainscript.s.randomRagdolColors[num].color[j].color.Length == 0)
                {
                    ccolor2.r = Random.Range(0f, 1f);
                    ccolor2.g = Random.Range(0f, 1f);
                    ccolor2.b = Random.Range(0f, 1f);
                }
                else
                {
                    ccolor2 = mainscript.s.randomRagdolColors[num].color[j].color[Random.Range(0, mainscript.s.randomRagdolColors[num].color[j].color.Length)].Evaluate(Random.Range(0f, 1f));
                }
                characters[selectedCharacter].ch.segments[j].Ccolor = ccolor2;
            }
        }
        Refresh(fromMultiplayer: true);
    }
    public void Refresh(bool fromMultiplayer)
    {
        // Setting refreshed first stops CheckOutfit even when the selection below is invalid.
        refreshed = true;
        // A selection that is out of range or null skips the visual changes but still runs the
        // distance, network and copy steps.
        if (selectedCharacter >= 0 && selectedCharacter < characters.Length && characters[selectedCharacter] != null)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                if (characters[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < characters[i].ch.renderers.Length; j++)
                {
                    characters[i].ch.renderers[j].enabled = false;
                }
            }
            for (int k = 0; k < characters[selectedCharacter].ch.renderers.Length; k++)
            {
                characters[selectedCharacter].ch.renderers[k].enabled = true;
            }
            for (int l = 0; l < characters[selectedCharacter].ch.segments.Length; l++)
            {
                // A segment is drawn when it cannot be disabled or is enabled.
                if (!characters[selectedCharacter].ch.segments[l].disableAble || characters[selectedCharacter].ch.segments[l].BEnabled)
                {
                    for (int m = 0; m < characters[selectedCharacter].ch.segments[l].Renderer.Length; m++)
                    {
                        // Each segment's material copy is made once from defMat and reused, so
                        // later refreshes only change its colour.
                        if (characters[selectedCharacter].ch.segments[l].currentMat == null)
                        {
                            characters[selectedCharacter].ch.segments[l].currentMat = new Material(characters[selectedCharacter].ch.segments[l].defMat);
                        }
                        // The sharedMaterials getter returns a copy of the array, so the edited
                        // array must be assigned back. materialSlotNums[m] gives the slot used by
                        // renderer m.
                        materials = characters[selectedCharacter].ch.segments[l].Renderer[m].sharedMaterials;
                        materials[characters[selectedCharacter].ch.segments[l].materialSlotNums[m]] = characters[selectedCharacter].ch.segments[l].currentMat;
                        characters[selectedCharacter].ch.segments[l].Renderer[m].sharedMaterials = materials;
                    }
                    characters[selectedCharacter].ch.segments[l].currentMat.color = characters[selectedCharacter].ch.segments[l].Ccolor;
                    continue;
                }
                for (int n = 0; n < characters[selectedCharacter].ch.segments[l].Renderer.Length; n++)
                {
                    materials = characters[selectedCharacter].ch.segments[l].Renderer[n].sharedMaterials;
                    // Hidden segments keep their renderer enabled and get defInvisible in their
                    // slot.
                    materials[characters[selectedCharacter].ch.segments[l].materialSlotNums[n]] = defInvisible;
                    characters[selectedCharacter].ch.segments[l].Renderer[n].sharedMaterials = materials;
                }
            }
        }
        // In the remote branch below, ReSetDistance runs after this, so received outfits end with
        // _Dist at 0.
        SetDistance();
        if (DataFromMenuScript.s != null && syncScript.IsConnected())
        {
            if (!fromMultiplayer)
            {
                SendForMulti();
            }
            else
            {
                ReSetDistance();
            }
        }
        if (copyTo != null)
        {
            // CopyFrom ends in Refresh on the copy, so a chain of copyTo links updates in turn.
            copyTo.CopyFrom(this);
        }
    }
    public void SendForMulti()
    {
        if (DataFromMenuScript.s != null && syncScript.IsConnected())
        {
            syncScript.s.SendPlayerOutfit(this);
        }
    }
    private void OnDestroy()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i] == null)
            {
                continue;
            }
            for (int j = 0; j < characters[i].ch.segments.Length; j++)
            {
                for (int k = 0; k < characters[i].ch.segments[j].Renderer.Length; k++)
                {
                    if (!(characters[i].ch.segments[j].Renderer[k] != null))
                    {
                        continue;
                    }
                    // Reading materials gives this renderer its own instances, which are destroyed
                    // here with the object.
                    Material[] materials = characters[i].ch.segments[j].Renderer[k].materials;
                    foreach (Material o in materials)
                    {
                        UnityEngine.Object.Destroy(o);
                    }
                }
            }
        }
    }
    public void SetDistance()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i] == null)
            {
                continue;
            }
            for (int j = 0; j < characters[i].ch.renderers.Length; j++)
            {
                // These are per-renderer material instances, so the value affects only this
                // object.
                Material[] materials = characters[i].ch.renderers[j].materials;
                foreach (Material material in materials)
                {
                    // VR uses VRdistance; otherwise distance is used.
                    material.SetFloat("_Dist", mainscript.IsVR() ? VRdistance : distance);
                }
            }
        }
    }
    public void ReSetDistance()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i] == null)
            {
                continue;
            }
            for (int j = 0; j < characters[i].ch.renderers.Length; j++)
            {
                Material[] materials = characters[i].ch.renderers[j].materials;
                foreach (Material material in materials)
                {
                    // Zero is written for outfits received from or copied for other players.
                    material.SetFloat("_Dist", 0f);
                }
            }
        }
    }
}
