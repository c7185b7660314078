/*
 * Swaps a renderer's shared materials between the grass-on and grass-off arrays held on
 * mainscript. Once started, an instance joins a shared list so its Upd can be called again when
 * the grass setting changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrassMaterialRemoveScript : MonoBehaviour
{
    public bool manualStart;

    public Renderer R;
    private bool started;

    void Start()
    {
        if (manualStart)
        {
            FStart();
        }
    }
    /// <summary>
    /// The started flag makes repeated calls do nothing, so the instance is added to the shared
    /// list only once.
    /// </summary>
    public void FStart()
    {
        if (started)
        {
            return;
        }
        started = true;
        mainscript.s.GrassMaterialRemoveList.Add(this);
        Upd(settingsscript.s.S.BGrass);
    }
    void OnDestroy()
    {
        if (mainscript.s.GrassMaterialRemoveList.Contains(this))
        {
            mainscript.s.GrassMaterialRemoveList.Remove(this);
        }
    }
    public void Upd(bool grassEnable)
    {
        if (!started)
        {
            return;
        }
        if (grassEnable)
        {
            R.sharedMaterials = mainscript.s.MsGrassOn;
            return;
        }
        R.sharedMaterials = mainscript.s.MsGrassOff;
    }
}
