// Stand-in for Unity's scene file: builds "Scene" and the prefabs the game instantiates from the project's own classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Player
{
    public static partial class SceneBuilder
    {
        static GameObject dfmsPrefab, defaultMap, mainMenuMap, bspMap, imageMap, playerPrefab;
        static readonly Dictionary<FieldInfo, GameObject> dbPrefabs = new Dictionary<FieldInfo, GameObject>();

        /// <summary>
        /// The builder is set before the first load, so loading the menu scene already goes through
        /// Build.
        /// </summary>
        public static void Register()
        {
            Engine.SceneBuilder = Build;
            Engine.LoadSceneNow(menuhandler.sceneName);
        }

        /// <summary>
        /// Runs on every scene load. The prefabs come first because the menu and the map settings
        /// take references to them further down.
        /// </summary>
        public static void Build(string sceneName)
        {
            MakePrefabs();
            // Each kept object is made only when no instance survives from an earlier load; a
            // second one would duplicate a DontDestroyOnLoad object.
            if (logScript.s == null) Keep<logScript>("Log");
            if (DorbeTix.networkingScript.s == null)
            {
                var net = new GameObject("Networking");
                net.AddComponent<DorbeTix.networkingScript>().hood = net.AddComponent<DorbeTix.SteamP2PNetworkingUnderTheHoodScript>();
                FillTree(net);
            }
            if (SteamP2PMenuHandlerScript.ss == null) MultiplayerWindow();
            if (SteamManager.s == null) Keep<SteamManager>("SteamManager");

            var root = new GameObject("Main");
            var canvas = Child(root, "Canvas").AddComponent<Canvas>();
            Child(root, "EventSystem").AddComponent<EventSystem>();
            var menu = Add<menuhandler>(canvas.gameObject);
            var main = Add<mainscript>(root);
            var main2 = Add<mainScript2>(root);
            var inp = Add<inputscript>(root);
            var settings = AddOff<settingsscript>(menu.gameObject, "Settings");
            var lang = Add<ls>(root);
            var save = Add<savedatascript>(root);
            var saveScreen = AddOff<newSaveScreenScript>(menu.gameObject, "SaveLoad");
            var gamemode = Add<gamemodesettingsscript>(menu.gameObject, "GameMode");
            var db = AddOff<itemdatabase>(root, "itemdatabase"); // its Awake builds the id tables from the prefab fields
            // The prefab fields are set while the object is still inactive, so the Awake that the
            // next line triggers finds them already in place.
            foreach (var kv in dbPrefabs) kv.Key.SetValue(db, kv.Value);
            db.gameObject.SetActive(true);
            var itemPlaceRemove = Add<itemPlaceRemoveScript>(root);
            ItemStreaming(itemPlaceRemove);
            Add<syncScript>(root);
            DayNight(Add<napszakvaltakozas>(root));
            Add<displaySelectMain>(root);
            Add<soundMainScript>(root);
            Add<buttonSoundMain>(root);
            Add<reflectionMainScript>(root);
            new GameObject("CustomSpace"); // the particle systems' simulation space, found by name
            DevConsole(Add<kaposztaleves>(menu.gameObject, "Console"), main);

            menu.DFMSPrefab = dfmsPrefab;
            menu.defaultMaps = new List<GameObject> { defaultMap };
            menu.mainMenuMap = mainMenuMap;
            menu.bspMapPrefab = bspMap;
            menu.imageMapPrefab = imageMap;
            menu.language = lang;
            menu.saveScreen = saveScreen;
            SaveScreen(saveScreen);
            GameModeWidgets(gamemode, menu);
            settings.menu = menu;
            SettingsTabs(settings);
            settings.playerOutfitSettings = Add<settingsplayercustomscript>(settings.gameObject, "Outfit");
            settings.playerOutfitSettings.outfit = Outfit(settings.playerOutfitSettings.gameObject);
            settings.keyPrefab = Add<controlsKey>(settings.gameObject, "KeyPrefab");
            settings.keyPrefab.buttontexts = Many<TMPro.TextMeshProUGUI>(settings.keyPrefab.gameObject, "Key", 3);
            settings.keyPrefab.buttons = Many<UnityEngine.UI.Button>(settings.keyPrefab.gameObject, "Button", 3);
            main.itemPlaceRemove = itemPlaceRemove;
            MainNumbers(main);
            Radio(main);
            ItemNumbers(main);
            MeleeNumbers(main);
            CargoLayers(main);
            WorkshopNumbers(main);
            SurvivalScene(main);
            AutoSave(main);
            main.customRadio = Add<custommusicscript>(root);
            main.sandStormSpawn = Add<sandStormSpawnScript>(root);
            main.sandStormSpawn.minTime = 600f; main.sandStormSpawn.maxTime = 1800f; main.sandStormSpawn.radius = 500f;
            World(root, db);
            menu.menuOverlayBGs = new[] { new Sprite() };
            menu.menuOverlayBGsKeret = new[] { new Sprite() };
            menu.SettingsObject = settings.gameObject;
            menu.SaveLoadObject = saveScreen.gameObject;
            menu.IF_Seed = menu.IFseedTMP = Child(menu.gameObject, "Seed").AddComponent<TMPro.TMP_InputField>();
            menu.IF_Seed.onEndEdit.AddListener(_ => menu.chSeed());
            main.main2 = main2;
            main.menu = menu;
            main2.inp = inp;
            save.saveScreen = saveScreen;
            SettingsScreen(root, settings, gamemode);
            Menu(menu, settings);
            Vr(main, main2, canvas);

            // The placeholders go in only after all wiring, so they land only on fields the lines
            // above left empty. VrAfterFill runs after this pass.
            FillTree(root);
            VrAfterFill(main, main2);
            Multiplayer(menu);
        }

        // The game mode window's widgets in the order gamemodesettingsscript indexes them: dropdowns map, biome;
        // toggles survival, peaceful enemies, homesick, image invert, repeat, has scale; sliders image height, pixel size,
        // scale column, x offset, y offset, width, height.
        static void GameModeWidgets(gamemodesettingsscript gs, menuhandler menu)
        {
            var win = Child(gs.gameObject, "Window");
            win.SetActive(false);
            // the main menu's windows, opened by OpenMenuWindow(i): 2 is the game mode window
            for (int i = 0; i < 3; i++) menu.menuWindows.Add(new menuhandler.menuWindow { objs = new List<GameObject> { i == 2 ? win : Child(menu.gameObject, "Window" + i) } });
            var maps = Add<dropdownsetting>(win, "Map");
            maps.dtype = dropdownsetting.dropdowntype.maps;
            maps.gsetting = gs;
            menu.dropDownMaps = maps;
            var biome = Add<dropdownsetting>(win, "Biome");
            biome.gsetting = gs;
            gs.dropdrops.AddRange(new[] { maps, biome });
            foreach (var n in new[] { "Survival", "PeacefulEnemies", "Homesick", "ImageInvertHeight", "ImageRepeat", "ImageHasScale" })
                gs.toggles.Add(Add<togglesetting>(win, n));
            // Index 0 is the survival toggle, which defaults to on.
            gs.toggles[0].def = true;
            foreach (var (n, min, max, def) in new[] { ("ImageTerrainHeight", 1f, 5000f, 1000f), ("ImagePixelSize", 0.1f, 100f, 1f),
                ("ImageScaleColumn", 0f, 4096f, 0f), ("ImageXOffset", 0f, 8192f, 0f), ("ImageYOffset", 0f, 8192f, 0f),
                ("ImageWidth", 0f, 8192f, 8192f), ("ImageHeight", 0f, 8192f, 8192f) }) // the whole image
            {
                var sl = Add<slidersettingscript>(win, n);
                // The limits are written to both the slider's own pair and the script's pair, so
                // the two always agree.
                sl.sliderMinValue = sl.minValue = min; sl.sliderMaxValue = sl.maxValue = max; sl.defValue = def;
                gs.sliders.Add(sl);
            }
        }

        // The settings tabs' widgets, as many as settingsscript indexes; sliders as (min, max, default).
        static void SettingsTabs(settingsscript st)
        {
            var w = new[] { (0f, 1f, 0f), (0f, 2f, 1f), (0f, 1f, 1f) }; // a pedal's dead zone, sensitivity, max
            Tab(st.tabGraphics, st, "Graphics", 16, 5, (100f, 25000f, 2000f), (0f, 2000f, 500f), (10f, 300f, 60f));
            // Ten sliders from 0 to 10, each defaulting to 1.
            Tab(st.tabControls, st, "Controls", 8, 0, Enumerable.Repeat((0f, 10f, 1f), 10).ToArray());
            // One slider from -1 to 1, followed by five pedal triples: 1 + 5 × 3 = 16 sliders.
            Tab(st.tabSteeringWheel, st, "SteeringWheel", 12, 0, new[] { (-1f, 1f, 0f) }.Concat(Enumerable.Repeat(w, 5).SelectMany(x => x)).ToArray());
            Tab(st.tabMisc, st, "Misc", 20, 4, (0f, 1f, 1f), (30f, 120f, 70f), (30f, 120f, 70f), (0f, 5f, 1f));
            Tab(st.tabPlayer, st, "Player", 0, 0);
        }

        static void Tab(settingsscript.tab tab, settingsscript st, string name, int toggles, int dropdowns, params (float min, float max, float def)[] sliders)
        {
            var g = Child(st.gameObject, name);
            tab.obj = new[] { g };
            tab.toggles = new togglesetting[toggles];
            for (int i = 0; i < toggles; i++) (tab.toggles[i] = Add<togglesetting>(g, "Toggle" + i)).settings = st;
            tab.dropdrops = new dropdownsetting[dropdowns];
            for (int i = 0; i < dropdowns; i++) (tab.dropdrops[i] = Add<dropdownsetting>(g, "Dropdown" + i)).setting = st;
            tab.sliders = new slidersettingscript[sliders.Length];
            for (int i = 0; i < sliders.Length; i++)
            {
                var sl = tab.sliders[i] = Add<slidersettingscript>(g, "Slider" + i);
                sl.settings = st;
                sl.sliderMinValue = sl.minValue = sliders[i].min; sl.sliderMaxValue = sl.maxValue = sliders[i].max; sl.defValue = sliders[i].def;
            }
        }

        // Day and night: a 30-minute day, 10-minute night, 2-minute dawn and dusk; the per-biome colours and values
        // (desert, snow, green: napszakvaltakozas.LerpColor/LerpFloat read three), blank but for the sky's and fog's colours,
        // the fog's density and the ambience's volumes (each biome's day and night sound, looping, heard in its own time).
        static void DayNight(napszakvaltakozas n)
        {
            n.DayAmbientSound = Many<AudioSource>(n.gameObject, "DayAmbient", 3);
            n.NightAmbientSound = Many<AudioSource>(n.gameObject, "NightAmbient", 3);
            // Each clip is one second long: 44100 samples at 44100 Hz, one channel.
            foreach (var a in n.DayAmbientSound.Concat(n.NightAmbientSound)) { a.clip = AudioClip.Create(a.name, 44100, 1, 44100, false); a.loop = true; }
            n.minute = true; n.daytime = 30f; n.nighttime = 10f; n.reggelTime = 2f; n.esteTime = 2f;
            // Every Color[] and float[] field gets three zeroed elements, one per biome. Fields
            // the lines below don't replace stay black or 0.
            foreach (var f in typeof(napszakvaltakozas).GetFields())
                if (f.FieldType == typeof(Color[]) || f.FieldType == typeof(float[])) f.SetValue(n, Array.CreateInstance(f.FieldType.GetElementType(), 3));
            Color night = new Color(0.04f, 0.04f, 0.06f);
            n.skyColors = new[] { new Color(0.75f, 0.65f, 0.5f), new Color(0.7f, 0.8f, 0.9f), new Color(0.5f, 0.7f, 1f) };
            n.daySkyGroundColors = new[] { new Color(0.6f, 0.5f, 0.35f), new Color(0.85f, 0.85f, 0.9f), new Color(0.35f, 0.45f, 0.3f) };
            n.dayFogColors = new[] { new Color(0.8f, 0.72f, 0.55f), new Color(0.85f, 0.88f, 0.92f), new Color(0.6f, 0.7f, 0.8f) };
            // Both fields share one array, so writing an element through either field changes the
            // other too.
            n.nightSkyGroundColors = n.nightFogColors = new[] { night, night, night };
            n.fogDensityDays = new[] { 0.0008f, 0.002f, 0.001f }; n.fogDensityNights = new[] { 0.0015f, 0.003f, 0.002f };
            // These two fields share one array as well.
            n.dayAmbientSoundVolumeDay = n.nightAmbientSoundVolumeNight = new[] { 1f, 1f, 1f };
        }

        // Objects the game keeps across scene loads (DontDestroyOnLoad in their own Awake).
        static T Keep<T>(string name) where T : Component
        {
            var g = new GameObject(name);
            var c = g.AddComponent<T>();
            // The placeholders are filled right after the component is added, before anything else
            // can read its fields.
            FillTree(g);
            return c;
        }

        // A player model: the two characters (man, woman) whose outfit segments the settings colour.
        static playermodeloutfitscript Outfit(GameObject parent)
        {
            var o = Add<playermodeloutfitscript>(parent, "Model");
            o.characters = new[] { Add<characterscript>(o.gameObject, "Man"), Add<characterscript>(o.gameObject, "Woman") };
            return o;
        }

        static T[] Many<T>(GameObject parent, string name, int n) where T : Component
        {
            var a = new T[n];
            for (int i = 0; i < n; i++) a[i] = Add<T>(parent, name + i);
            return a;
        }

        // A window that the scene keeps closed until a button opens it: inactive before its component wakes.
        static T AddOff<T>(GameObject parent, string name) where T : Component
        {
            var g = Child(parent, name);
            // Deactivating before AddComponent matters: adding the component to an active object
            // would run its Awake immediately.
            g.SetActive(false);
            return g.AddComponent<T>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            // A child of a prefab is made as a prefab under it, so it stays in the same scene as
            // its parent.
            if (parent.m_scene == Engine.PrefabScene) return Engine.NewPrefab(name, parent.transform);
            var g = new GameObject(name);
            // Passing false keeps the new child's local position, rotation and scale at identity
            // under the parent.
            g.transform.SetParent(parent.transform, false);
            return g;
        }

        static T Add<T>(GameObject parent, string name = null) where T : Component
            => Child(parent, name ?? typeof(T).Name).AddComponent<T>();

        static void MakePrefabs()
        {
            // Runs once per process; later scene loads reuse the prefabs made on the first call.
            if (dfmsPrefab != null) return;
            dfmsPrefab = Engine.NewPrefab("DataFromMenu");
            dfmsPrefab.AddComponent<DataFromMenuScript>().startcar = itemdatabase.CarType.none; // no car chosen: a new game rolls one

            playerPrefab = Engine.NewPrefab("Player");
            PlayerParts(playerPrefab.AddComponent<fpscontroller>(), playerPrefab.AddComponent<survivalscript>());
            playerPrefab.AddComponent<visszarako>(); // moved back with the world when the floating origin shifts
            PlayerInventory(playerPrefab.GetComponent<fpscontroller>());

            defaultMap = Engine.NewPrefab("Map");
            var map = PrefabChild(defaultMap, "MapSettings").AddComponent<mapSettingScript>();
            map.singlePlayerPrefab = playerPrefab;
            map.mapClass.map.defmapID = "default";
            map.mapClass.map.mapName = "The Long Drive";
            MapTerrain(defaultMap, map);
            map.roadGens = new List<roadGenScript> { PrefabChild(defaultMap, "Roads").AddComponent<roadGenScript>() };
            map.poiGens = new List<poiGenScript> { PrefabChild(defaultMap, "Pois").AddComponent<poiGenScript>() };
            var dg = PrefabChild(defaultMap, "Dungeon").AddComponent<dungeonGeneratorScript>();
            dg.tileSize = 4f; dg.mapSize = 4; dg.corridorLength = 6;
            foreach (var n in new[] { "Cellar", "Corridor", "Room" }) // dungeonGeneratorScript.tileTipus
            {
                var tile = new dungeonGeneratorScript.tilePrefabclass();
                Fill(tile, PrefabChild(dg.gameObject, n));
                dg.tiles.Add(tile);
            }
            map.dungeonGen = new List<dungeonGeneratorScript> { dg };
            FillTree(defaultMap);

            mainMenuMap = Engine.NewPrefab("MainMenuMap");
            PrefabChild(mainMenuMap, "Character").AddComponent<playermodeloutfitscript>();
            PrefabChild(mainMenuMap, "Ik").AddComponent<menuIkScript>();
            VrMenuRig(mainMenuMap);
            FillTree(mainMenuMap);

            bspMap = Engine.NewPrefab("BspMap");
            var bm = PrefabChild(bspMap, "MapSettings").AddComponent<mapSettingScript>();
            bm.singlePlayerPrefab = playerPrefab;
            bm.bspOpen = PrefabChild(bspMap, "Bsp").AddComponent<bspOpenScript>();
            FillTree(bspMap);

            imageMap = Engine.NewPrefab("ImageMap");
            var im = PrefabChild(imageMap, "MapSettings").AddComponent<mapSettingScript>();
            im.singlePlayerPrefab = playerPrefab;
            im.imageMapLoad = PrefabChild(imageMap, "ImageLoad").AddComponent<imageMapLoadScript>();
            MapTerrain(imageMap, im); // the terrain's height and biome read the image (terrainGenSettings.Height, Biome)
            FillTree(imageMap);
            PlayerDisplays(playerPrefab.GetComponent<fpscontroller>());
            VrHands(playerPrefab.GetComponent<fpscontroller>().CamParent);
            // The player prefab is filled only after its parts and displays are wired; OwnSensors
            // runs after the fill.
            FillTree(playerPrefab);
            OwnSensors(playerPrefab);
            // itemdatabase's prefabs (items, buildings, roads, cars): blank ones, but the start house
            foreach (var f in typeof(itemdatabase).GetFields())
                if (f.FieldType == typeof(GameObject)) dbPrefabs[f] = f.Name == "bkezdohaz" ? StartHouse() : Engine.NewPrefab(f.Name);
            SaveableStartCars();
            Vehicles();
            Items();
            Melee();
            Gear();
            Workshop();
            Devices();
            SurvivalPrefabs();
            Creatures(defaultMap, playerPrefab);
            VehicleLoot();
        }

        // A map's terrain (tiles of 500 m, drawn 1 km around the player) and the player's start, set on the terrain.
        static void MapTerrain(GameObject mapPrefab, mapSettingScript map)
        {
            var ts = PrefabChild(mapPrefab, "TerrainSettings").AddComponent<terrainGenSettings>();
            TerrainNoises(ts);
            map.terrainGenSettings = new List<terrainGenSettings> { ts };
            var tg = PrefabChild(mapPrefab, "Terrain").AddComponent<terrainGenScript>();
            // Seventeen vertices per side give 16 gaps, so 500 / 16 = 31.25 m between vertices. A
            // 1000 m draw distance reaches two tiles out in each direction.
            tg.setting = ts; tg.terrainName = "Terrain"; tg.tileSize = 500f; tg.resolution = 17; tg.drawDistance = 1000f;
            tg.hasCollider = tg.roadAffectsThis = tg.poiAffectsThis = true;
            map.terrainGen = new List<terrainGenScript> { tg };
            var start = PrefabChild(mapPrefab, "PlayerStart").transform;
            map.singlePlayerStart = start;
            map.startAlign = new List<Transform> { start };
        }

        // The terrain's shape: one layer of rolling hills (two noises, 2 km and 300 m across); four biome noises (the
        // colour channels terrainGenSettings.Biome reads), 3 to 6 km across; snow from 250 m up.
        static void TerrainNoises(terrainGenSettings ts)
        {
            terrainGenSettings.noiseSetting N(float freq, float ampl, int octaves = 2) => new terrainGenSettings.noiseSetting
                { freq = freq, ampl = ampl, octaves = octaves, lacunarity = 2f, persistence = 0.5f, coverage = 0f, transition = 1f };
            // Snow runs between 250 m and 400 m.
            ts.snowMinHeight = 250d; ts.snowMaxHeight = 400d;
            ts.terrainNoises = new[] { new terrainGenSettings.Noises { noises = new[] { N(2000f, 120f), N(300f, 12f) } } };
            // each channel its own noise: desert (r) on about 45% of the land, g and a likewise, snow (b) on about 15%
            terrainGenSettings.Noises B(float freq, float coverage)
            {
                var b = N(freq, 1f, 0);
                b.coverage = coverage; b.transition = 0.1f;
                return new terrainGenSettings.Noises { noises = new[] { b } };
            }
            ts.biomeNoises = new[] { B(5000f, 0.4f), B(4000f, 0.4f), B(6000f, 0.2f), B(3000f, 0.4f) };
        }

        // The player's parts that fpscontroller and survivalscript reach: blood, bladder and its cap, the drinking cap,
        // heat haze, the hum's stimulus, the outfit.
        static void PlayerParts(fpscontroller fps, survivalscript surv)
        {
            var p = fps.gameObject;
            fps.survival = surv;
            surv.player = fps;
            surv.blood = Add<tankscript>(p, "Blood");
            fps.bladder = Add<tankscript>(p, "Bladder");
            fps.piss = Add<tankcapscript>(p, "Piss");
            // The cap drains the bladder tank.
            fps.piss.Tank = fps.bladder;
            fps.drink = Add<tankcapscript>(p, "Drink");
            fps.ShaderHeatHaze = Add<postprocessingscript>(p, "HeatHaze");
            fps.humStimul = Add<stimulscript>(p, "Hum");
            fps.humStimul.sound = true;
            fps.humStimul.stimuls.Add(new stimul(Vector3.zero, stimulType.threat, 0f));
            fps.CharacterRoot = Child(p, "CharacterRoot").transform; // the model that fpscontroller shows or hides
            fps.outfit = Outfit(fps.CharacterRoot.gameObject);
            // Every name must be a public field whose type is a Component; Parts throws for a
            // missing field.
            Parts(fps, "grounded", "canwalljump", "canwalljump2", "interiorsens", "pointKefe", "playerm", "mass", "stepScript", "ppc",
                "anim", "playercamsub", "chelptext", "wearedRenderer", "meleeWeaponHandle", "ragdolPos", "screenshot", "depthscreenshot");
            Parts(fps.pointKefe, "slide");
            PlayerBody(fps);
            fps.meleeWeaponHandle.player = fps;
            fps.ppc.TemperatureValues = new float[3]; // per biome, read by napszakvaltakozas.LerpFloat
            fps.humClips = new[] { new AudioClip() }; fps.humStartClips = new[] { new AudioClip() }; fps.humStimulValues = new[] { 1f };
            var ragdoll = Engine.NewPrefab("Ragdoll");
            ragdoll.AddComponent<ragdolPosScript>();
            ragdoll.AddComponent<playermodeloutfitscript>().characters = new[] { Add<characterscript>(ragdoll, "Man"), Add<characterscript>(ragdoll, "Woman") };
            FillTree(ragdoll);
            fps.prefabRagdol = ragdoll;
        }

        // The named fields of a component, each given a part of its field's type (a child object with that component).
        static void Parts(Component c, params string[] fields)
        {
            foreach (var n in fields)
            {
                // A missing or renamed field fails here with the type and field name, instead of
                // failing later as a null.
                var f = c.GetType().GetField(n) ?? throw new ArgumentException(c.GetType().Name + "." + n);
                f.SetValue(c, Child(c.gameObject, n).AddComponent(f.FieldType));
            }
        }

        // The start house (itemdatabase.pois[1]): a poiScript whose fixed spawn holds one inactive start car per
        // itemdatabase.CarType, 10 m in front of it; fixedSpawnScript switches on mainscript.StartCar's. Its yard is level.
        static GameObject StartHouse()
        {
            var house = Engine.NewPrefab("bkezdohaz");
            var poi = house.AddComponent<poiScript>();
            poi.fixedSpawn = Engine.NewPrefab("StartHouseFixedSpawn");
            var fs = poi.fixedSpawn.AddComponent<fixedSpawnScript>();
            fs.useStartCar = true;
            foreach (var name in Enum.GetNames(typeof(itemdatabase.CarType)))
            {
                var car = PrefabChild(poi.fixedSpawn, name);
                // Placed 10 m along the house's local z axis.
                car.transform.localPosition = new Vector3(0f, 0f, 10f);
                car.SetActive(false);
                Car(car);
                fs.startCars.Add(car);
            }
            // its yard, the ground poiGenScript levels (the marker's scale): 90 m square, so that it reaches the terrain's
            // vertices around the house (31 m apart) and the ground is level where the house's vehicles stand
            var yard = PrefabChild(house, "Ground");
            yard.transform.localScale = new Vector3(90f, 1f, 90f);
            yard.AddComponent<terrainHeightAlignToBuildingScript>();
            DevBacon(house);
            FillTree(house);
            FillTree(poi.fixedSpawn);
            return house;
        }

        // A car: what carscript and its start reach.
        static void Car(GameObject g)
        {
            g.AddComponent<Rigidbody>();
            g.AddComponent<visszarako>();
            var c = g.AddComponent<carscript>();
            Parts(c, "hornUsable", "ignitionUsable", "handbrakeUsable", "lightUsable");
            // the gearbox: reverse, neutral, four forward gears (carscript indexes gears[gear + 1])
            c.gears = new[] { -3.5f, 0f, 3.5f, 2.1f, 1.4f, 1f }.Select((r, i) =>
            {
                // A ratio of 0 marks neutral, the only gear that runs free.
                var gear = new carscript.gearc { ratio = r, freeRun = r == 0f };
                Fill(gear, PrefabChild(g, "Gear" + i));
                return gear;
            }).ToArray();
            CarParts(g, c);
        }

        static GameObject PrefabChild(GameObject parent, string name) => Engine.NewPrefab(name, parent.transform);

        // The inspector's blank placeholders: every empty engine-object field of the game's components (UI widgets,
        // cameras, sounds, materials, meshes, plain objects) gets a blank one, as a scene's unassigned art would be.
        static void FillTree(GameObject root)
        {
            // Passing true includes inactive objects, such as AddOff windows and start cars. The
            // engine's own components are left as they are.
            foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb.GetType().Assembly != EngineAssembly) Fill(mb, mb.gameObject);
        }

        static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        static void Fill(object target, GameObject holder)
        {
            foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // This follows Unity's serialization rules: a field is filled only if it is public
                // or marked [SerializeField], and not readonly or [NonSerialized].
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                if (f.IsInitOnly || f.IsNotSerialized) continue;
                var t = f.FieldType;
                var v = f.GetValue(target);
                if (typeof(Object).IsAssignableFrom(t))
                {
                    // The comparison uses Unity's != operator, so a destroyed object counts as
                    // empty and gets a placeholder.
                    if (v is Object o && o != null || SelfFilled.Contains(f)) continue;
                    var p = Placeholder(t, f.Name, holder);
                    // When Placeholder returns null, the field stays null.
                    if (p != null) f.SetValue(target, p);
                }
                else if (t.IsClass && t.GetCustomAttribute<SerializableAttribute>() != null && v != null && t.Assembly != EngineAssembly && !(v is IList))
                    Fill(v, holder);
            }
        }

        // Fields the game's code fills itself: one that a method tests for null and sets (if (parent == null) parent = ...)
        // stays null, as Unity leaves a field that the scene does not assign. Read from the methods' IL.
        static HashSet<FieldInfo> selfFilled;
        /// <summary>
        /// The IL scan runs once, the first time it is needed.
        /// </summary>
        static HashSet<FieldInfo> SelfFilled => selfFilled ??= FindSelfFilled();

        static HashSet<FieldInfo> FindSelfFilled()
        {
            // Opcodes are keyed by their Value. Two-byte opcodes carry the 0xFE prefix in their
            // high byte.
            var ops = typeof(OpCodes).GetFields().Select(x => (OpCode)x.GetValue(null)).ToDictionary(o => o.Value);
            var found = new HashSet<FieldInfo>();
            var flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var type in typeof(mainscript).Assembly.GetTypes())
                foreach (var m in type.GetMethods(flags).Cast<MethodBase>().Concat(type.GetConstructors(flags)))
                {
                    var il = m.GetMethodBody()?.GetILAsByteArray();
                    if (il == null) continue;
                    var code = new List<(short op, int arg)>();
                    for (int i = 0; i < il.Length;)
                    {
                        short v = il[i++];
                        // After the 0xFE prefix, the next byte completes the opcode.
                        if (v == OpCodes.Prefix1.Value) v = (short)(0xFE00 | il[i++]);
                        var ot = ops[v].OperandType.ToString();
                        // Operand sizes: InlineVar 2 bytes, InlineI8 and InlineR 8, ShortInlineR
                        // 4, other Short kinds 1, everything else 4. A switch has a 4-byte count
                        // plus 4 bytes per target, so 3 targets take 4 + 12 = 16 bytes.
                        int size = ot == "InlineNone" ? 0 : ot == "InlineVar" ? 2 : ot == "InlineI8" || ot == "InlineR" ? 8 : ot == "ShortInlineR" ? 4
                            : ot == "InlineSwitch" ? 4 + 4 * BitConverter.ToInt32(il, i) : ot.StartsWith("Short") ? 1 : 4;
                        // Only 4-byte operands are kept, since field and method tokens are 4
                        // bytes; other operands are stored as 0.
                        code.Add((v, size == 4 ? BitConverter.ToInt32(il, i) : 0));
                        i += size;
                    }
                    // The generic arguments let tokens inside generic types and methods resolve.
                    Type[] ta = type.IsGenericType ? type.GetGenericArguments() : null, ma = m.IsGenericMethod ? m.GetGenericArguments() : null;
                    FieldInfo F(int k) => m.Module.ResolveField(code[k].arg, ta, ma);
                    string Call(int k) => k < code.Count && code[k].op == OpCodes.Call.Value ? m.Module.ResolveMethod(code[k].arg, ta, ma).Name : null;
                    var tested = new HashSet<FieldInfo>();
                    for (int k = 0; k < code.Count; k++)
                        if (code[k].op == OpCodes.Ldfld.Value && (Call(k + 1) == "op_Implicit" || k + 2 < code.Count && code[k + 1].op == OpCodes.Ldnull.Value && Call(k + 2) is "op_Equality" or "op_Inequality"))
                            tested.Add(F(k)); // ldfld F; (ldnull; F == null) or (bool)F
                    // A field counts only when the same method both tests it and stores to it.
                    for (int k = 0; k < code.Count; k++)
                        if (code[k].op == OpCodes.Stfld.Value && tested.Contains(F(k))) found.Add(F(k));
                }
            return found;
        }

        // The game's own widget wrappers, which its windows hold by the dozen: blank ones like the engine's widgets.
        static readonly Type[] Widgets = { typeof(dropdownsetting), typeof(slidersettingscript), typeof(togglesetting) };

        static Object Placeholder(Type t, string name, GameObject holder)
        {
            if (Array.IndexOf(Widgets, t) >= 0)
            {
                // The game's widgets get a child object with the component, and that component is
                // then filled in turn.
                var w = Child(holder, name).AddComponent(t);
                Fill(w, w.gameObject);
                return w;
            }
            // All other types from the game's own code stay null.
            if (t.Assembly != EngineAssembly) return null;
            if (t == typeof(Rigidbody) || t == typeof(WheelCollider)) return null; // a blank body would fall, a blank wheel would hold a car up
            if (t == typeof(GameObject)) return Child(holder, name);
            if (t == typeof(Transform)) return Child(holder, name).transform;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                var g = Child(holder, name);
                // The RectTransform is added first, so the UI component sits on it.
                if (t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro") g.AddComponent<RectTransform>(); // a UI object
                return g.AddComponent(t);
            }
            // Engine objects that aren't components, such as materials, meshes and clips, need a
            // public parameterless constructor; otherwise the field stays null.
            if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var a = (Object)Activator.CreateInstance(t);
            a.name = name;
            return a;
        }
    }
}
