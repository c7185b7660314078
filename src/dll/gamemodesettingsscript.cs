/*
 * Stores the game-mode options in a binary file and keeps menu toggles, sliders and dropdowns in
 * step with them. LoadSettings reads the file through a restricted binder. It falls back to
 * ResetSettings when the file is missing or unreadable, or when any checked field is zero;
 * otherwise it pushes the loaded values into the controls with RefreshSettings. Changes flow the
 * other way through OnChangedAnything, which rebuilds S from the controls, updates the image-map
 * panel and writes the file. On/off options are stored as 2 for on and 1 for off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class gamemodesettingsscript : MonoBehaviour
{
    public static gamemodesettingsscript s;
    public gamemodesettings S;
    public List<GameObject> imageMapSettings = new List<GameObject>();
    public Image imageMapHeight;
    public Image imageMapColor;
    public TextMeshProUGUI imageMapHeightResolution;
    public TextMeshProUGUI imageMapColorResolution;
    public Sprite loadedHeight;
    public Sprite loadedColor;
    public List<togglesetting> toggles;
    public List<slidersettingscript> sliders;
    public List<dropdownsetting> dropdrops;

    void Awake()
    {
        s=this;
    }
    public void LoadSettings()
    {
        // The file sits in the folder from pathscript.path and is named from the filename and kit
        // fields below.
        string path = pathscript.path()+"/"+filename+kit;
        Debug.Log("CLOG gamemodesettingsscript LoadSettings: "+path);
        if (File.Exists(path))
        {
            Debug.Log("CLOG gamemodesettingsscript exists");
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The binder decides which types deserialization may create; a rejected type
                // throws SerializationException, which the inner catch handles.
                formatter.Binder = new SettingsBinder();
                FileStream stream = new FileStream(path, FileMode.Open);
                try
                {
                    // The as cast yields null when the root object is not a gamemodesettings, and
                    // the check below then resets.
                    S = formatter.Deserialize(stream) as gamemodesettings;
                    stream.Close();
                }
                catch
                {
                    // S keeps whatever value it had before, and the field check below decides
                    // whether a reset follows.
                    stream.Close();
                    Debug.Log("CLOG gamemodesettingsscript catch2");
                }
            }
            catch
            {
                // Reached for failures outside the inner try, such as opening the stream.
                Debug.Log("CLOG gamemodesettingsscript catch");
                ResetSettings();
            }
        }
        else
        {
            Debug.Log("gamemodesettingsscript file not exists: "+path);
            ResetSettings();
        }
        // OnChangedAnything writes 1 or 2 into every int flag, so a zero here means the field was
        // never filled from the controls; a zero terrain height or pixel size is also rejected.
        if (
            S==null
            || S.peacefulEnemies==0
            || S.survival==0
            || S.map.imageMapTerrainHeight==0
            || S.map.imageMapInvertHeight==0
            || S.map.imageMapPixelSize==0
            || S.map.imageMapRepeat==0
            || S.map.imageMapHasScale==0
        )
        {
            // ResetSettings already ends with RefreshSettings, so returning avoids a second
            // refresh.
            ResetSettings();
            return;
        }
        RefreshSettings();
    }
    public void SaveSettings()
    {
        // FileMode.Create replaces any existing file, and exceptions from opening or writing reach
        // the caller.
        string path = pathscript.path()+"/"+filename+kit;
        Debug.Log("CLOG gamemodesettingsscript SaveSettings: "+path);
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream stream = new FileStream(path, FileMode.Create);
        formatter.Serialize(stream, S);
        stream.Close();
    }

    private string filename = "gamemodeSettings";
    private string kit = ".tldc";

    /// <summary>
    /// Limits deserialization to types built from the settings assembly and basic .NET types.
    /// </summary>
    private sealed class SettingsBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Looks the type up by assembly-qualified name; a type that cannot be found is
            // rejected the same way as a disallowed one.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type not allowed: " + typeName);
            }
            return type;
        }
        private static bool IsAllowed(Type type)
        {
            // Arrays are judged by their element type, so int[] passes because int is primitive.
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            // Only List<> or generics defined in the settings assembly pass, and every type
            // argument must pass too; List<string> is accepted, Dictionary<,> is not.
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                if (definition != typeof(List<>) && definition.Assembly != typeof(gamemodesettings).Assembly)
                {
                    return false;
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
            // Non-generic types pass when they come from the settings assembly or are primitives,
            // enums, string or any value type.
            return type.Assembly == typeof(gamemodesettings).Assembly || type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType;
        }
    }

    /// <summary>
    /// Root object written to the settings file; its int flags hold 2 for on and 1 for off.
    /// </summary>
    [System.Serializable]
    public class gamemodesettings
    {
        public int biome;
        public int survival;
        public int peacefulEnemies;
        public mapClass map;
    }
    /// <summary>
    /// Being a struct, mapClass is replaced whole whenever S.map is assigned.
    /// </summary>
    [System.Serializable]
    public struct mapClass
    {
        public menuhandler.mapSaveClass map;
        public int homesickMode;
        public float imageMapTerrainHeight;
        public float imageMapPixelSize;
        public int imageMapInvertHeight;
        public int imageMapRepeat;
        public int imageMapHasScale;
        public int imageMapScaleColumn;
        public int imageMapXOffset;
        public int imageMapYOffset;
        public int imageMapWidth;
        public int imageMapHeight;
    }
    /// <summary>
    /// Puts every control back to its default, then builds S from those defaults and saves it
    /// through OnChangedAnything before refreshing the controls from S. The log line needs at least
    /// one dropdown in the list.
    /// </summary>
    public void ResetSettings()
    {
        for (int i = 0; i < toggles.Count; i++)
        {
            toggles[i].ResetToDefault();
        }
        for (int i = 0; i < sliders.Count; i++)
        {
            sliders[i].ResetToDefault(true);
        }
        for (int i = 0; i < dropdrops.Count; i++)
        {
            dropdrops[i].ResetToDefault();
        }
        Debug.Log("dropdrops[0].dropdown.value: "+dropdrops[0].dropdown.value);
        OnChangedAnything();
        RefreshSettings();
    }
    public void RefreshSettings()
    {
        // The list positions must match those read in OnChangedAnything: dropdown 0 is the map,
        // dropdown 1 the biome, toggles 0–5 and sliders 0–6 carry the fields in the order shown.
        dropdrops[0].SetValueWithoutNotify(menuhandler.s.MapIndexFromName(S.map.map));
        dropdrops[1].SetValueWithoutNotify(S.biome);
        // A stored 2 shows the toggle as on; 1 or any other value shows it as off.
        toggles[0].ChangeWithoutNotify(S.survival==2);
        toggles[1].ChangeWithoutNotify(S.peacefulEnemies==2);
        toggles[2].ChangeWithoutNotify(S.map.homesickMode==2);
        toggles[3].ChangeWithoutNotify(S.map.imageMapInvertHeight==2);
        toggles[4].ChangeWithoutNotify(S.map.imageMapRepeat==2);
        toggles[5].ChangeWithoutNotify(S.map.imageMapHasScale==2);
        sliders[0].ChangeWithoutNotify(S.map.imageMapTerrainHeight);
        sliders[1].ChangeWithoutNotify(S.map.imageMapPixelSize);
        sliders[2].ChangeWithoutNotify(S.map.imageMapScaleColumn);
        sliders[3].ChangeWithoutNotify(S.map.imageMapXOffset);
        sliders[4].ChangeWithoutNotify(S.map.imageMapYOffset);
        sliders[5].ChangeWithoutNotify(S.map.imageMapWidth);
        sliders[6].ChangeWithoutNotify(S.map.imageMapHeight);
    }
    public void OnChangedAnything()
    {
        if (S==null)
        {
            // Covers the case where loading left S null before the controls were read.
            S = new gamemodesettings();
        }
        // The map is assigned first because it replaces the whole mapClass struct; image-map
        // fields set before this line would be overwritten.
        S.map = menuhandler.s.MapFromIndex(dropdrops[0].dropdown.value);
        S.biome = dropdrops[1].dropdown.value;
        S.survival = toggles[0].toggle.isOn?2:1;
        S.peacefulEnemies = toggles[1].toggle.isOn?2:1;
        S.map.homesickMode = toggles[2].toggle.isOn?2:1;
        S.map.imageMapInvertHeight = toggles[3].toggle.isOn?2:1;
        S.map.imageMapRepeat = toggles[4].toggle.isOn?2:1;
        S.map.imageMapHasScale = toggles[5].toggle.isOn?2:1;
        S.map.imageMapTerrainHeight = sliders[0].value;
        S.map.imageMapPixelSize = sliders[1].value;
        // The cast truncates the slider value toward zero, so 12.7 is stored as 12.
        S.map.imageMapScaleColumn = (int)sliders[2].value;
        S.map.imageMapXOffset = (int)sliders[3].value;
        S.map.imageMapYOffset = (int)sliders[4].value;
        S.map.imageMapWidth = (int)sliders[5].value;
        S.map.imageMapHeight = (int)sliders[6].value;
        // Each control change saves the file.
        UpdMapSettingScreen();
        SaveSettings();
    }
    public void Open()
    {
        RefreshSettings();
        UpdMapSettingScreen();
    }
    /// <summary>
    /// Shows the image-map controls only when the selected map is of image type. Each height or
    /// color preview is shown only if LoadImage succeeds, with its pixel size written as width x
    /// height, such as "512x256".
    /// </summary>
    public void UpdMapSettingScreen()
    {
        int index = menuhandler.s.MapIndexFromName(S.map.map);
        for (int i = 0; i < imageMapSettings.Count; i++)
        {
            imageMapSettings[i].SetActive(menuhandler.s.allMaps[index].mapSave.tip == menuhandler.mapType.image);
        }
        // Hidden first so that a failed load leaves the preview hidden instead of showing the
        // previous sprite.
        imageMapHeight.gameObject.SetActive(false);
        if (pathscript.LoadImage(menuhandler.s.allMaps[index].imageHeightPath, out loadedHeight))
        {
            imageMapHeight.gameObject.SetActive(true);
            imageMapHeight.sprite = loadedHeight;
            imageMapHeightResolution.text = loadedHeight.texture.width.ToString()+"x"+loadedHeight.texture.height.ToString();
        }
        imageMapColor.gameObject.SetActive(false);
        if (pathscript.LoadImage(menuhandler.s.allMaps[index].imageColorPath, out loadedColor))
        {
            imageMapColor.gameObject.SetActive(true);
            imageMapColor.sprite = loadedColor;
            imageMapColorResolution.text = loadedColor.texture.width.ToString()+"x"+loadedColor.texture.height.ToString();
        }
    }
}
