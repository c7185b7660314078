/*
 * Fills a TMP_Dropdown according to dtype and relays user changes to whichever settings components
 * are assigned. FStart builds the options for each type: screen resolutions with the current one
 * preselected, display numbers, fixed strings, or available maps. The none type is added to
 * ls.l.dropdowns when it has word ids. Upd rebuilds the fullscreen entries and the word-based
 * entries from ls.l.g while keeping the selected index. Changed rebuilds linked dropdowns and then
 * notifies settingsscript, settingsplayercustomscript and gamemodesettingsscript when they are
 * set.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class dropdownsetting : MonoBehaviour
{
    public enum dropdowntype{none, resolution, fullscreen, screen, strings, maps};
    public bool forceChangeRes;
    public settingsscript setting;
    public settingsplayercustomscript settingPlayer;
    public gamemodesettingsscript gsetting;
    public bool useDefInt;
    public int defInt;
    public bool defFirstOrLast;
    public TMP_Dropdown dropdown;
    /// <summary>
    /// Each value is cast to ls.w and passed to ls.l.g in Upd. An empty array makes Upd leave the
    /// options as they are, except for the fullscreen entries.
    /// </summary>
    public int[] words;
    public string[] stringWords;
    public dropdowntype dtype;
    /// <summary>
    /// True only while Upd rebuilds options, so Changed ignores events raised during the rebuild.
    /// </summary>
    bool noChange;
    public dropdownsetting[] refreshWhenChange;
    /// <summary>
    /// Index of the resolution that matches the current width, height and refresh rate, or -1 when
    /// none matches.
    /// </summary>
    int resSelected;

    private List<string> options = new List<string>();

    public void FStart()
    {
        AddToList();
        // Reset on every call so that a match from an earlier list is not reused.
        resSelected = -1;
        switch(dtype){
            case dropdowntype.none:
            if(words.Length != 0){
                if(!ls.l.dropdowns.Contains(this)){
                    ls.l.dropdowns.Add(this);
                }
            }
            break;
            case dropdowntype.resolution:
                options.Clear();
                dropdown.ClearOptions();
                for(int i = 0; i < Screen.resolutions.Length; i++){
                    options.Add(Screen.resolutions[i].width.ToString() + " " + ls.l.g(ls.w.multiply) + " " + Screen.resolutions[i].height.ToString() + " " + Screen.resolutions[i].refreshRate.ToString() + ls.l.g(ls.w.hz));

                    // An entry counts as current only when width, height and refresh rate all
                    // match. With no match nothing is preselected and the dropdown keeps its old
                    // index.
                    if(Screen.resolutions[i].width == Screen.width && Screen.resolutions[i].height == Screen.height){
                        if(Screen.resolutions[i].refreshRate == Screen.currentResolution.refreshRate){
                            resSelected = i;
                        }
                    }
                }
                dropdown.AddOptions(options);
                Debug.Log("CLOG resolution dropdown res selected: " + resSelected.ToString() + " , length: " + Screen.resolutions.Length + " current: " + Screen.currentResolution.width + "x" + Screen.currentResolution.height + "," + Screen.currentResolution.refreshRate + "hz");
                if(resSelected != -1){
                    dropdown.SetValueWithoutNotify(resSelected);
                }
            break;
            case dropdowntype.screen:
                options.Clear();
                dropdown.ClearOptions();
                // The editor lists eight entries labelled 1 to 8 regardless of hardware; a build
                // lists one entry per connected display. Option index i stands for display i.
                if(Application.isEditor){
                    for(int i = 0; i < 8; i++){
                        options.Add((i + 1).ToString());
                    }
                }else{
                    for(int i = 0; i < Display.displays.Length; i++){
                        options.Add((i + 1).ToString());
                    }
                }
                dropdown.AddOptions(options);
            break;
            case dropdowntype.strings:
                options.Clear();
                dropdown.ClearOptions();
                for(int i = 0; i < stringWords.Length; i++){
                    options.Add(stringWords[i]);
                }
                dropdown.AddOptions(options);
                break;
            case dropdowntype.maps:
                options.Clear();
                dropdown.ClearOptions();
                // menuhandler.s.allMaps is refreshed before reading, and the selection comes from
                // the index of the map named in gamemodesettingsscript.s.S.map.map.
                menuhandler.s.UpdMaps();
                for(int i = 0; i < menuhandler.s.allMaps.Count; i++){
                    options.Add(menuhandler.s.allMaps[i].mapSave.mapName);
                }
                dropdown.AddOptions(options);
                dropdown.SetValueWithoutNotify(Mathf.Clamp(menuhandler.s.MapIndexFromName(gamemodesettingsscript.s.S.map.map), 0, dropdown.options.Count));
                break;
        }
        // Upd runs last so that word-based labels are rebuilt around the value chosen above.
        Upd();
    }

    public void AddToList(){
        if(dtype == dropdowntype.none){
            if(words != null && words.Length != 0){
                if(!ls.l.dropdowns.Contains(this)){
                    ls.l.dropdowns.Add(this);
                }
            }
        }
    }

    private void OnEnable() {
        // Does nothing until menuhandler.isStarted() is true, so enabling this earlier leaves the
        // options as they were.
        if(!menuhandler.isStarted()) return;
        AddToList();
        Upd();
    }
    
    private void OnDestroy() {
        if(!gameObject.scene.isLoaded){
            return;
        }
        if(ls.l.dropdowns.Contains(this)){
            ls.l.dropdowns.Remove(this);
        }
    }

    public void Upd()
    {
        noChange = true;
        // The index is read before ClearOptions and written back without notification, so
        // rebuilding the labels keeps the selection.
        int value = dropdown.value;
        // Fullscreen has four fixed entries in this order: index 0 is fullscreen window, 1
        // maximized, 2 exclusive and 3 windowed.
        if(dtype == dropdowntype.fullscreen){
            options.Clear();
            dropdown.ClearOptions();
            options.Add(ls.l.g(ls.w.fullscreenwindow));
            options.Add(ls.l.g(ls.w.maximizedwindow));
            options.Add(ls.l.g(ls.w.exclusivefullscreen));
            options.Add(ls.l.g(ls.w.windowed));
            dropdown.AddOptions(options);
            dropdown.SetValueWithoutNotify(value);
        }
        // Without word ids the method stops here. noChange must be cleared on this path too, or
        // Changed would stay blocked.
        if(words.Length < 1){
            noChange = false;
            return;
        }
        dropdown.ClearOptions();
        options.Clear();
        for(int i = 0; i < words.Length; i++){
            options.Add(ls.l.g((ls.w)words[i]));
        }
        dropdown.AddOptions(options);
        dropdown.SetValueWithoutNotify(value);
        noChange = false;
    }

    public void Changed()
    {
        if(noChange){
            return;
        }
        // Linked dropdowns are rebuilt through FStart before any settings component is notified.
        for(int i = 0; i < refreshWhenChange.Length; i++){
            refreshWhenChange[i].FStart();
        }
        if(setting != null){
            // The force flag is set before OnChangedAnything so that call can see it.
            if(forceChangeRes){
                setting.forceChangeRes = true;
            }
            setting.OnChangedAnything();
        }
        if(settingPlayer != null){
            settingPlayer.DropDownUpd();
        }
        if(gsetting != null){
            gsetting.OnChangedAnything();
        }
    }

    public void SetValueWithoutNotify(int _i){
        // FStart builds the full option list first so the index lands on the right entry. Upd then
        // rebuilds the word labels while keeping that index.
        FStart();
        dropdown.SetValueWithoutNotify(_i);
        Upd();
    }

    public void ResetToDefault(){
        // Resolution has no stored default; FStart reselects the entry matching the current
        // screen.
        if(dtype == dropdowntype.resolution){
            Debug.Log("CLOG Reseted Resolution, current: " + Screen.currentResolution.width + "x" + Screen.currentResolution.height + "," + Screen.currentResolution.refreshRate + "hz");
            FStart();
            return;
        }
        // Every path sets the value without notification, so Changed does not run during a reset.
        // With defFirstOrLast false and four options, the last index is 3.
        if(useDefInt){
            dropdown.SetValueWithoutNotify(defInt);
        }else{
            if(defFirstOrLast){
                dropdown.SetValueWithoutNotify(0);
            }else{
                dropdown.SetValueWithoutNotify(dropdown.options.Count - 1);
            }
        }
    }
}
