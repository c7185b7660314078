/*
 * Sets up and streams a procedurally generated map. FStart stores the seed, passes it to NoiseS3D,
 * and starts the map loaders and generators through RestartMap. It then snaps start markers onto
 * the first terrain, spawns the single player and registers the player's body in genArounds. Once
 * started is set, Update runs one full UpdInstant pass on the first frame, then each frame updates
 * roads, POIs, terrain and thumbleweeds in that order. genArounds is shared state: a list of
 * tracked transforms whose destroyed entries are pruned and whose positions are cached in upos
 * before each update. CoordSeed derives per-position seeds from the map seed.
 */
using System.Collections.Generic;
using UnityEngine;

public class mapSettingScript : MonoBehaviour
{
    /// <summary>
    /// Gates Update; only FStart sets it, so nothing streams before FStart has run.
    /// </summary>
    public bool started;
    public bool restart;
    public gamemodesettingsscript.mapClass mapClass;
    public string imagePathHeight;
    public string imagePathColor;
    public int seed;
    public bool useAsync;
    public bool useAsync2;
    public GameObject singlePlayerPrefab;
    public Transform singlePlayerStart;
    public List<terrainGenScript> terrainGen;
    public List<terrainGenSettings> terrainGenSettings;
    public List<roadGenScript> roadGens;
    public List<poiGenScript> poiGens;
    public List<dungeonGeneratorScript> dungeonGen;
    public List<thumbleweedMain> thumbleweeds;
    public List<Transform> startAlign;
    public bspOpenScript bspOpen;
    public imageMapLoadScript imageMapLoad;
    public List<genAround> genArounds;
    public bool newGame;
    /// <summary>
    /// False until the first Update after FStart has run UpdInstant; nothing in this class resets
    /// it, so the instant pass happens once per component.
    /// </summary>
    public bool firstRun;

    /// <summary>
    /// Pairs a tracked transform with upos, its last known position, which CheckNull copies in
    /// before each update pass.
    /// </summary>
    [System.Serializable]
    public class genAround
    {
        public Transform t;
        public Vector3 upos;
        public genAround(Transform _t)
        {
            t = _t;
        }
    }

    public void SyncAll()
    {

    }

    /// <summary>
    /// Walks genArounds in place and steps i back after RemoveAt so the entry shifted into slot i
    /// is not skipped: for [A, destroyed, B], index 1 is removed, i returns to 0, and the next
    /// check at index 1 reaches B.
    /// </summary>
    private void CheckNull()
    {
        for (int i = 0; i < genArounds.Count; i++)
        {
            if (genArounds[i].t == null)
            {
                genArounds.RemoveAt(i);
                i--;
            }
            else
            {
                genArounds[i].upos = genArounds[i].t.position;
            }
        }
    }

    /// <summary>
    /// Order matters: NoiseS3D.seed is set before RestartMap starts the generators, and the player
    /// is spawned only after terrain exists, so the start markers can be aligned to it.
    /// </summary>
    public void FStart(int _seed, bool _newGame)
    {
        started = true;
        seed = _seed;
        newGame = _newGame;
        // The list is created here if it is missing, because AddGenAround below and CheckNull in
        // Update both index into it.
        if (genArounds == null)
        {
            genArounds = new List<genAround>();
        }
        NoiseS3D.seed = seed;
        RestartMap();

        //Initial align
        if (startAlign != null && terrainGen != null && terrainGen.Count > 0)
        {
            for (int i = 0; i < startAlign.Count; i++)
            {
                // Only terrainGen[0]'s setting is used to move each start marker, even when
                // several terrain generators exist.
                startAlign[i].position = terrainGen[0].setting.UnityPosAt(startAlign[i].position);
            }
        }

        if (singlePlayerPrefab != null)
        {
            if (singlePlayerStart != null)
            {
                // Without a singlePlayerStart the player spawns at the world origin; the spawn
                // rotation is overwritten after the player's FStart.
                mainscript.s.player = Instantiate(singlePlayerPrefab, singlePlayerStart.position, Quaternion.Euler(0, -90, 0)).GetComponent<fpscontroller>();
            }
            else
            {
                mainscript.s.player = Instantiate(singlePlayerPrefab, Vector3.zero, Quaternion.Euler(0, -90, 0)).GetComponent<fpscontroller>();
            }
            mainscript.s.player.input = mainScript2.s.inp;
            mainscript.s.player.FStart();
            // The root is reset to identity and facing is carried by BodyRot instead, taking only
            // the start marker's yaw, or 0.
            mainscript.s.player.transform.rotation = Quaternion.Euler(0, 0, 0);
            if (singlePlayerStart != null)
            {
                mainscript.s.player.BodyRot.eulerAngles = new Vector3(0, singlePlayerStart.eulerAngles.y, 0);
            }
            else
            {
                mainscript.s.player.BodyRot.eulerAngles = new Vector3(0, 0, 0);
            }

            // On a multiplayer client whose spawn type is nearHost, the player is teleported to
            // the host's position plus a flat offset of length 0.5 in a random direction, e.g. a
            // unit direction of (0.6, 0.8) gives an offset of (0.3, 0, 0.4).
            if (DataFromMenuScript.s.multi && !syncScript.IsHostOrSingle() && syncScript.GetSpawnType() == SteamP2PMenuHandlerScript.startSpawnType.nearHost)
            {
                Vector2 _p1 = UnityEngine.Random.insideUnitCircle.normalized;
                var _p2 = new Vector3(_p1.x, 0, _p1.y) * 0.5f;
                mainscript.s.player.Teleport(mainscript.UnityPosFromGlobal(DataFromMenuScript.s.multiHostPos) + _p2);
            }

            // The player's body becomes a genAround, so its position is refreshed into upos on
            // every update pass.
            AddGenAround(mainscript.s.player.BodyRot);
        }
        mainscript.s.SettingsRefreshed();
    }

