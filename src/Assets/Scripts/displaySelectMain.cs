/*
 * Holds the static instance set in Awake and the list of display components that register
 * themselves. UpdDisplays pushes new settings to every registered entry in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class displaySelectMain : MonoBehaviour
{
    public static displaySelectMain s;
    public List<displaycameratestscript> camDisplays = new List<displaycameratestscript>();

    private void Awake() {
        s = this;
    }

    public void UpdDisplays(settingsscript.setting _settings){
        for(int i = 0; i < camDisplays.Count; i++){
            camDisplays[i].Upd(_settings);
        }
    }
}
