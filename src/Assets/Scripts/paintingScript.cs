/*
 * Gives a renderer its own copy of defmat showing one texture from mainscript.s.paintings, chosen
 * once through paintingMain's non-repeating draw or uniformly at random.
 */
using UnityEngine;

public class paintingScript : MonoBehaviour
{
    public Renderer r;

    public Material defmat;

    public paintingMain main;
    public bool selected;

    public int index;
    public Material mat;

    public bool forceStart;

    private void Start()
    {
        if (forceStart)
            FStart();
    }

    /// <summary>
    /// Picks a painting only if none has been selected yet.
    /// </summary>
    public void FStart()
    {
        if (!selected)
        {
            RandomSelect();
        }
    }

    public void RandomSelect()
    {
        selected = true;
        if(main != null)
        {
            index = main.GetRandom();
        }
        else
        {
            index = Random.Range(0, mainscript.s.paintings.Count);
        }
        Refresh();
    }

    public void Refresh()
    {
        // An out-of-range index, such as a saved index after the list shrank, triggers a new
        // random pick.
        if (index < 0 || index > mainscript.s.paintings.Count - 1)
        {
            RandomSelect();
        }
        // The previous copy is destroyed before a new one is made, so repeated refreshes do not
        // pile up materials.
        if (mat != null)
            DestroyImmediate(mat);
        mat = new Material(defmat);
        mat.SetTexture("_MainTex", mainscript.s.paintings[index]);
        r.sharedMaterial = mat;
    }

    private void OnDestroy()
    {
        if (mat != null)
            DestroyImmediate(mat);
    }
}