    /// <summary>
    /// Map sources are loaded first (BSP, then image maps), then terrain settings before terrain
    /// generators, then dungeons, roads and POIs, each given this component. Missing lists are
    /// skipped. Thumbleweeds are not started here; they only receive their list index.
    /// </summary>
    public void RestartMap()
    {
        if (bspOpen != null)
        {
            bspOpen.Load(pathscript.mapPath(), mapClass.map.mapName, newGame);
        }
        if (imageMapLoad != null)
        {
            imageMapLoad.Load(imagePathHeight, imagePathColor, mapClass);
        }

        if (terrainGenSettings != null)
        {
            for (int i = 0; i < terrainGenSettings.Count; i++)
            {
                terrainGenSettings[i].FStart(this);
            }
        }

        if (terrainGen != null)
        {
            for (int i = 0; i < terrainGen.Count; i++)
            {
                terrainGen[i].FStart(this);
            }
        }

        if (dungeonGen != null)
        {
            for (int i = 0; i < dungeonGen.Count; i++)
            {
                dungeonGen[i].FStart(this);
            }
        }

        if (roadGens != null)
        {
            for (int i = 0; i < roadGens.Count; i++)
            {
                roadGens[i].FStart(this);
            }
        }

        if (poiGens != null)
        {
            for (int i = 0; i < poiGens.Count; i++)
            {
                // Each POI generator also receives its position in poiGens.
                poiGens[i].FStart(this, i);
            }
        }

        if (thumbleweeds != null)
        {
            for (int i = 0; i < thumbleweeds.Count; i++)
            {
                thumbleweeds[i].index = i;
            }
        }
    }

    public void AddGenAround(Transform _t)
    {
        genArounds.Add(new genAround(_t));
    }

    /// <summary>
    /// Runs one synchronous pass over all generators, used on the first started frame. POIs are
    /// updated with false both before and after the roads' instant update, then terrain is updated,
    /// and finally item placement and the saved player seating are handled.
    /// </summary>
    public void UpdInstant()
    {
        CheckNull();
        if (poiGens != null)
        {
            for (int i = 0; i < poiGens.Count; i++)
            {
                poiGens[i].Upd(false);
            }
        }
        if (roadGens != null)
        {
            for (int i = 0; i < roadGens.Count; i++)
            {
                roadGens[i].UpdInstant();
            }
        }
        if (poiGens != null)
        {
            for (int i = 0; i < poiGens.Count; i++)
            {
                poiGens[i].Upd(false);
            }
        }
        if (terrainGen != null)
        {
            for (int i = 0; i < terrainGen.Count; i++)
            {
                terrainGen[i].Upd();
            }
        }
        itemPlaceRemoveScript.s.Upd();
        savedatascript.s.LoadPlayerSit();
    }

    void Update()
    {
        if (!started) return;
        CheckNull();
        // On the first frame after FStart, the instant pass runs, loading is switched off through
        // DataFromMenuScript and firstRun is latched; the regular per-frame pass below still runs
        // in the same frame.
        if (!firstRun)
        {
            UpdInstant();
            DataFromMenuScript.s.SetLoad(false);
            firstRun = true;
            homesickscript home = FindObjectOfType<homesickscript>();
            // In homesick mode 2, every chunk of the first POI generator is scanned for spawned
            // POIs with prefabId 1; the last match found becomes both FirstHome and MoveTo, and
            // home.FStart is called even when no match exists.
            if (home != null && poiGens.Count > 0 && gamemodesettingsscript.s.S.map.homesickMode == 2)
            {
                foreach (var c in poiGens[0].chunks.Values) foreach (var p in c.pois.Values) if (p.prefabId == 1 && p.obj != null) home.FirstHome = home.MoveTo = p.obj.transform;
                home.FStart();
            }
        }
        // Regular per-frame order: roads, then POIs with true, then terrain, then thumbleweeds.
        if (roadGens != null)
        {
            for (int i = 0; i < roadGens.Count; i++)
            {
                roadGens[i].Upd();
            }
        }
        if (poiGens != null)
        {
            for (int i = 0; i < poiGens.Count; i++)
            {
                poiGens[i].Upd(true);
            }
        }
        if (terrainGen != null)
        {
            for (int i = 0; i < terrainGen.Count; i++)
            {
                terrainGen[i].Upd();
            }
        }
        if (thumbleweeds != null)
        {
            for (int i = 0; i < thumbleweeds.Count; i++)
            {
                thumbleweeds[i].Upd();
            }
        }
    }

    /// <summary>
    /// Casts the double-precision coordinate to Vector3 and delegates, so both overloads give the
    /// same seed for the same float position.
    /// </summary>
    public int CoordSeed(Vector3d _coord)
    {
        return CoordSeed((Vector3)_coord);
    }

    public int CoordSeed(Vector3 _coord)
    {
        // Adds the coordinate's hash to the map seed; in an unchecked context the int sum wraps on
        // overflow instead of failing.
        return seed + _coord.GetHashCode();
    }
}
