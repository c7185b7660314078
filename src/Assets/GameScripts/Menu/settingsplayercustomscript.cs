/*
 * Runs the character-customisation menu, with per-segment colour (hue, brightness, saturation) and
 * enable flags for each character and both players. outfitToSave holds the editable data and is
 * read from and written to "outfit.tldc" with BinaryFormatter. Reading is limited to the three
 * nested classes and their arrays by OutfitBinder. OnEnable places the preview camera rig, then
 * loads the file, builds one button per segment of the selected character and refreshes the
 * preview model outfit. Slider, button and toggle handlers write into outfitToSave and then push
 * colours into the preview's segment data. OnDisable saves the file and applies the player-one
 * data to every registered player model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

public class settingsplayercustomscript : MonoBehaviour
{

    /// <summary>
    /// Colour values are stored in the 0 to 1 range. The sliders show them multiplied by 100.
    /// </summary>
    [Serializable]
    public class Value
    {
        public bool enabled;
        public float color;
        public float brightness;
        public float saturation;
    }

    [Serializable]
    public class Character
    {
        /// <summary>
        /// ColorChange sets this to true whenever player-one data is written. LoadSettings sets a
        /// character back to its model defaults only while this is false.
        /// </summary>
        public bool noReset;
        public Value[] segments;
    }

    [Serializable]
    public class outfitclass
    {
        public int enabledCharacter;
        public int selectedCharacter;
        public Character[] player1Characters;
        public Character[] player2Characters;
    }

    /// <summary>
    /// Maps each type name in the file to one of five allowed types by exact FullName. Any other
    /// name throws, so Deserialize fails and LoadSettings falls into its catch.
    /// </summary>
    private sealed class OutfitBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type[] allowed = { typeof(outfitclass), typeof(Character), typeof(Value), typeof(Character[]), typeof(Value[]) };
            foreach (Type t in allowed)
            {
                if (t.FullName == typeName)
                    return t;
            }
            throw new SerializationException("Unexpected type in outfit file: " + typeName);
        }
    }

    public Transform camStuff;
    public RectTransform camStuffPlaceInVR;
    public GameObject[] showInVR;
    public GameObject[] dontShowInVR;
    public Camera cam;
    public playermodeloutfitscript player2;
    public GameObject Screen;
    public slidersettingscript ColorSlider;
    public slidersettingscript BrightnessSlider;
    public slidersettingscript SaturationSlider;
    public Color defButtonColor;
    public Color selectedButtonColor;
    public playermodeloutfitscript outfit;
    public List<playermodeloutfitscript> player1 = new List<playermodeloutfitscript>();
    public Image brightnessImage;
    public Image saturationImageColor;
    public Image saturationImageGray;

    /// <summary>
    /// False means player-one data is being edited and true means player-two data. It picks which
    /// array ColorChange and PressedColor use.
    /// </summary>
    public bool playerSelected;
    /// <summary>
    /// Index of the segment whose colour the sliders currently show.
    /// </summary>
    public int selected;
    public dropdownsetting dropdownPlayerModel;
    public dropdownsetting dropdownCharacter;

    public outfitclass outfitToSave;
    private string filename = "outfit";
    private string kit = ".tldc";

    float temp1;
    float temp2;
    float temp3;

    public Gradient colorSliderGradient;
    public Gradient brightnessSliderGradient;

    public float R;
    public float G;
    public float B;

    Color color2;
    Color color3;
    float saturationValue;

    public List<Button> buttons = new List<Button>();
    public RectTransform buttonPrefab;
    public RectTransform scroll;
    public Text playerText;




    /// <summary>
    /// Loads the chosen segment's stored values from the player being edited and moves the sliders
    /// to them ×100, so a stored 0.35 shows as 35. The preview images are then updated and the
    /// dropdowns are set to match the data.
    /// </summary>
    public void PressedColor(int _i)
    {
        Debug.Log("PressedColo: " + _i.ToString());
        selected = _i;

        if (playerSelected)
        {
            temp1 = outfitToSave.player2Characters[outfitToSave.selectedCharacter].segments[selected].color;
            temp2 = outfitToSave.player2Characters[outfitToSave.selectedCharacter].segments[selected].brightness;
            temp3 = outfitToSave.player2Characters[outfitToSave.selectedCharacter].segments[selected].saturation;

        }
        else
        {
            temp1 = outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[selected].color;
            temp2 = outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[selected].brightness;
            temp3 = outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[selected].saturation;
        }
        ColorSlider.ChangeWithoutNotify(temp1 * 100f);
        BrightnessSlider.ChangeWithoutNotify(temp2 * 100f);
        SaturationSlider.ChangeWithoutNotify(temp3 * 100f);
        GetColor(true, temp1, temp2, temp3);

        dropdownPlayerModel.SetValueWithoutNotify(outfitToSave.enabledCharacter);
        dropdownCharacter.SetValueWithoutNotify(outfitToSave.selectedCharacter);

    }

    public void PressedToggle()
    {

        // Toggle states are read by segment index, so this relies on buttons having been built by
        // UpdButtons for the same character. Non-disableable segments are skipped and keep their
        // state.
        for (int i = 0; i < outfit.characters[outfitToSave.selectedCharacter].ch.segments.Length; i++)
        {
            if (outfit.characters[outfitToSave.selectedCharacter].ch.segments[i].disableAble)
            {
                outfit.characters[outfitToSave.selectedCharacter].ch.segments[i].BEnabled = buttons[i].GetComponentInChildren<Toggle>(true).isOn;
                outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[i].enabled = outfit.characters[outfitToSave.selectedCharacter].ch.segments[i].BEnabled;
            }
        }

        outfit.selectedCharacter = outfitToSave.selectedCharacter;
        CheckPlayer1();
        foreach (playermodeloutfitscript p in player1)
        {
            p.selectedCharacter = outfit.selectedCharacter;
        }

        outfit.refresh = true;
    }

    /// <summary>
    /// Turns slider positions from 0–100 back into 0–1. For example, 50 becomes 0.5.
    /// </summary>
    public void SlidersChanged()
    {
        ColorChange(outfitToSave.selectedCharacter, selected, ColorSlider.value * 0.01f, BrightnessSlider.value * 0.01f, SaturationSlider.value * 0.01f);
    }

    /// <summary>
    /// Writes the values into the edited player's data, then sets the preview segment colour. The
    /// preview images are refreshed only when _character is the selected character. Each call sets
    /// the preview model and every registered player-one model to the selected character and flags
    /// the preview for a refresh.
    /// </summary>
    public void ColorChange(int _character, int _segment, float _v1, float _v2, float _v3)
    {

        if (playerSelected)
        {
            outfitToSave.player2Characters[_character].segments[_segment].color = _v1;
            outfitToSave.player2Characters[_character].segments[_segment].brightness = _v2;
            outfitToSave.player2Characters[_character].segments[_segment].saturation = _v3;
        }
        else
        {
            // Any player-one change marks the character as edited, so LoadSettings will not reset
            // it to defaults.
            outfitToSave.player1Characters[_character].noReset = true;
            outfitToSave.player1Characters[_character].segments[_segment].color = _v1;
            outfitToSave.player1Characters[_character].segments[_segment].brightness = _v2;
            outfitToSave.player1Characters[_character].segments[_segment].saturation = _v3;
        }

        outfit.characters[_character].ch.segments[_segment].Ccolor = GetColor(_character==outfitToSave.selectedCharacter, _v1, _v2, _v3);

        outfit.selectedCharacter = outfitToSave.selectedCharacter;
        CheckPlayer1();
        foreach (playermodeloutfitscript p in player1)
        {
            p.selectedCharacter = outfit.selectedCharacter;
        }

        outfit.refresh = true;


    }

    /// <summary>
    /// _v1 is hue, _v2 brightness and _v3 saturation, and the result is HSVToRGB(hue, saturation,
    /// brightness). For example, hue 0, saturation 1, brightness 0.5 gives red at half strength,
    /// (0.5, 0, 0). With _changeSlider set, the brightness strip shows the colour at full value,
    /// the saturation strip shows it at full saturation, and the grey strip goes from black towards
    /// white by brightness.
    /// </summary>
    public Color GetColor(bool _changeSlider, float _v1, float _v2, float _v3)
    {
        if (_changeSlider)
        {
            brightnessImage.color = Color.HSVToRGB(_v1, _v3, 1);
            saturationImageColor.color = Color.HSVToRGB(_v1, 1, _v2);
            saturationImageGray.color = Color.Lerp(Color.black, Color.white, _v2);
        }
        return Color.HSVToRGB(_v1, _v3, _v2);
    }

    public void PressedOpenClose()
    {
    }

    void OnEnable()
    {
        camStuff.gameObject.SetActive(true);
        // The rig is detached so its position and scale are set in world space, then parented back
        // under this object.
        camStuff.parent = null;

        if (mainscript.IsVR())
        {
            cam.enabled = false;
            camStuff.position = camStuffPlaceInVR.position;
            // In VR the rig takes the world position and the uniform world-space height scale of
            // the placeholder RectTransform.
            camStuff.localScale = camStuffPlaceInVR.lossyScale.y * Vector3.one;
            foreach(GameObject g in showInVR)
                g.SetActive(true);
            foreach (GameObject g in dontShowInVR)
                g.SetActive(false);
        }
        else
        {
            cam.enabled = true;
            // Outside VR the rig is placed 500 world units along +Z from this object and seen
            // through cam.
            camStuff.position = transform.position + Vector3.forward * 500;
            camStuff.localScale = Vector3.one;
            foreach (GameObject g in showInVR)
                g.SetActive(false);
            foreach (GameObject g in dontShowInVR)
                g.SetActive(true);
        }
        camStuff.parent = transform;


        Upd();
    }

    public void DropDownUpd()
    {
        // Segment counts differ between characters, so the buttons are rebuilt after the selection
        // changes, and before Refresh, which indexes segments by button.
        outfitToSave.enabledCharacter = dropdownPlayerModel.dropdown.value;
        outfitToSave.selectedCharacter = dropdownCharacter.dropdown.value;
        UpdButtons();
        Refresh();
    }
    public void Upd()
    {
        LoadSettings();

        UpdButtons();

        Refresh();
    }
    /// <summary>
    /// Deletes the previous buttons and makes one clone of the hidden template for each segment of
    /// the selected character. Each clone keeps the template's parent and starts at the template's
    /// position.
    /// </summary>
    private void UpdButtons()
    {
        buttonPrefab.gameObject.SetActive(false);
        while (buttons.Count > 0)
        {
            if (buttons[0] != null)
            {
                Destroy(buttons[0].gameObject);
            }
            buttons.RemoveAt(0);
        }

        int usedC = outfit.characters[outfitToSave.selectedCharacter].ch.segments.Length;
        // The content height covers half the buttons plus one, at 1.25 button heights each. For 5
        // segments this is 7 × h × 0.625 = 4.375 button heights.
        scroll.sizeDelta = new Vector2(scroll.sizeDelta.x, (usedC + 2) * buttonPrefab.sizeDelta.y * 1.25f * 0.5f);

        int usedOnFirstRow;
        // The first group gets the larger half. For 5 segments, buttons 0–2 stack downward at
        // offsets 0, −1.25h and −2.5h, and buttons 3–4 start again at the top, shifted 1.4 button
        // widths to the right.
        if (usedC % 2 == 0)
        {
            usedOnFirstRow = usedC / 2;
        }
        else
        {
            usedOnFirstRow = usedC / 2 + 1;
        }

        for (int i = 0; i < usedC; i++)
        {
            RectTransform bt = Instantiate(buttonPrefab.gameObject, buttonPrefab.transform.position, buttonPrefab.transform.rotation, buttonPrefab.transform.parent).GetComponent<RectTransform>();
            bt.gameObject.SetActive(true);
            if (i < usedOnFirstRow)
            {
                bt.anchoredPosition += new Vector2(0, -buttonPrefab.sizeDelta.y * i * 1.25f);
            }
            else
            {
                bt.anchoredPosition += new Vector2(buttonPrefab.sizeDelta.x * 1.4f, -buttonPrefab.sizeDelta.y * (i-usedOnFirstRow) * 1.25f);
            }

            bt.GetComponentInChildren<togglesetting>(true).gameObject.SetActive(outfit.characters[outfitToSave.selectedCharacter].ch.segments[i].disableAble);

            // The toggle is hidden for a segment that cannot be disabled, and its state is forced
            // on there.
            bt.GetComponentInChildren<togglesetting>(true).ChangeWithoutNotify(outfit.characters[outfitToSave.selectedCharacter].ch.segments[i].BEnabled || !outfit.characters[outfitToSave.selectedCharacter].ch.segments[i].disableAble);

            // A languageName of zero or less shows the segment's plain name and turns off
            // languagetext. Otherwise languagetext is enabled and given the value in W.
            if(outfit.characters[outfitToSave.selectedCharacter].ch.segments[i].languageName <= 0)
            {
                bt.GetComponent<languagetext>().enabled = false;
                bt.GetComponentInChildren<TextMeshProUGUI>().text = outfit.characters[outfitToSave.selectedCharacter].ch.segments[i].name;
            }
            else
            {
                bt.GetComponent<languagetext>().enabled = true;
                bt.GetComponent<languagetext>().W = outfit.characters[outfitToSave.selectedCharacter].ch.segments[i].languageName;
            }

            buttons.Add(bt.GetComponent<Button>());
            // The index is copied per iteration. Otherwise every listener would capture the shared
            // loop variable and receive usedC once the loop ends.
            int tempI = i;
            buttons[buttons.Count - 1].onClick.AddListener(delegate { PressedColor(tempI); });
        }
    }

    void OnDisable()
    {
        camStuff.gameObject.SetActive(false);
        // SaveSettings also runs ApplyToPlayer, so closing the menu pushes the edited outfit to
        // the player models.
        SaveSettings();
    }
    public void PressedReset()
    {
        // Reset acts only on player-one data. With player two selected, only Refresh runs.
        if (!playerSelected)
        {
            ResetOutfit(outfitToSave.selectedCharacter);
        }

        Refresh();
    }

    /// <summary>
    /// Sets the character's preview segments to their default colour and enabled state, and writes
    /// the same into player-one data. playerSelected is forced to false for the loop so ColorChange
    /// writes to player one, then restored.
    /// </summary>
    private void ResetOutfit(int _i)
    {
        bool prevPlayerSelected = playerSelected;
        playerSelected = false;
        for (int i = 0; i < outfit.characters[_i].ch.segments.Length; i++)
        {
            outfit.characters[_i].ch.segments[i].Ccolor = outfit.characters[_i].ch.segments[i].defColor;
            outfit.characters[_i].ch.segments[i].BEnabled = outfit.characters[_i].ch.segments[i].defEnabled;
            outfitToSave.player1Characters[_i].segments[i].enabled = outfit.characters[_i].ch.segments[i].defEnabled;

            float v1, v2, v3;
            // RGBToHSV gives hue, saturation, value. They are passed as (v1, v3, v2) to match
            // ColorChange's order of hue, brightness, saturation.
            Color.RGBToHSV(outfit.characters[_i].ch.segments[i].defColor, out v1, out v2, out v3);

            ColorChange(_i, i, v1, v3, v2);
        }
        playerSelected = prevPlayerSelected;
    }

    /// <summary>
    /// True only when both saved arrays exist, have one entry per model character, and each entry
    /// has exactly as many segments as that character's model. The later loops index by these
    /// counts.
    /// </summary>
    private bool OutfitMatchesModels()
    {
        if (outfitToSave.player1Characters == null || outfitToSave.player2Characters == null)
            return false;
        if (outfitToSave.player1Characters.Length != outfit.characters.Length || outfitToSave.player2Characters.Length != outfit.characters.Length)
            return false;
        for (int i = 0; i < outfit.characters.Length; i++)
        {
            int len = outfit.characters[i].ch.segments.Length;
            Character c1 = outfitToSave.player1Characters[i];
            Character c2 = outfitToSave.player2Characters[i];
            if (c1 == null || c2 == null || c1.segments == null || c2.segments == null || c1.segments.Length != len || c2.segments.Length != len)
                return false;
        }
        return true;
    }

    public void SwitchPlayer()
    {
        SwitchToPlayer(!playerSelected);
    }

    public void SwitchToPlayer(bool _player2)
    {
        playerSelected = _player2;
        Refresh();
    }

    public void SaveSettings()
    {
        // The same path is used for loading. FileMode.Create replaces any existing file.
        string destination = pathscript.path() + "/" + filename + kit;
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = new FileStream(destination, FileMode.Create);
            bf.Serialize(file, outfitToSave);
            file.Close();
            Debug.Log("CLOG settingsplayercustomscript SaveSettings (saved): " + destination);
        }
        catch
        {
            Debug.Log("CLOG settingsplayercustomscript SaveSettings ERROR (couldn't save): " + destination);
        }

        // This runs whether or not the write succeeded.
        ApplyToPlayer();
    }
    public void LoadSettings()
    {
        string destination = pathscript.path() + "/" + filename + kit;
        Debug.Log("CLOG settingsplayercustomscript LoadSettings: " + destination);
        if (File.Exists(destination))
        {
            Debug.Log("CLOG settingsplayercustomscript exists");
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new OutfitBinder();
                FileStream file = new FileStream(destination, FileMode.Open);
                // A root object of any other allowed type makes the "as" cast return null, and the
                // null check below handles that.
                outfitToSave = bf.Deserialize(file) as outfitclass;
                file.Close();
            }
            catch
            {
                Debug.Log("CLOG settingsplayercustomscript catch");
                FullReset();
            }
        }
        else
        {
            Debug.Log("settingsplayercustomscript file not exists: " + destination);
            FullReset();
        }

        // The checks run in order: failed read, null result, then a shape that does not match the
        // current models. Each failure rebuilds the data with FullReset.
        if(outfitToSave == null)
        {
            FullReset();
        }
        if (!OutfitMatchesModels())
        {
            FullReset();
        }
        // Characters not marked noReset get the model defaults. Since ResetOutfit goes through
        // ColorChange, which sets noReset, each reset character is marked and will not be reset
        // again.
        for (int i = 0; i < outfitToSave.player1Characters.Length; i++)
        {
            if (!outfitToSave.player1Characters[i].noReset)
            {
                ResetOutfit(i);
            }
        }

        ApplyToPlayer();
    }

    /// <summary>
    /// Builds empty data sized to the current models, with every Value at false and 0. The
    /// dropdowns are reset first so their default values become enabledCharacter and
    /// selectedCharacter. Player-one data then gets model defaults through ResetOutfit, and
    /// player-two data stays at zero.
    /// </summary>
    public void FullReset()
    {
        dropdownPlayerModel.ResetToDefault();
        dropdownCharacter.ResetToDefault();
        outfitToSave = new outfitclass();
        outfitToSave.player1Characters = new Character[outfit.characters.Length];
        outfitToSave.player2Characters = new Character[outfit.characters.Length];
        for (int i = 0; i < outfitToSave.player1Characters.Length; i++)
        {
            outfitToSave.player1Characters[i] = new Character();
            outfitToSave.player1Characters[i].segments = new Value[outfit.characters[i].ch.segments.Length];
            outfitToSave.player2Characters[i] = new Character();
            outfitToSave.player2Characters[i].segments = new Value[outfit.characters[i].ch.segments.Length];
            for (int j = 0; j < outfitToSave.player1Characters[i].segments.Length; j++)
            {
                outfitToSave.player1Characters[i].segments[j] = new Value();
                outfitToSave.player2Characters[i].segments[j] = new Value();
            }
        }
        outfitToSave.enabledCharacter = dropdownPlayerModel.dropdown.value;
        outfitToSave.selectedCharacter = dropdownCharacter.dropdown.value;
        for (int i = 0; i < outfit.characters.Length; i++)
        {
            ResetOutfit(i);
        }

    }

    public void ApplyToPlayer()
    {
        Debug.Log("ApplyToPlayer");
        CheckPlayer1();
        foreach(playermodeloutfitscript t in player1)
        {
            // Each model is checked on its own, because its character array may be shorter than
            // outfitToSave or have empty slots. A model that fails is still switched to the index
            // and refreshed.
            if (outfitToSave.selectedCharacter >= 0 && outfitToSave.selectedCharacter < t.characters.Length && t.characters[outfitToSave.selectedCharacter] != null)
            {
                for (int i = 0; i < t.characters[outfitToSave.selectedCharacter].ch.segments.Length; i++)
                {
                    t.characters[outfitToSave.selectedCharacter].ch.segments[i].BEnabled = outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[i].enabled;
                    t.characters[outfitToSave.selectedCharacter].ch.segments[i].Ccolor = GetColor(false, outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[i].color, outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[i].brightness, outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[i].saturation);
                }
            }
            t.selectedCharacter = outfitToSave.selectedCharacter;
            t.Refresh(false);
        }
        if (player2 != null)
        {
            player2.Refresh(false);
        }
    }

    /// <summary>
    /// Drops list entries whose objects have been destroyed. After each removal i goes back one, so
    /// the element shifted into that slot is still checked.
    /// </summary>
    public void CheckPlayer1()
    {
        for (int i = 0; i < player1.Count; i++)
        {
            if (player1[i] == null)
            {
                player1.RemoveAt(i);
                i--;
            }
        }
    }

    public void Refresh()
    {
        if (!playerSelected)
        {
            // Only for player one, every segment is re-applied through ColorChange so the preview
            // matches the stored data.
            for (int i = 0; i < outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments.Length; i++)
            {
                ColorChange(outfitToSave.selectedCharacter, i, outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[i].color, outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[i].brightness, outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[i].saturation);
            }
        }

        for (int i = 0; i < buttons.Count; i++)
        {
            if (outfit.characters[outfitToSave.selectedCharacter].ch.segments[i].disableAble)
                buttons[i].GetComponentInChildren<togglesetting>(true).ChangeWithoutNotify(outfitToSave.player1Characters[outfitToSave.selectedCharacter].segments[i].enabled);
        }

        outfit.selectedCharacter = outfitToSave.selectedCharacter;
        CheckPlayer1();
        foreach (playermodeloutfitscript p in player1)
        {
            p.selectedCharacter = outfit.selectedCharacter;
        }

        outfit.refresh = true;
        
        // Moves the sliders back to the selected segment, then copies the toggle states into the
        // preview model and player-one data.
        PressedColor(selected);
        PressedToggle();
    }
}
