/*
 * Sends this part's color, identified by save id and slot index, to other players.
 */
using UnityEngine;

public class colorscript : MonoBehaviour {
    public tosaveitemscript tosave;
    public int idInTosave;
    public bool set;
    public Color color;

    public void SColor() {
        syncScript.s.SendSprayColor(tosave.idInSave, idInTosave, color);
    }
}
