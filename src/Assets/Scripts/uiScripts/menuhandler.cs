/*
 * Builds the list of playable maps, starts the chosen map and drives the menu and in-game HUD. On
 * start, FStart hides the HUD and makes sure DataFromMenuScript exists. It then rebuilds allMaps
 * from the default map prefabs and from map files on disk, and branches on the DataFromMenuScript
 * flags into main menu, save load, multiplayer or new game. Each branch picks a map and a start
 * car, then calls the other singletons' FStart methods in a fixed order before networking starts.
 * Update does nothing until FStart has run, then refreshes the mouse-drive sliders, FPS text and
 * pause-menu objects each frame. Button handlers open and close menu windows, confirm exit, parse
 * the seed and reload the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Holds public references to UI objects, which the shown code only shows, hides or writes text
/// into; other scripts reach the live instance through the static s.
/// </summary>
public class menuhandler : MonoBehaviour
{
    public TextMeshProUGUI textMapName;
    /// <summary>
    /// Read only in FStart, and only when DataFromMenuScript.s is still null and
    /// Application.isEditor is true: it then starts a new game with a random seed instead of the
    /// main menu.
    /// </summary>
    public bool skipMenuInEditor = false;
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened instance; isStarted also
    /// requires that instance's FStart to have run.
    /// </summary>
    public static menuhandler s;
    /// <summary>
    /// DoLoadScene loads this one scene for both the main menu and a new game; FStart then tells
    /// the two apart through the DataFromMenuScript flags.
    /// </summary>
    public static string sceneName = "Scene";
    private void Awake()
    {
        // Set in Awake so that Start methods on other objects in the scene can already reach this
        // instance through s.
        s = this;
    }

    /// <summary>
    /// One entry of allMaps; UpdMaps fills the two path fields only for image maps, so they stay
    /// null for the other kinds.
    /// </summary>
    [Serializable]
    public class mapClass
    {
        public mapSaveClass mapSave;
        public string imageHeightPath;
        public string imageColorPath;
        /// <summary>
        /// Only the kind and the name are set here; UpdMaps fills defmapID afterwards for default
        /// maps.
        /// </summary>
        public mapClass(mapType _tip, string _mapName)
        {
            mapSave = new mapSaveClass();
            mapSave.tip = _tip;
            mapSave.mapName = _mapName;
        }
    }

    /// <summary>
    /// A struct, so each assignment of mapSave (as in UpdMaps' last line or in MapFromIndex) copies
    /// the value, and later edits to the copy do not change the allMaps entry.
    /// </summary>
    [Serializable]
    public struct mapSaveClass
    {
        public mapType tip;
        public string defmapID;
        public string mapName;
    }

    /// <summary>
    /// LoadMap chooses which prefab to instantiate by this value: a defaultMaps entry, bspMapPrefab
    /// or imageMapPrefab.
    /// </summary>
    public enum mapType
    {
        def = 0,
        bsp = 1,
        image = 2,
    }

    public List<mapClass> allMaps;
    public List<GameObject> defaultMaps;
    public GameObject bspMapPrefab;
    public GameObject imageMapPrefab;

    /// <summary>
    /// Linear search for the first entry whose kind and name both match, using case-sensitive
    /// string equality; returns -1 when none does. UpdMaps uses it to merge the height file and the
    /// color file of one image map into a single entry.
    /// </summary>
    public int MapIndex(string _mapName, mapType _mapType)
    {
        for (int i = 0; i < allMaps.Count; i++)
        {
            if (allMaps[i].mapSave.tip == _mapType && allMaps[i].mapSave.mapName == _mapName)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Rebuilds allMaps from scratch in a fixed order: one entry per defaultMaps element in that
    /// list's order, then .bsp files, then image maps, both in the order Directory.GetFiles returns
    /// them. Index i of the first block therefore lines up with defaultMaps[i]. At the end the
    /// saved map selection is looked up in the new list and replaced.
    /// </summary>
    public void UpdMaps()
    {
        allMaps = new List<mapClass>();
        int selectedIndex;
        for (int i = 0; i < defaultMaps.Count; i++)
        {
            // A prefab without a mapSettingScript still gets an entry, named "-", so that the
            // default-map indices stay aligned with defaultMaps.
            mapSettingScript mss = defaultMaps[i].GetComponentInChildren<mapSettingScript>();
            if (mss == null || mss.mapClass.map.mapName == "")
            {
                allMaps.Add(new mapClass(mapType.def, "-"));
            }
            else
            {
                allMaps.Add(new mapClass(mapType.def, mss.mapClass.map.mapName));
            }
            // defmapID is copied only when the component exists; otherwise it keeps the value the
            // constructor left, which is null.
            if (mss != null)
            {
                allMaps[allMaps.Count - 1].mapSave.defmapID = mss.mapClass.map.defmapID;
            }
        }

        // Each folder scan has its own try, so an exception during the .bsp scan is logged and the
        // image scan still runs; entries added before the exception stay in the list.
        try
        {
            string bspDir = pathscript.mapPath();
            // A missing folder is created so that the later scans find an empty folder instead of
            // failing.
            if (!Directory.Exists(bspDir))
            {
                Directory.CreateDirectory(bspDir);
            }
            if (Directory.Exists(bspDir))
            {
                foreach (string file in Directory.GetFiles(bspDir))
                {
                    // The extension is compared without regard to case, so a file "Track.BSP" adds
                    // a bsp entry named "Track".
                    if (file.EndsWith(".bsp", StringComparison.InvariantCultureIgnoreCase))
                    {
                        allMaps.Add(new mapClass(mapType.bsp, Path.GetFileNameWithoutExtension(file)));
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Clog Error loading BSPs\n" + e.Message + "\n" + e.StackTrace);
        }

        try
        {
            // Same folder as the .bsp scan: both kinds of map live side by side, and only the file
            // ending decides which scan picks a file up.
            string imageDir = pathscript.mapPath();
            if (!Directory.Exists(imageDir))
            {
                Directory.CreateDirectory(imageDir);
            }
            if (Directory.Exists(imageDir))
            {
                foreach (string file in Directory.GetFiles(imageDir))
                {
                    // A file is taken when it ends with the height suffix or the color suffix
                    // followed by any entry of pathscript.imageMapFormats. The suffix is then
                    // stripped from the extension-less name, so both files of a pair map to one
                    // base name.
                    for (int k = 0; k < pathscript.imageMapFormats.Length; k++)
                    {
                        if (file.EndsWith(pathscript.imageMapHeightName + pathscript.imageMapFormats[k], StringComparison.InvariantCultureIgnoreCase) || file.EndsWith(pathscript.imageMapColorName + pathscript.imageMapFormats[k], StringComparison.InvariantCultureIgnoreCase))
                        {
                            string mapName = Path.GetFileNameWithoutExtension(file);
                            // 0 marks a height image and 1 a color image. It stays -1 when the
                            // suffix is not found after the extension is removed; the entry is
                            // still created in that case, but no path is stored.
                            int imageKind = -1;
                            if (mapName.EndsWith(pathscript.imageMapHeightName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                imageKind = 0;
                                mapName = mapName.Substring(0, mapName.Length - pathscript.imageMapHeightName.Length);
                            }
                            else if (mapName.EndsWith(pathscript.imageMapColorName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                imageKind = 1;
                                mapName = mapName.Substring(0, mapName.Length - pathscript.imageMapColorName.Length);
                            }
                            // Looks for an existing image entry with the same base name, so the
                            // second file of a pair fills the other path of the entry the first
                            // file created instead of adding a duplicate.
                            int mapIndex = MapIndex(mapName, mapType.image);
                            if (mapIndex == -1)
                            {
                                allMaps.Add(new mapClass(mapType.image, mapName));
                                mapIndex = allMaps.Count - 1;
                            }
                            // mapIndex cannot be -1 at this point, because a missing entry was
                            // just added, so in effect only imageKind decides whether a path is
                            // stored.
                            if (mapIndex != -1 && imageKind != -1)
                            {
                                if (imageKind == 0)
                                {
                                    // The absolute path is kept so that LoadMap can hand it to the
                                    // image map prefab's mapSettingScript.
                                    allMaps[mapIndex].imageHeightPath = Path.GetFullPath(file);
                                }
                                else if (imageKind == 1)
                                {
                                    allMaps[mapIndex].imageColorPath = Path.GetFullPath(file);
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Clog Error loading ImageMaps\n" + e.Message + "\n" + e.StackTrace);
        }

        // The previously selected map is looked up by kind plus defmapID or name. When it no
        // longer exists, -1 is clamped to 0, so the selection falls back to the first entry, which
        // is the first default map whenever defaultMaps is not empty.
        selectedIndex = MapIndexFromName(gamemodesettingsscript.s.S.map.map);
        if (selectedIndex >= allMaps.Count)
        {
            selectedIndex = allMaps.Count - 1;
        }
        if (selectedIndex < 0)
        {
            selectedIndex = 0;
        }
        // Overwrites the saved selection with a copy of the matched entry's mapSave, so the
        // settings now hold this list's current defmapID and name.
        gamemodesettingsscript.s.S.map.map = allMaps[selectedIndex].mapSave;
    }

    /// <summary>
    /// Shown in Update only while mouse driving is on, with its visibility following
    /// mainscript.s.showcrosshair2.
    /// </summary>
    public GameObject mouseDriveHud;
    public Slider mouseDriveSteer;
    public Slider mouseDriveGas;
    public Slider mouseDriveBrake;

    public GameObject mainMenuMap;

    public List<GameObject> menuInGame;

    public List<GameObject> menuMainMenu;

    public Image menuOverlayBG;
    public Image menuOverlayBGKeret;
    /// <summary>
    /// RandomImage uses one index for both arrays, so menuOverlayBGsKeret needs at least as many
    /// entries as menuOverlayBGs.
    /// </summary>
    public Sprite[] menuOverlayBGs;
    public Sprite[] menuOverlayBGsKeret;
    public dropdownsetting dropDownMaps;
    /// <summary>
    /// Each menuWindow is a group of objects that OpenMenuWindow shows or hides together, addressed
    /// by its index in this list.
    /// </summary>
    public List<menuWindow> menuWindows;

    /// <summary>
    /// Index of the window currently shown, or -1 when none is; OpenMenuWindow compares against it
    /// to toggle.
    /// </summary>
    public int lastOpenedMenu = 0;

    [System.Serializable]
    public class menuWindow
    {
        public List<GameObject> objs;
    }

    public GameObject newsButton;
    public GameObject newsObj;
    public TextMeshProUGUI newsText;
    /// <summary>
    /// Filled in FStart and in PressedResetDist with the same format string.
    /// </summary>
    public TextMeshProUGUI DistanceDriven;

    public ls language;


    public Canvas canv;
    public Transform canv2;

    public GameObject DFMSPrefab;

    /// <summary>
    /// Hidden while the exit confirmation is shown; ResetPressed turns them back on.
    /// </summary>
    public List<GameObject> DisappearWhenExit;

    public GameObject menuBackgroundObj;
    public Image menuBackGroundImage;


    public GameObject GLoadText;
    public Slider GLoadRoadBar;


    public GameObject GSteerValues;
    public Text TSteer;
    public Text TThrottle;
    public Text TBrake;
    public Text TClutch;
    public Text THandBrake;


    public GameObject GAutoSaving;



    public GameObject GItemHelp;

    public GameObject GClock;
    public TextMeshProUGUI TClock;

    public TextMeshProUGUI TVersion;
    public Text TCoord;
    public Text TStat;

    public GameObject ButtonMainMenu;
    public GameObject ButtonExit;
    public GameObject SureExit;

    public GameObject ButtonMulti;

    public GameObject GhelpText;
    public Text ThelpText;

    public GameObject GCantSleep;
    public GameObject GCanSleep;
    public Slider SSleepValue;

    public TMP_InputField IF_Seed;

    public Transform TCrossHair;


    public GameObject GCMain;
    public Image GCDef;
    public Image GCF;
    public Image GCE;
    public Image GCAdjust;
    public Image GCWeapon;
    public Image GCLMB;
    public Image GCMMB;
    public Image GCPickup;
    public Image GCCanPickup;
    public Image[] GCPickups;
    public Image GCTooHeavy;
    public Image GCDismount;
    public Sprite IAdjust;
    public Sprite IMount;
    public Sprite IFill;
    public Sprite IDrink;
    public Sprite IPush;
    public Sprite ISwitch;
    public Sprite IHose;
    public Sprite ISit, ISit2;
    public Sprite ICap;
    public Sprite IRadioTune, IRadioVolume;
    public Sprite ISink;
    public Sprite ISlide, ISlideV;
    public Sprite IAttach;
    public Image GC;
    public Image GC2;
    public GameObject GV;
    public Text TextV;
    public GameObject GE;
    public Text TextE;
    public GameObject GPickup;
    public Text TextPickup;
    public GameObject GMount;
    public Text TextMount;
    public GameObject GPush;
    public Text TextPush;
    public GameObject GG;
    public Text TextG;
    public GameObject GMMB;
    public Text TextMMB;
    public GameObject GR;
    public Text TextR;
    public GameObject Tab;
    public Text TextTab;
    public GameObject ShiftR;
    public Text TextShiftR;
    public Text TextMoveRotateHelp;
    public Text LMB;
    public Text LMB2;
    public Text TSens;
    public Text TdefFov;
    public Text TdriveFov;
    public Text TdrawDistance;
    public Text TTargetFrameRate;
    public Text TTankCap;
    public Shadow TTankCapShadow;
    public int defTankCapTextSize;
    public int TankCapTextSize3D;
    public Vector2 defTankCapShadow;
    public Vector2 TankCapShadow3D;
    public Text TAmmo1, TAmmo2;
    public Slider SlidThrowForce;

    public Slider SlMouseSens;

    public bool loadFinished = false;



    public Text TextFps;
    public Text TextFps2;
    /// <summary>
    /// Unscaled time of the last FPS text refresh; Update uses it to limit refreshes to one every
    /// half second.
    /// </summary>
    public float FlastFpsTime = 0;

    public GameObject Menu;

    public Slider SPiss, SShit, SHp, SWater, SFood;
    public GameObject TDringking;


    public Image survivalSliderHP, survivalSliderHPIcon, survivalSliderHPBG;
    public Image survivalSliderFood, survivalSliderFoodIcon, survivalSliderFoodBG;
    public Image survivalSliderWater, survivalSliderWaterIcon, survivalSliderWaterBG;
    public Image survivalSliderPiss, survivalSliderPissIcon, survivalSliderPissBG;
    public Image survivalSliderShit, survivalSliderShitIcon, survivalSliderShitBG;

    public GameObject GInventory;

    /// <summary>
    /// Each InvImg pairs two images, B and F, for one inventory slot.
    /// </summary>
    public List<InvImg> inventory;

    [System.Serializable]
    public class InvImg
    {
        public Image B;
        public Image F;

    }

    public newSaveScreenScript saveScreen;
    public GameObject SettingsObject;
    public GameObject SaveLoadObject;

    public AudioListener listener;





    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so i runs from 0 to Length-1, and the
    /// same i picks the matching frame sprite.
    /// </summary>
    public void RandomImage()
    {
        int i = UnityEngine.Random.Range(0, menuOverlayBGs.Length);
        menuOverlayBG.sprite = menuOverlayBGs[i];
        menuOverlayBGKeret.sprite = menuOverlayBGsKeret[i];
    }

    /// <summary>
    /// Every window is hidden first; the requested one is then shown only if it is not the one
    /// already open, so a second call with the same ID closes it. Example: with lastOpenedMenu at
    /// 1, OpenMenuWindow(1) hides everything and sets -1; calling it again shows window 1 and sets
    /// 1. IDs outside the list close all windows.
    /// </summary>
    public void OpenMenuWindow(int _windowID)
    {
        // Window 2 also triggers gamemodesettingsscript.s.Open(), on every call with that ID,
        // including the call that closes it.
        if (_windowID == 2)
        {
            gamemodesettingsscript.s.Open();
        }

        foreach (menuWindow mw in menuWindows)
        {
            foreach (GameObject mo in mw.objs)
            {
                mo.SetActive(false);
            }
        }
        if (_windowID != lastOpenedMenu && _windowID >= 0 && _windowID < menuWindows.Count)
        {
            foreach (GameObject mo in menuWindows[_windowID].objs)
            {
                mo.SetActive(true);
            }
            lastOpenedMenu = _windowID;
        }
        else
        {
            lastOpenedMenu = -1;
        }
    }

    /// <summary>
    /// Reads news.txt from Application.dataPath. The news button is shown only when the file
    /// exists, can be read and is not empty, and the news panel itself always starts hidden. A
    /// missing file, a read error or empty text hides both.
    /// </summary>
    public void RefreshNewsText()
    {
        string fname = Application.dataPath + "/news.txt";
        if (File.Exists(fname))
        {
            Debug.Log("CLOG news.txt exists, path:" + fname);
            try
            {
                StreamReader reader = new StreamReader(fname);
                newsText.text = reader.ReadToEnd();
                if (newsText.text.Length == 0)
                {
                    newsObj.SetActive(false);
                    newsButton.SetActive(false);
                    Debug.Log("CLOG news.txt Length=0");
                }
                else
                {
                    newsButton.SetActive(true);
                    newsObj.SetActive(false);
                    Debug.Log("CLOG news.txt ready, Length: " + newsText.text.Length.ToString());
                }
            }
            catch
            {
                newsObj.SetActive(false);
                newsButton.SetActive(false);
                Debug.Log("CLOG news.txt couldn't read");
            }
        }
        else
        {
            newsObj.SetActive(false);
            newsButton.SetActive(false);
            Debug.Log("CLOG news.txt doesn't exists, path:" + fname);
        }
    }

    /// <summary>
    /// Places a fixed string on the system clipboard by putting it in a temporary TextEditor,
    /// selecting all of it and calling Copy.
    /// </summary>
    public void PressedCopy()
    {
        string texttocopy = "https://community.example/invite/server";
        TextEditor textEditor = new TextEditor();
        textEditor.text = texttocopy;
        textEditor.SelectAll();
        textEditor.Copy();
    }

    /// <summary>
    /// Resets the stored distance, then rewrites the label with the same format FStart uses, so the
    /// label shows the value that DistanceRead returns after the reset.
    /// </summary>
    public void PressedResetDist()
    {
        mainscript.DistanceReset();
        DistanceDriven.text = string.Format(" {0:0}: {1:0}{2:0}", ls.l.g(ls.w.mdistancedriven), mainscript.DistanceRead(), ls.l.g(ls.w.mkm));
    }

    /// <summary>
    /// Turns off every HUD element that this class references. FStart calls it first, so the HUD
    /// starts fully hidden; the shown code does not switch these back on.
    /// </summary>
    public void HideAllHud()
    {
        GhelpText.SetActive(false);
        this.ThelpText.gameObject.SetActive(false);
        GCantSleep.SetActive(false);
        GCanSleep.SetActive(false);
        this.SSleepValue.gameObject.SetActive(false);
        GCMain.gameObject.SetActive(false);
        this.GCDef.gameObject.SetActive(false);
        this.GCF.gameObject.SetActive(false);
        this.GC.gameObject.SetActive(false);
        this.GC2.gameObject.SetActive(false);
        this.GCE.gameObject.SetActive(false);
        this.GCAdjust.gameObject.SetActive(false);
        this.GCWeapon.gameObject.SetActive(false);
        this.GCLMB.gameObject.SetActive(false);
        this.GCMMB.gameObject.SetActive(false);
        this.GCPickup.gameObject.SetActive(false);
        this.GCCanPickup.gameObject.SetActive(false);
        this.GCTooHeavy.gameObject.SetActive(false);
        this.GCDismount.gameObject.SetActive(false);
        this.GV.SetActive(false);
        this.GE.SetActive(false);
        this.GPickup.SetActive(false);
        this.GMount.SetActive(false);
        this.GPush.SetActive(false);
        this.GG.SetActive(false);
        this.GMMB.SetActive(false);
        this.GR.SetActive(false);
        this.Tab.SetActive(false);
        this.ShiftR.SetActive(false);
        this.TextMoveRotateHelp.gameObject.SetActive(false);
        this.SPiss.gameObject.SetActive(false);
        this.SShit.gameObject.SetActive(false);
        this.SHp.gameObject.SetActive(false);
        this.SWater.gameObject.SetActive(false);
        this.SFood.gameObject.SetActive(false);
        this.TDringking.SetActive(false);
        this.TTankCap.gameObject.SetActive(false);
        this.SlidThrowForce.gameObject.SetActive(false);
        this.GAutoSaving.SetActive(false);
        this.GItemHelp.SetActive(false);
        this.LMB.gameObject.SetActive(false);
        this.TCoord.gameObject.SetActive(false);
        this.TStat.gameObject.SetActive(false);
        this.TAmmo1.gameObject.SetActive(false);
        this.GInventory.SetActive(false);
    }

    /// <summary>
    /// Relative weights for the start car pick. RandomStartCar turns them, in place, into running
    /// totals that serve as upper bounds; the weights add up to 860.
    /// </summary>
    float car01Chance = 100;
    float car02Chance = 75;
    float car02kChance = 65;
    float car03Chance = 65;
    float car03kChance = 55;
    float car04Chance = 55;
    float car05Chance = 55;
    float car06Chance = 55;
    float car06pChance = 55;
    float car08Chance = 55;
    float car08cChance = 55;
    float car09Chance = 30;
    float car09PChance = 30;
    float car10Chance = 55;
    float car10kChance = 55;
    /// <summary>
    /// Size of the range that the date and time value is folded into before it is scaled to the
    /// total weight.
    /// </summary>
    int stResolution = 10000;

    /// <summary>
    /// Starts at 0 and collects the sum of all weights, which is the top of the range that
    /// selectedCar is drawn from.
    /// </summary>
    float carMaxChance = 0;


    public void ChangeToVR()
    {
    }


    public void ChangeFromVR()
    {
    }

    void Start()
    {
        FStart();
    }

    /// <summary>
    /// True only once an instance exists and its FStart has run, so other code can check this
    /// before touching menuhandler.s state.
    /// </summary>
    public static bool isStarted()
    {
        return s != null && s.started;
    }
    public bool started = false;

    /// <summary>
    /// The started flag makes repeated calls, whether from Start or from elsewhere, run the body
    /// only once. The order matters: allMaps must be built by UpdMaps before LoadMap looks the map
    /// up in it, and LoadMap runs before mainscript.s.FStart and the other FStart calls.
    /// </summary>
    public void FStart()
    {
        if (started)
        {
            return;
        }
        started = true;
        Debug.Log("CLOG menuhandler START");


        HideAllHud();
        this.TVersion.text = "v" + Application.version + " ";
        language.FStart();

        // When no DataFromMenuScript exists yet, one is created from the prefab, and the next line
        // reads DataFromMenuScript.s right after Instantiate, so this code relies on s being set
        // by then.
        if (DataFromMenuScript.s == null)
        {
            GameObject DFMS = Instantiate(DFMSPrefab);
            DataFromMenuScript.s.mainmenu = true;
            if (this.skipMenuInEditor && Application.isEditor)
            {
                DataFromMenuScript.s.mainmenu = false;
                DataFromMenuScript.s.newgame = true;
                // Random.Range's upper bound is exclusive, so int.MaxValue itself is never
                // produced as a seed.
                DataFromMenuScript.s.seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            }
        }

        UpdMaps();

        gamemodesettingsscript.s.LoadSettings();

        // Four cases: main menu, loading a save, joining multiplayer, and a new game. Each sets
        // the start car and calls LoadMap with a different map description.
        if (DataFromMenuScript.s.mainmenu)
        {

            mainscript.s.StartCar = RandomStartCar();
            LoadMap(gamemodesettingsscript.s.S.map);
        }
        else
        {
            if (DataFromMenuScript.s.load)
            {
                try
                {
                    // A failed ReadSave is only logged, and the lines after it still read seed,
                    // cars and map from savedatascript.s.data.
                    savedatascript.s.saveScreen.ReadSave(DataFromMenuScript.s.savefilename);
                }
                catch (Exception e)
                {
                    Debug.Log("Loading a Save Error: " + e.Message + "\n" + e.StackTrace);
                }

                // The seed is taken from the save before LoadMap, because LoadMap passes
                // DataFromMenuScript.s.seed to the map's FStart.
                DataFromMenuScript.s.seed = savedatascript.s.data.properties.seed;
                mainscript.s.StartCar = (itemdatabase.CarType)savedatascript.s.data.properties.startCar;
                LoadMap(savedatascript.s.data.properties.map);

                // Runs after LoadMap, so the map instance already exists when the saved data is
                // applied.
                savedatascript.s.SetDataFromSave();

                // The chained assignment sets DataFromMenuScript, the player and mainscript to the
                // same saved current car.
                DataFromMenuScript.s.startcar = mainscript.s.player.currentCar = mainscript.s.currentCar = (itemdatabase.CarType)savedatascript.s.data.properties.currentCar;
            }
            else
            {
                if (DataFromMenuScript.s.multi)
                {
                    LoadMap(DataFromMenuScript.s.multiMap);
                }
                else
                {
                    LoadMap(gamemodesettingsscript.s.S.map);

                    // CarType.none means no car was chosen before the game started, so the
                    // date-based pick is used instead.
                    if (DataFromMenuScript.s.startcar == itemdatabase.CarType.none)
                    {
                        mainscript.s.StartCar = RandomStartCar();
                    }
                    else
                    {
                        mainscript.s.StartCar = DataFromMenuScript.s.startcar;
                    }
                    mainscript.s.currentCar = mainscript.s.StartCar;
                }
            }

            // When loading, the player's car was already set from the save above, so it is not
            // overwritten here.
            if (!DataFromMenuScript.s.load)
            {
                mainscript.s.player.currentCar = mainscript.s.currentCar;
            }
        }

        RefreshNewsText();

        // Only napszakvaltakozas.s is checked for null; the other singletons called below are used
        // without a check.
        if (napszakvaltakozas.s != null)
        {
            napszakvaltakozas.s.FStart();
        }
        mainscript.s.FStart();
        kaposztaleves.s.FStart();
        itemPlaceRemoveScript.s.FStart();

        if (DataFromMenuScript.s.mainmenu)
        {
            mainscript.s.PressedEscape(false, true);
            mainscript.s.UpdEmergencyCanvas();
        }

        this.DistanceDriven.text = string.Format(" {0:0}: {1:0}{2:0}", ls.l.g(ls.w.mdistancedriven), mainscript.DistanceRead(), ls.l.g(ls.w.mkm));

        DorbeTix.networkingScript.s.Init();
        syncScript.s.FStart();
        // In the main menu a fresh random seed is written to the seed field and to
        // DataFromMenuScript through chSeed.
        if (DataFromMenuScript.s.mainmenu)
        {
            chnewSeed();
        }
        // Runs after networking has been initialised: a host sends map data and, if it exists,
        // time data, while a connected client asks for the start data instead.
        if (syncScript.IsHost())
        {
            syncScript.s.SendMapStuff();
            if (napszakvaltakozas.s != null)
            {
                napszakvaltakozas.s.SendTime();
            }
        }
        else
        {
            if (syncScript.IsConnected())
            {
                syncScript.s.SendAskStartStuff();
            }
        }
    }

    /// <summary>
    /// Matches default maps by defmapID and every other kind by mapName, always after checking that
    /// the kind matches; returns the first match, or -1. Example: a saved default map whose display
    /// name has changed is still found through its defmapID.
    /// </summary>
    public int MapIndexFromName(mapSaveClass _map)
    {
        for (int i = 0; i < allMaps.Count; i++)
        {
            if (allMaps[i].mapSave.tip == _map.tip)
            {
                if (allMaps[i].mapSave.tip == mapType.def)
                {
                    if (allMaps[i].mapSave.defmapID.Equals(_map.defmapID))
                    {
                        return i;
                    }
                }
                else
                {
                    if (allMaps[i].mapSave.mapName.Equals(_map.mapName))
                    {
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// An index outside allMaps leaves the returned object's map as the constructor made it;
    /// otherwise map is a copy of the entry's mapSave.
    /// </summary>
    public gamemodesettingsscript.mapClass MapFromIndex(int _index)
    {
        Debug.Log("MapFromIndex allMaps.Count: " + allMaps.Count.ToString() + " , index: " + _index.ToString());
        gamemodesettingsscript.mapClass rtrn = new gamemodesettingsscript.mapClass();
        if (_index >= 0 && _index < allMaps.Count)
        {
            rtrn.map = allMaps[_index].mapSave;
        }
        return rtrn;
    }

    public mapSettingScript currentMainMap;

    /// <summary>
    /// settingsscript and savedatascript are started first, because both branches below use
    /// settingsscript.s. In the main menu a fresh mainMenuMap is spawned instead of a playable map,
    /// and the passed map is ignored.
    /// </summary>
    public void LoadMap(gamemodesettingsscript.mapClass _mapClass)
    {
        Debug.Log("CLOG Menuhandler.LoadMap");
        settingsscript settingsS = GetComponentInChildren<settingsscript>(true);
        settingsS.FStart();
        savedatascript.s.FStart();

        if (DataFromMenuScript.s.mainmenu)
        {

            Time.timeScale = 1;
            GameObject death = Instantiate(this.mainMenuMap);
            playermodeloutfitscript pmos = death.GetComponentInChildren<playermodeloutfitscript>();
            // The Contains check adds the menu scene's outfit component to player1 only once, and
            // the outfit settings are applied right after it is added.
            if (!settingsscript.s.playerOutfitSettings.player1.Contains(pmos))
            {
                settingsscript.s.playerOutfitSettings.player1.Add(pmos);
                settingsscript.s.playerOutfitSettings.ApplyToPlayer();
            }


            menuIkScript mis = death.GetComponentInChildren<menuIkScript>();
            mis.FStart();
        }
        else
        {
            mapClass _mapToHandle = default;
            mapSettingScript _mapToInstantiate = null;
            int searchIndex = MapIndexFromName(_mapClass.map);
            
            // A map that is not in allMaps, for example a deleted file named in a save, falls back
            // to index 0.
            if (searchIndex < 0)
            {
                searchIndex = 0;
            } else if (searchIndex >= allMaps.Count)
            {
                searchIndex = allMaps.Count - 1;
            }

            _mapToHandle = allMaps[searchIndex];
            if (_mapToHandle.mapSave.tip == mapType.def)
            {
                // Instantiates the first defaultMaps prefab whose mapSettingScript has the same
                // defmapID as the resolved entry.
                for (int i = 0; i < defaultMaps.Count; i++)
                {
                    if (defaultMaps[i].GetComponentInChildren<mapSettingScript>().mapClass.map.defmapID == _mapToHandle.mapSave.defmapID)
                    {
                        _mapToInstantiate = Instantiate(defaultMaps[i]).GetComponentInChildren<mapSettingScript>();
                        break;
                    }
                }
            } else if (_mapToHandle.mapSave.tip == mapType.bsp)
            {
                _mapToInstantiate = Instantiate(bspMapPrefab).GetComponentInChildren<mapSettingScript>();
            } else if (_mapToHandle.mapSave.tip == mapType.image)
            {
                _mapToInstantiate = Instantiate(imageMapPrefab).GetComponentInChildren<mapSettingScript>();
                _mapToInstantiate.imagePathHeight = _mapToHandle.imageHeightPath;
                _mapToInstantiate.imagePathColor = _mapToHandle.imageColorPath;
            }



            // The map description passed in is assigned, not the allMaps entry, so the name and ID
            // that the map receives come from the caller's data.
            _mapToInstantiate.mapClass = _mapClass;

            currentMainMap = _mapToInstantiate;

            Debug.Log("mapname: " + _mapToInstantiate.mapClass.map.mapName);
            UpdMapName(_mapToInstantiate.mapClass.map.mapName);

            // The map is started with the current seed and the new-game flag taken from
            // DataFromMenuScript.
            _mapToInstantiate.FStart(DataFromMenuScript.s.seed, DataFromMenuScript.s.newgame);

            mainscript.s.grassCam.follow = mainscript.s.player.transform;
            // The player's outfit is registered with player1 only once, as in the main-menu
            // branch, and the settings are then reapplied.
            if (!settingsscript.s.playerOutfitSettings.player1.Contains(mainscript.s.player.outfit))
            {
                settingsscript.s.playerOutfitSettings.player1.Add(mainscript.s.player.outfit);
                settingsscript.s.playerOutfitSettings.ApplyToPlayer();
            }
        }
    }

    public string selectedMapName;

    /// <summary>
    /// Stores the name; the overload without parameters rebuilds the label from the stored name, so
    /// the label can be refreshed without passing the name again.
    /// </summary>
    public void UpdMapName(string _mapName)
    {
        selectedMapName = _mapName;
        UpdMapName();
    }

    public void UpdMapName()
    {
        textMapName.text = ls.l.g(ls.w.mapname) + ": " + selectedMapName;
    }
    /// <summary>
    /// currentMainMap is set only by the in-game branch of LoadMap, so in the main menu this call
    /// does nothing.
    /// </summary>
    public void SyncAll()
    {
        if(currentMainMap != null)
        {
            currentMainMap.SyncAll();
        }
    }

    public TMP_InputField IFseedTMP;

    /// <summary>
    /// Each weight field is replaced, in place, by the running total, which gives the thresholds
    /// 100, 175, 240, 305, 360, 415, 470, 525, 580, 635, 690, 720, 750, 805 and 860. A value from
    /// the current date and time is then scaled to 0..860 and matched against those thresholds in
    /// order.
    /// </summary>
    public itemdatabase.CarType RandomStartCar()
    {
        carMaxChance += car01Chance;
        car01Chance = carMaxChance;
        carMaxChance += car02Chance;
        car02Chance = carMaxChance;
        carMaxChance += car02kChance;
        car02kChance = carMaxChance;
        carMaxChance += car03Chance;
        car03Chance = carMaxChance;
        carMaxChance += car03kChance;
        car03kChance = carMaxChance;
        carMaxChance += car04Chance;
        car04Chance = carMaxChance;
        carMaxChance += car05Chance;
        car05Chance = carMaxChance;
        carMaxChance += car06Chance;
        car06Chance = carMaxChance;
        carMaxChance += car06pChance;
        car06pChance = carMaxChance;
        carMaxChance += car08Chance;
        car08Chance = carMaxChance;
        carMaxChance += car08cChance;
        car08cChance = carMaxChance;
        carMaxChance += car09Chance;
        car09Chance = carMaxChance;
        carMaxChance += car09PChance;
        car09PChance = carMaxChance;
        carMaxChance += car10Chance;
        car10Chance = carMaxChance;
        carMaxChance += car10kChance;
        car10kChance = carMaxChance;

        float selectedCar = 0;

        try
        {
            // The year modulo 10000, the month, the day, both the 24-hour and 12-hour hour and the
            // minute are mixed into one integer; weeknum is month times day divided by 7. Within
            // the same minute the result is always the same, so the pick depends on the clock and
            // is not random.
            int st = int.Parse(System.DateTime.Now.ToString("yyyy")) % stResolution;
            int mm = int.Parse(System.DateTime.Now.ToString("MM"));
            int dd = int.Parse(System.DateTime.Now.ToString("dd"));
            int weeknum = (mm * dd) / 7;
            int hh = int.Parse(System.DateTime.Now.ToString("HH"));
            int hh2 = int.Parse(System.DateTime.Now.ToString("hh"));
            int mn = int.Parse(System.DateTime.Now.ToString("mm"));

            int sttemp = (st * -5) + ((mm) * (stResolution/12)) - dd + ((hh + hh2) * (stResolution/24)) + mn * (stResolution/60) + weeknum * (stResolution/52);
            // Folds the sum into the range 0..stResolution; because the test is > and not >=, a
            // value of exactly 10000 stays unchanged.
            while (sttemp > stResolution)
            {
                sttemp -= stResolution;
            }
            while (sttemp < 0)
            {
                sttemp += stResolution;
            }
            // On even weeknum values the position is mirrored, for example 2500 becomes 7500.
            if (weeknum % 2 == 0)
            {
                sttemp = stResolution - sttemp;
            }

            // Scales the position to the total weight: sttemp 5000 gives 0.5 × 860 = 430.
            selectedCar = Mathf.InverseLerp(0, stResolution, sttemp) * carMaxChance;
            Debug.Log("CLOG datetime selectedCar: " + selectedCar.ToString() + " ; st: " + sttemp.ToString() + " \\ " + stResolution.ToString());
        }
        catch
        {
            // The random pick is used only when building the date-based value throws.
            selectedCar = UnityEngine.Random.Range(0, carMaxChance);
            Debug.Log("CLOG random selectedCar: " + selectedCar.ToString());
        }
        // The thresholds are tested in ascending order. With 430, the first threshold above it is
        // 470, so car05 is returned. A value of exactly 860 fails every < test and ends in the
        // final else branch, which returns car01.
        if (selectedCar < car01Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car01.ToString());
            return itemdatabase.CarType.car01;
        }
        else if (selectedCar < car02Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car02.ToString());
            return itemdatabase.CarType.car02;
        }
        else if (selectedCar < car02kChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car02k.ToString());
            return itemdatabase.CarType.car02k;
        }
        else if (selectedCar < car03Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car03.ToString());
            return itemdatabase.CarType.car03;
        }
        else if (selectedCar < car03kChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car03k.ToString());
            return itemdatabase.CarType.car03k;
        }
        else if (selectedCar < car04Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car04.ToString());
            return itemdatabase.CarType.car04;
        }
        else if (selectedCar < car05Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car05.ToString());
            return itemdatabase.CarType.car05;
        }
        else if (selectedCar < car06Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car06.ToString());
            return itemdatabase.CarType.car06;
        }
        else if (selectedCar < car06pChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car06p.ToString());
            return itemdatabase.CarType.car06p;
        }
        else if (selectedCar < car08Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car08.ToString());
            return itemdatabase.CarType.car08;
        }
        else if (selectedCar < car08cChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car08c.ToString());
            return itemdatabase.CarType.car08c;
        }
        else if (selectedCar < car09Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car09.ToString());
            return itemdatabase.CarType.car09;
        }
        else if (selectedCar < car09PChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car09P.ToString());
            return itemdatabase.CarType.car09P;
        }
        else if (selectedCar < car10Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car10.ToString());
            return itemdatabase.CarType.car10;
        }
        else if (selectedCar < car10kChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car10k.ToString());
            return itemdatabase.CarType.car10k;
        }
        else
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car01.ToString());
            return itemdatabase.CarType.car01;
        }
    }

    /// <summary>
    /// Does nothing until FStart has set started, so the references it reads are set up first.
    /// </summary>
    void Update()
    {
        if (!started)
        {
            return;
        }



        if (mainscript.s.player != null && mainScript2.s.inp.mouseDrive)
        {
            mouseDriveHud.SetActive(mainscript.s.showcrosshair2);
            mouseDriveSteer.value = mainScript2.s.inp.steer;
            mouseDriveGas.value = mainScript2.s.inp.throttle;
            mouseDriveBrake.value = mainScript2.s.inp.brake;
        }
        else
        {
            mouseDriveHud.SetActive(false); ;
        }

        // The multiplayer button is shown only while SteamManager reports it is initialised and
        // multiplayer has not been disabled.
        ButtonMulti.SetActive(SteamManager.Initialized && !mainScript2.s.disableMultiplayer);
        // The audio listener is turned off while the player is dead.
        listener.enabled = !mainscript.s.died;
        GSteerValues.SetActive(settingsscript.s.S.CBShowAxesInGame);

        if (settingsscript.s.S.BShowFps)
        {
            // Uses unscaled time, so the FPS text keeps updating while the game is paused; the
            // value is computed from the current frame's delta only, not as an average.
            if (Time.unscaledTime - FlastFpsTime >= 0.5f)
            {
                TextFps.text = ((int)(1 / Time.unscaledDeltaTime)).ToString();
                TextFps2.text = TextFps.text;
                FlastFpsTime = Time.unscaledTime;
            }
        }

        if (mainscript.s.pauseMenuOpen)
        {
            // The pause menu root is hidden while the save/load panel or the settings panel is
            // open, so only one of these is visible at a time.
            Menu.SetActive(!this.SaveLoadObject.activeSelf && !this.SettingsObject.activeSelf);
            // In-game-only and main-menu-only objects are switched according to the mainmenu flag
            // on every frame the pause menu is open.
            foreach (GameObject mi in this.menuInGame)
            {
                mi.SetActive(!DataFromMenuScript.s.mainmenu);
            }

            foreach (GameObject mm in this.menuMainMenu)
            {
                mm.SetActive(DataFromMenuScript.s.mainmenu);
            }
            this.GClock.gameObject.SetActive(true);
            // If formatting the time throws, the clock shows "--:--".
            try
            {
                this.TClock.text = System.DateTime.Now.ToString("HH:mm");
            }
            catch
            {
                this.TClock.text = "--:--";
            }
        }
        else
        {
            GClock.gameObject.SetActive(false);
        }
    }

    public void PressedSettings()
    {
        ResetPressed();
        settingsscript.s.Open();
    }
    public void PressedMainMenuNo()
    {
        ResetPressed();
    }
    /// <summary>
    /// Input is told first, then the exit confirmation is reset, then mainscript resumes;
    /// lastRandomCantSaveText is set back to -1 afterwards.
    /// </summary>
    public void PressedContinue()
    {
        inputscript.i.PressedContinue();
        ResetPressed();
        mainscript.s.PressedContinue();
        saveScreen.lastRandomCantSaveText = -1;
    }

    /// <summary>
    /// Undoes PressedExit: the objects hidden for the confirmation come back, and both exit buttons
    /// are shown again.
    /// </summary>
    public void ResetPressed()
    {
        foreach (GameObject go in DisappearWhenExit)
        {
            go.SetActive(true);
        }
        this.SureExit.SetActive(false);
        this.ButtonExit.SetActive(true);
        this.ButtonMainMenu.SetActive(true);
    }
    /// <summary>
    /// In the main menu the game quits at once; in game, ResetPressed runs first, and then the
    /// normal menu objects are hidden and the confirmation is shown.
    /// </summary>
    public void PressedExit()
    {
        if (DataFromMenuScript.s.mainmenu)
        {
            PressedExitYes();
        }
        else
        {
            ResetPressed();
            foreach (GameObject go in DisappearWhenExit)
            {
                go.SetActive(false);
            }
            SureExit.SetActive(true);
        }
    }

    /// <summary>
    /// Any exception from disconnecting is swallowed, so Application.Quit is reached either way.
    /// </summary>
    public void PressedExitYes()
    {
        Debug.Log("CLOG menuhandler PressedExit");
        try
        {
            if (syncScript.IsConnected())
            {
                syncScript.Disconnect();
            }
        }
        catch
        {

        }
        Application.Quit();
    }
    public void PressedExitNo()
    {
        ResetPressed();
    }
    public void PressedSaveLoad()
    {
        Debug.Log("CLOG menuhandler PressedSaveLoad");
        saveScreen.Open();
    }

    public void PressedMultiplayerInGame()
    {
        Debug.Log("CLOG menuhandler PressedMultiplayerInGame");
        DorbeTix.networkingScript.s.menu.APressedMulti();
    }

    public void PressedContinueMainMenu()
    {
        saveScreen.Load(mainscript.GetLastSavePath());
    }

    /// <summary>
    /// Parses the seed field. When parsing fails, text starting with '-' becomes int.MinValue, any
    /// other non-empty text becomes int.MaxValue, and empty text becomes 0. Example: "99999999999"
    /// overflows and gives 2147483647, and "abc" also gives int.MaxValue. The normalised value is
    /// written back to the field and to DataFromMenuScript.
    /// </summary>
    public void chSeed()
    {
        try
        {
            seed = int.Parse(this.IFseedTMP.text);
        }
        catch
        {
            if (this.IFseedTMP.text.Length > 0)
            {
                if (this.IFseedTMP.text[0] == '-')
                    seed = int.MinValue;
                else
                    seed = int.MaxValue;
            }
            else
            {
                seed = 0;
            }
        }

        this.IFseedTMP.text = seed.ToString();
        DataFromMenuScript.s.seed = seed;
    }

    public int seed;

    /// <summary>
    /// Writes a random integer into the field and then runs it through chSeed, so the field, seed
    /// and DataFromMenuScript.s.seed all end up with the same value.
    /// </summary>
    public void chnewSeed()
    {
        this.IFseedTMP.text = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
        chSeed();
    }

    /// <summary>
    /// Disconnect errors are ignored, so the main menu always loads.
    /// </summary>
    public void PressedMainMenu() //confirm yes
    {
        Debug.Log("CLOG menuhandler PressedMainMenu");
        try
        {
            if (syncScript.IsConnected())
            {
                syncScript.Disconnect();
            }
        }
        catch
        {

        }
        LoadMainMenu();
    }

    /// <summary>
    /// ResetStuff runs before mainmenu is set, so the flag is not cleared by it; FStart in the
    /// reloaded scene branches on this flag.
    /// </summary>
    public void LoadMainMenu()
    {
        DataFromMenuScript.s.ResetStuff();
        DataFromMenuScript.s.mainmenu = true;
        LoadScene();
    }

    public void LoadScene()
    {
        StartCoroutine(DoLoadScene());
    }

    /// <summary>
    /// Waits one frame so the loading text can be drawn before the synchronous LoadScene call takes
    /// over.
    /// </summary>
    IEnumerator DoLoadScene()
    {
        GLoadText.SetActive(true);
        yield return null;
        SceneManager.LoadScene(sceneName);
    }
    /// <summary>
    /// Clears the DataFromMenuScript state and marks a new game, so FStart in the reloaded scene
    /// takes the new-game branch with the current seed and start car.
    /// </summary>
    public void PressedStart()
    {

        Debug.Log("CLOG menuhandler PressedStart");
        DataFromMenuScript.s.ResetStuff();
        DataFromMenuScript.s.newgame = true;
        LoadScene();
    }
}
