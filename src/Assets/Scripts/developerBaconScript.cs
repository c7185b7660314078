/*
 * Registers each instance once in kaposztaleves.s.devBacons on Start and tints its name label by
 * its baconType. It then shows or hides its child objects according to
 * kaposztaleves.s.settings.bacon, and removes itself from the list when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class developerBaconScript : MonoBehaviour
{
    public enum baconType{building, tower};
    public GameObject[] g;
    public Text textCoord;
    public TextMeshPro textName;
    public baconType btype;

    void Start()
    {
        if(!kaposztaleves.s.devBacons.Contains(this)){
            kaposztaleves.s.devBacons.Add(this);
            // The enum value is used as an index, so devBaconTextColors needs an entry for
            // building (0) and tower (1).
            textName.color = mainscript.s.devBaconTextColors[(int)btype];
        }
        Show(kaposztaleves.s.settings.bacon);
    }

    public void Show(bool _show){
        if(g != null){
            for(int i = 0; i < g.Length; i++){
                g[i].SetActive(_show);
            }
        }
    }

    private void OnDestroy() {
        if(kaposztaleves.s.devBacons.Contains(this)){
            kaposztaleves.s.devBacons.Remove(this);
        }
    }
}
