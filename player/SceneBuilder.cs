// Stand-in for Unity's scene file: builds "Scene" and the prefabs the game instantiates from the project's own classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Player
{
    public static partial class SceneBuilder
    {
        static GameObject dfmsPrefab, defaultMap, mainMenuMap, bspMap, imageMap, playerPrefab, startPoi;
        static readonly List<GameObject> items = new List<GameObject>();

        public static void Register()
        {
            Engine.SceneBuilder = Build;
            Engine.LoadSceneNow(menuhandler.sceneName);
        }

        public static void Build(string sceneName)
        {
            MakePrefabs();
            if (logScript.s == null) Keep<logScript>("Log");
            if (DorbeTix.networkingScript.s == null) Keep<DorbeTix.networkingScript>("Networking");
            if (SteamP2PMenuHandlerScript.ss == null) Keep<SteamP2PMenuHandlerScript>("SteamP2PMenu");
            if (SteamManager.s == null) Keep<SteamManager>("SteamManager");

            var root = new GameObject("Main");
            var canvas = Child(root, "Canvas").AddComponent<Canvas>();
            Child(root, "EventSystem").AddComponent<EventSystem>();
            var menu = Add<menuhandler>(canvas.gameObject);
            var main = Add<mainscript>(root);
            var main2 = Add<mainScript2>(root);
            var inp = Add<inputscript>(root);
            var settings = Add<settingsscript>(canvas.gameObject, "Settings");
            var lang = Add<ls>(root);
            var save = Add<savedatascript>(root);
            var saveScreen = Add<newSaveScreenScript>(canvas.gameObject, "SaveLoad");
            var gamemode = Add<gamemodesettingsscript>(canvas.gameObject, "GameMode");
            var db = Add<itemdatabase>(root);
            Add<itemPlaceRemoveScript>(root);
            Add<syncScript>(root);
            Add<napszakvaltakozas>(root);
            Add<displaySelectMain>(root);
            Add<soundMainScript>(root);
            Add<buttonSoundMain>(root);
            Add<vrHandsScript>(root);
            Add<thumbleweedMain>(root);
            Add<kaposztaleves>(canvas.gameObject, "Console");

            menu.DFMSPrefab = dfmsPrefab;
            menu.defaultMaps = new List<GameObject> { defaultMap };
            menu.mainMenuMap = mainMenuMap;
            menu.bspMapPrefab = bspMap;
            menu.imageMapPrefab = imageMap;
            menu.language = lang;
            menu.saveScreen = saveScreen;
            main.main2 = main2;
            main.menu = menu;
            main2.inp = inp;
            save.saveScreen = saveScreen;
            db.items = items.ToArray();

            FillTree(root);
        }

        // Objects the game keeps across scene loads (DontDestroyOnLoad in their own Awake).
        static T Keep<T>(string name) where T : Component
        {
            var g = new GameObject(name);
            var c = g.AddComponent<T>();
            FillTree(g);
            return c;
        }

        static GameObject Child(GameObject parent, string name)
        {
            if (parent.m_scene == Engine.PrefabScene) return Engine.NewPrefab(name, parent.transform);
            var g = new GameObject(name);
            g.transform.SetParent(parent.transform, false);
            return g;
        }

        static T Add<T>(GameObject parent, string name = null) where T : Component
            => Child(parent, name ?? typeof(T).Name).AddComponent<T>();

        static void MakePrefabs()
        {
            if (dfmsPrefab != null) return;
            dfmsPrefab = Engine.NewPrefab("DataFromMenu");
            dfmsPrefab.AddComponent<DataFromMenuScript>();

            playerPrefab = Engine.NewPrefab("Player");
            playerPrefab.AddComponent<fpscontroller>();
            playerPrefab.AddComponent<survivalscript>();

            defaultMap = Engine.NewPrefab("Map");
            var map = PrefabChild(defaultMap, "MapSettings").AddComponent<mapSettingScript>();
            map.singlePlayerPrefab = playerPrefab;
            map.mapClass.map.defmapID = "default";
            map.mapClass.map.mapName = "The Long Drive";
            map.terrainGenSettings = new List<terrainGenSettings> { PrefabChild(defaultMap, "TerrainSettings").AddComponent<terrainGenSettings>() };
            map.terrainGen = new List<terrainGenScript> { PrefabChild(defaultMap, "Terrain").AddComponent<terrainGenScript>() };
            map.roadGens = new List<roadGenScript> { PrefabChild(defaultMap, "Roads").AddComponent<roadGenScript>() };
            map.poiGens = new List<poiGenScript> { PrefabChild(defaultMap, "Pois").AddComponent<poiGenScript>() };
            map.dungeonGen = new List<dungeonGeneratorScript> { PrefabChild(defaultMap, "Dungeon").AddComponent<dungeonGeneratorScript>() };
            FillTree(defaultMap);

            mainMenuMap = Engine.NewPrefab("MainMenuMap");
            PrefabChild(mainMenuMap, "Character").AddComponent<playermodeloutfitscript>();
            PrefabChild(mainMenuMap, "Ik").AddComponent<menuIkScript>();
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
            FillTree(imageMap);
            FillTree(playerPrefab);
        }

        static GameObject PrefabChild(GameObject parent, string name) => Engine.NewPrefab(name, parent.transform);

        // The inspector's blank placeholders: every empty engine-object field of the game's components (UI widgets,
        // cameras, sounds, materials, meshes, plain objects) gets a blank one, as a scene's unassigned art would be.
        static void FillTree(GameObject root)
        {
            foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb.GetType().Assembly != typeof(Object).Assembly) Fill(mb, mb.gameObject);
        }

        static readonly Assembly Engine_ = typeof(Object).Assembly;

        static void Fill(object target, GameObject holder)
        {
            foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                if (f.IsInitOnly || f.IsNotSerialized) continue;
                var t = f.FieldType;
                var v = f.GetValue(target);
                if (typeof(Object).IsAssignableFrom(t))
                {
                    if (v is Object o && o != null) continue;
                    var p = Placeholder(t, f.Name, holder);
                    if (p != null) f.SetValue(target, p);
                }
                else if (t.IsClass && t.GetCustomAttribute<SerializableAttribute>() != null && v != null && t.Assembly != Engine_ && !(v is IList))
                    Fill(v, holder);
            }
        }

        static Object Placeholder(Type t, string name, GameObject holder)
        {
            if (t.Assembly != Engine_) return null;
            if (t == typeof(GameObject)) return Child(holder, name);
            if (t == typeof(Transform)) return Child(holder, name).transform;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                return Child(holder, name).AddComponent(t);
            }
            if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var a = (Object)Activator.CreateInstance(t);
            a.name = name;
            return a;
        }
    }
}
