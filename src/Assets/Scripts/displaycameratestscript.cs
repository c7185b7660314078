/*
 * Routes cameras or canvases to a monitor chosen in the settings. Each instance registers once in
 * displaySelectMain.s.camDisplays, retrying every frame from Update until menuhandler.isStarted()
 * is true, and applies settingsscript.s.S when it registers. Later changes arrive through
 * displaySelectMain.UpdDisplays calling Upd. Canvases and main cameras follow IMainDisplay; other
 * cameras follow IHiddenCamDisplay and pick a viewport rect depending on whether both settings
 * name the same display.
 */
using System.Collections.Generic;
using UnityEngine;

public class displaycameratestscript : MonoBehaviour
{
    public Camera[] cam;
    public Canvas[] canv;
    public bool mainCam;
    public bool isCanvas;
    public bool useRect;
    public Rect MainRect;
    public Rect SecondaryRect;

    public bool addedToList;

    private void OnEnable() {
        AddToList();
    }

    public void AddToList(){
        // Returns early until menuhandler.isStarted() is true, and again once registered.
        // addedToList only becomes true when this call adds the entry, so if the entry was already
        // in the list, Update keeps re-entering this method.
        if(addedToList || !menuhandler.isStarted()) return;
        if(!displaySelectMain.s.camDisplays.Contains(this)){
            displaySelectMain.s.camDisplays.Add(this);
            addedToList = true;
        }
        if(settingsscript.s != null){
            Upd(settingsscript.s.S);
        }
    }
    private void Update() {
        AddToList();
    }

    private void OnDestroy() {
        // Skips list work while the scene is being unloaded.
        if(!gameObject.scene.isLoaded){
            return;
        }
        if(displaySelectMain.s.camDisplays.Contains(this)){
            displaySelectMain.s.camDisplays.Remove(this);
        }
    }

    public void Upd(settingsscript.setting _settings){
        if(isCanvas){
            for(int i = 0; i < canv.Length; i++){
                // Canvases only follow the main display. The index is clamped to 0 to 7, so a
                // setting of 9 targets display 7.
                canv[i].targetDisplay = Mathf.Clamp(_settings.IMainDisplay, 0, 7);                
            }
            return;
        }
        for(int i = 0; i < cam.Length; i++){
            Upd(i, _settings);
        }
    }

    public void Upd(int _i, settingsscript.setting _settings){
        if(mainCam){
            // Only indices above 0 that are within the connected display count are activated,
            // because display 0 is active by default in Unity. Out-of-range values are not
            // activated, but they are still clamped for targetDisplay below.
            if(_settings.IMainDisplay > 0 && _settings.IMainDisplay < Display.displays.Length){
                Display.displays[_settings.IMainDisplay].Activate();
            }
            if(_i >= 0 && _i < cam.Length){
                cam[_i].targetDisplay = Mathf.Clamp(_settings.IMainDisplay, 0, 7);
            }
        }else{
            if(_settings.IHiddenCamDisplay > 0 && _settings.IHiddenCamDisplay < Display.displays.Length){
                Display.displays[_settings.IHiddenCamDisplay].Activate();
            }
            if(_i >= 0 && _i < cam.Length){
                cam[_i].targetDisplay = Mathf.Clamp(_settings.IHiddenCamDisplay, 0, 7);
            }

            // A hidden camera sharing the main display gets MainRect; on its own display it gets
            // SecondaryRect. Rects only change when useRect is set.
            if(_settings.IHiddenCamDisplay == _settings.IMainDisplay){
                if(useRect && _i >= 0 && _i < cam.Length){
                    cam[_i].rect = MainRect;
                }
            }else{
                if(useRect && _i >= 0 && _i < cam.Length){
                    cam[_i].rect = SecondaryRect;
                }
            }
        }
    }
}
