/*
 * Around each render of the camera on this object, calls SetDistance on each registered outfit
 * script before rendering and ReSetDistance after. Add and remove calls are repeated on each
 * linked instance in same, so linked cameras share one set of outfits. Destroyed entries are
 * removed from the list as it is walked.
 */
using System.Collections.Generic;
using UnityEngine;

public class setsubshaderplayercamscript : MonoBehaviour
{
    public List<playermodeloutfitscript> script;

    public List<setsubshaderplayercamscript> same = new List<setsubshaderplayercamscript>();

    public void AddStuff(playermodeloutfitscript _stuff)
    {
        script.Add(_stuff);
        foreach (setsubshaderplayercamscript s in same)
        {
            s.script.Add(_stuff);
        }
    }

    public void RemoveStuff(playermodeloutfitscript _stuff)
    {
        script.Remove(_stuff);
        foreach (setsubshaderplayercamscript s in same)
        {
            s.script.Remove(_stuff);
        }
    }

    private void OnPreRender()
    {
        Set(true);
    }

    private void OnPostRender()
    {
        Set(false);
    }

    /// <summary>
    /// When an entry is removed, i goes back one so the element that moved into that slot is still
    /// handled.
    /// </summary>
    private void Set(bool _set)
    {
        for (int i = 0; i < script.Count; i++)
        {
            if (script[i] == null)
            {
                script.RemoveAt(i);
                i--;
            }
            else
            {
                if(_set)
                    script[i].SetDistance();
                else
                    script[i].ReSetDistance();
            }
        }
    }
}
