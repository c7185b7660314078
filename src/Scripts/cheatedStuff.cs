/*
 * Marks an object so it is registered in kaposztaleves.s.cheatedStuffs on Start. Delete destroys
 * it after first asking connected peers to remove the saved item by its save id, and it ignores
 * any exception.
 */
using UnityEngine;

public class cheatedStuff : MonoBehaviour
{
    public bool lekert;
    private void Start()
    {
        kaposztaleves.s.cheatedStuffs.Add(this);
    }


    public void Delete() {
        try {
            if (syncScript.IsConnected()) {
                tosaveitemscript tosave = GetComponent<tosaveitemscript>();
                if (tosave != null)
                    syncScript.s.SendRemoveItem(tosave.idInSave);
            }
            Destroy(gameObject);
        } catch {
        }
    }
}
