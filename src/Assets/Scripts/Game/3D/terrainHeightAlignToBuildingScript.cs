/*
 * Hides the first Renderer on this object or its children, inactive ones included, at start.
 */
using UnityEngine;

public class terrainHeightAlignToBuildingScript : MonoBehaviour
{
    void Start()
    {
       FStart(); 
    }

    public void FStart()
    {
        var r = GetComponentInChildren<Renderer>(true);
        if(r!=null)
        {
            r.enabled=false;
        }
    }
}
