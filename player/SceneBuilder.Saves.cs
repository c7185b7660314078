// Stand-in for Unity's scene file, the save screen's part: the save window's widgets and the player's inventory slots.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneBuilder
    {
        // The save window: one slot button per save on a page (newSaveScreenScript.savePerPage) and the autosave's,
        // each with its thumbnail, selection frame and name; the save-name field showing its text in TextSaveNameInput
        // (the text PressedSave reads); the action buttons with their Yes/No pairs, the scroll buttons and Back.
        static void SaveScreen(newSaveScreenScript ss)
        {
            var w = ss.gameObject;
            const int perPage = 6;
            ss.ButtonGameObjects = new GameObject[perPage];
            ss.ButtonImages = new Image[perPage];
            ss.ButtonSelections = new Image[perPage];
            ss.ButtonNameTexts = new TextMeshProUGUI[perPage];
            for (int i = 0; i < perPage; i++)
            {
                int slot = i;
                var b = ss.ButtonGameObjects[i] = Btn(w, "Slot" + i, () => ss.SelectSlot(slot));
                (ss.ButtonImages[i], ss.ButtonSelections[i], ss.ButtonNameTexts[i]) = (Add<Image>(b, "Image"), Add<Image>(b, "Selection"), Add<TextMeshProUGUI>(b, "Name"));
            }
            var auto = ss.ButtonAutoSaveGameObject = Btn(w, "SlotAutoSave", () => ss.SelectSlot(-1));
            (ss.ButtonAutoSaveImage, ss.ButtonAutoSaveSelection, ss.ButtonAutoSaveText) = (Add<Image>(auto, "Image"), Add<Image>(auto, "Selection"), Add<TextMeshProUGUI>(auto, "Name"));

            ss.InputFieldSaveNameObj = Child(w, "SaveName");
            ss.InputFieldSaveName = Add<TMP_InputField>(ss.InputFieldSaveNameObj, "InputFieldSaveName");
            ss.InputFieldSaveName.textComponent = ss.TextSaveNameInput = Add<TextMeshProUGUI>(ss.InputFieldSaveName.gameObject, "Text");

            ss.TextInfoObj = Child(w, "Info");
            ss.TextInfoName = Add<TMP_InputField>(ss.TextInfoObj, "TextInfoName");
            ss.TextInfoDate = Add<TMP_InputField>(ss.TextInfoObj, "TextInfoDate");
            ss.TextInfoSeed = Add<TMP_InputField>(ss.TextInfoObj, "TextInfoSeed");
            ss.TextInfoDriven = Add<TMP_InputField>(ss.TextInfoObj, "TextInfoDriven");
            ss.TextInfoVersion = Add<TMP_InputField>(ss.TextInfoObj, "TextInfoVersion");
            ss.TextMapName = Add<TextMeshProUGUI>(ss.TextInfoObj, "TextMapName");

            ss.ButtonSave = Btn(w, "Save", ss.PressedSave);
            ss.ButtonSaveYesNo = YesNo(w, "SaveOverwrite", ss.PressedSaveYes, ss.PressedSaveNo);
            ss.ButtonLoad = Btn(w, "Load", ss.PressedLoad);
            ss.ButtonLoadYesNo = YesNo(w, "LoadSure", ss.PressedLoadYes, ss.PressedLoadNo);
            ss.ButtonDelete = Btn(w, "Delete", ss.PressedDelete);
            ss.ButtonDeleteYesNo = YesNo(w, "DeleteSure", ss.PressedDeleteYes, ss.PressedDeleteNo);
            ss.ButtonLoadLast = Btn(w, "LoadLast", ss.PressedLoadLast);
            ss.ButtonLoadLastYesNo = YesNo(w, "LoadLastSure", ss.PressedLoadLastYes, ss.PressedLoadLastNo);
            ss.ButtonUp = Btn(w, "Up", () => ss.Scroll(true));
            ss.ButtonDown = Btn(w, "Down", () => ss.Scroll(false));
            ss.ButtonUpFast = Btn(w, "UpFast", () => ss.ScrollFast(true));
            ss.ButtonDownFast = Btn(w, "DownFast", () => ss.ScrollFast(false));
            ss.ButtonUpJump = Btn(w, "UpJump", () => ss.ScrollJump(true));
            ss.ButtonDownJump = Btn(w, "DownJump", () => ss.ScrollJump(false));
            Btn(w, "Back", ss.PressedBack);
        }

        static GameObject Btn(GameObject parent, string name, UnityAction onClick)
        {
            var b = Add<Button>(parent, name);
            b.onClick.AddListener(onClick);
            return b.gameObject;
        }

        static GameObject YesNo(GameObject parent, string name, UnityAction yes, UnityAction no)
        {
            var g = Child(parent, name);
            Btn(g, "Yes", yes);
            Btn(g, "No", no);
            return g;
        }

        // The start cars as saved items: each start car in the start house's fixed spawn, and itemdatabase's prefab of
        // its car id (itemdatabase.carTypeToCarID), which a load spawns again, carry a tosaveitemscript with that id.
        static void SaveableStartCars()
        {
            var probe = Engine.NewPrefab("ItemIds").AddComponent<itemdatabase>(); // the ids as itemdatabase's Awake tables them
            foreach (var kv in dbPrefabs) kv.Key.SetValue(probe, kv.Value);
            probe.ItemInit();
            probe.CarTypeInit();
            var house = dbPrefabs.First(kv => kv.Key.Name == "bkezdohaz").Value;
            var startCars = house.GetComponent<poiScript>().fixedSpawn.GetComponent<fixedSpawnScript>().startCars;
            for (int i = 0; i < startCars.Count; i++)
            {
                int id = probe.carTypeToCarID[i];
                var field = dbPrefabs.FirstOrDefault(kv => kv.Value == probe.items[id]).Key;
                if (field != null && field.Name != "gerror") // not yet a car
                {
                    var car = Engine.NewPrefab(field.Name);
                    Car(car);
                    FillTree(car);
                    ToSave(car, id);
                    dbPrefabs[field] = car;
                }
                ToSave(startCars[i], id).manualStart = true;
            }
        }

        static tosaveitemscript ToSave(GameObject car, int id)
        {
            var t = car.AddComponent<tosaveitemscript>();
            t.id = id;
            t.car = car.GetComponent<carscript>();
            t.RB = car.GetComponent<Rigidbody>();
            t.usables = car.GetComponentsInChildren<usablescript>(true);
            t.seats = car.GetComponentsInChildren<seatscript>(true); // a save and the other players find the seat by its index
            return t;
        }

        // Autosave (on by default in the settings): every 5 minutes, once the player has stood 5 s where a save may be made.
        static void AutoSave(mainscript m)
        {
            m.autoSaveInterval = 300f; m.canAutosaveTime = 5f;
        }

        // How far from the player items are placed from the save, frozen, unfrozen and put away into it (within the
        // terrain's 1 km draw distance).
        static void ItemStreaming(itemPlaceRemoveScript ip)
        {
            ip.itemSpawnDist = 500f; ip.itemUnFreezeDist = 400f; ip.itemFreezeDist = 450f; ip.itemRemoveDist = 1000f;
        }

        // The player's four inventory slots, empty (fpscontroller.InvStore and InvSwitchTo index them).
        static void PlayerInventory(fpscontroller fps) => fps.inventory = new List<pickupable> { null, null, null, null };
    }
}
