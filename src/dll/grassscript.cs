/*
 * Adds the object to mainscript's grass list, makes it active only when the grass setting is on,
 * and removes it from the list on destroy.
 */
using UnityEngine;

public class grassscript : MonoBehaviour
{
    void Start()
    {
        mainscript.s.Grasss.Add(gameObject);
        gameObject.SetActive(settingsscript.s.S.BGrass);
    }
    void OnDestroy()
    {
        if (mainscript.s.Grasss.Contains(gameObject))
        {
            mainscript.s.Grasss.Remove(gameObject);
        }
    }
}
