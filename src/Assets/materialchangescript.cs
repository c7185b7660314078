/*
 * On start, each child renderer whose shared material equals the first entry of a pair in
 * materialpairscript.m gets that pair's index-1 material, so m must already be set.
 */
using UnityEngine;

public class materialChangeScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        int i = 1;
        foreach (var item in GetComponentsInChildren<Renderer>())
        {
            for (int j = 0; j < materialpairscript.m.materials.Length; j++)
            {
                if (materialpairscript.m.materials[j].m[i])
                    if (materialpairscript.m.materials[j].m[0] == item.sharedMaterial)
                    {
                        item.sharedMaterial = materialpairscript.m.materials[j].m[i];
                        break;
                    }

            }

        }
    }
}
