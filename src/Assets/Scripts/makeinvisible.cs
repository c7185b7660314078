/*
 * When make is set, hides every renderer in R while the camera carrying this component renders,
 * then re-enables all of them after rendering whatever make is. PreRender and PostRender also
 * forward to each makeinvisible in parentScript, after dropping destroyed entries, so one camera
 * can drive linked scripts. seeRef is only notified before rendering.
 */
using UnityEngine;
using System.Collections.Generic;

public class makeinvisible : MonoBehaviour
{
    public List<Renderer> R;
    public bool make;
    public seeReflections seeRef;
    /// <summary>
    /// Linked scripts are called recursively after this one's own renderers are switched.
    /// </summary>
    public List<makeinvisible> parentScript = new List<makeinvisible>();

    void OnPreRender()
    {
        PreRender();
    }

    void OnPostRender()
    {
        PostRender();
    }

    public void PreRender()
    {
        if (seeRef != null)
        {
            Debug.Log("asd");
            seeRef.PreRender();
        }
        foreach (Renderer r in R)
        {
            r.enabled = !make;
        }
        CheckNull();
        foreach (makeinvisible mi in parentScript)
        {
            mi.PreRender();
        }
    }

    public void PostRender()
    {
        foreach (Renderer r in R)
        {
            r.enabled = true;
        }
        CheckNull();
        foreach (makeinvisible mi in parentScript)
        {
            mi.PostRender();
        }
    }

    public void CheckNull()
    {
        parentScript.RemoveAll(x => x == null);
    }
}
