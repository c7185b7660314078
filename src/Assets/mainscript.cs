/*
 * Serves as the game's central scene controller. Awake stores the instance in the static field s,
 * and FStart initialises a run. Update then drives the HUD, autosave, sleep, death fade, radio
 * playback, cursor state and time scale every frame, while a coroutine periodically re-centres the
 * world and checks whether objects have fallen under the map. The file also holds shared static
 * helpers that other scripts call through s. These cover conversion between global and scene
 * coordinates, one-shot audio playback, spawning, crosshair state and icon capture. It defines
 * nested data types for fluid mixtures, radio channels and mirrors, and the fluid and radio types
 * read s for shared tables and modifiers.
 */
using static ls;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Steamworks;
using System;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.XR.Management;
public class mainscript : MonoBehaviour
{
    public float scrollSens;
    public float scrollWheelMultiplier;
    public GameObject emergencyCanvas;
    public Color bgcolor;
    public List<AirPlaneSpawnScript> airPlaneSpawns;
    public List<usablescript> vrusables = new List<usablescript>();
    public List<stimulscript> allStimuls = new List<stimulscript>();
    public List<Collider> interiorCols = new List<Collider>();
    /// <summary>
    /// Seconds the survival sliders stay visible after player.statsShowTime is refreshed. The last
    /// foodStatHideTime second of that window is the fade-out (see the slider block in Update).
    /// </summary>
    private float foodStatShowTime = 5f;
    private float foodStatHideTime = 1f;
    public List<GrassMaterialRemoveScript> GrassMaterialRemoveList = new List<GrassMaterialRemoveScript>();
    public List<Vector2> computerPos = new List<Vector2>();
    /// <summary>
    /// Accumulated world shift applied by VisszaRakas. Scene position equals visszarakva plus
    /// global position, so global coordinates stay stable while the scene is moved back toward the
    /// origin.
    /// </summary>
    public Vector3d visszarakva;
    public CameraFollow grassCam;
    public Color[] devBaconTextColors;
    public Color devBuriedOutlineColor;
    public float devBuriedOutlineWidth;
    public Outline.Mode devBuriedOutlineMode;
    public Color devOutlineColor;
    public float devOutlineWidth;
    public Outline.Mode devOutlineMode;
    public Color devNpcOutlineColor;
    public float devNpcOutlineWidth;
    public Outline.Mode devNpcOutlineMode;
    public Color devWeaponOutlineColor;
    public float devWeaponOutlineWidth;
    public Outline.Mode devWeaponOutlineMode;
    public Material depthMaterial;
    public Material MTerrain;
    public Material MGrass;
    public Material[] MsGrassOff;
    public Material[] MsGrassOn;
    public List<Texture> paintings;
    public LayerMask floorLayerMask;
    public GameObject randomFlyerPrefab;
    public randomPlayerColor[] randomRagdolColors;
    public GameObject testRagdolPrefab;
    public float tireSmokeRate;
    public sandStormSpawnScript sandStormSpawn;
    private float survivalSliderShowLerp;
    public float eatVolume;
    public float eatCrunchyVolume;
    public AudioClip[] soundEat;
    public AudioClip[] soundEatCrunchy;
    public float jouleToHp;
    public float woundHealTime;
    public bool disableSunFlare;
    public LayerMask UnderMapSensLayerMask;
    public List<walkSound> walkSounds;
    /// <summary>
    /// Frame-rate cap used while the pause menu is open. When the user's own FPS limit is lower,
    /// Update uses that limit instead.
    /// </summary>
    public static int pauseMenuFPS = 30;
    public bool AIDisable;
    public static int sandLayer = 17;
    public static int sandLayer2 = 19;
    public LayerMask statLayer;
    public string[] StatStrings;
    public float gibMainChildsRandomRot;
    public float gibMainChildsRandomPos;
    public float gibMainChildsAddForce;
    public float gibMainChildsAddTorque;
    public LayerMask mountLayerMask;
    public meleeHitSound[] meleeHitSounds;
    public Vector3d playerSpawnStartPos;
    public ParticleSystem ParticleShootStart;
    public ParticleSystem ParticleShootEnd;
    public ParticleSystem[] FoodParticles;
    public ParticleSystem[] Particles;
    public GameObject[] ShootDecals;
    public bool Enabled360;
    public Camera Display360cam;
    public Camera cam;
    public GameObject Canvas360;
    public RenderTexture rtCubemap;
    public RenderTexture rtEquirect;
    /// <summary>
    /// Indexed by (int)holiday - 1, so the first entry belongs to holiday value 1. holiday.none has
    /// no entry. A window whose end month and day fall before its start is treated by CheckHoliday
    /// as crossing the year boundary.
    /// </summary>
    public static holidayDate[] holidayDates = new holidayDate[]
    {
        new holidayDate(10, 15, 11, 15), // Halloween
        new holidayDate(12, 15, 1, 15)  // Christmass
    };
    public float mapCamViewMinLean;
    public float mapCamViewMaxLean;
    public float mapCamViewMinLeanSpeed;
    public float mapCamViewMaxLeanSpeed;
    public float mapCamViewMinHeight;
    public float mapCamViewMaxHeight;
    public float mapCamViewChange;
    public float mapCamViewTimeAdd;
    public float mapCamViewRotLerp;
    public float mapCamViewLookLerp;
    public float pushForce;
    public float selfNotGroundedPushForce;
    public float repairValueDecrease;
    public float repairValueIncrease;
    public Transform magneticField;
    public float autoSaveInterval;
    public float lastSaved;
    public float canAutosaveTime;
    /// <summary>
    /// Last time the autosave preconditions failed. An autosave can only start once they have held
    /// continuously for canAutosaveTime seconds.
    /// </summary>
    float dontAutosaveTime;
    public bool saveNextFrame;
    public Texture2D menuBackGroundSaveSprite;
    /// <summary>
    /// Ascending AudioSource priority values. The PlayClipAtPoint overloads without an explicit
    /// priority use the entry at index 4. In Unity a lower number means a more important source.
    /// </summary>
    public static byte[] AudioPriorities = new byte[] {
                10,
                25,
                40,
                55,
                70,
                80,
                85,
                100
            };
    public enum PriorityTypes
    {
        Explosion,
        EngineSound,
        NPC,
        NPCheat
    }
    public bool started;
    public mainScript2 main2;
    public int nyulAlive;
    public int nyulAll;
    public PostProcessVolume PPVDOF;
    public PostProcessVolume PPVMAIN;
    public PostProcessVolume PPVSunGlasses;
    public PostProcessProfile postProcessMain;
    public PostProcessProfile postProcessC64;
    private AmbientOcclusion PPAmbientOcclusion;
    private Bloom PPBloom;
    private MotionBlur PPMotionBlur;
    private ColorGrading PPColorGrading;
    private DepthOfField PPDepthOfField;
    private AutoExposure PPEyeAdaptation;

    /// <summary>
    /// Returns true when some text field or screen takes keyboard input, so hotkeys such as
    /// hide-HUD can be ignored. A focused sync input or a player using a computer short-circuits to
    /// true. Otherwise kaposztaleves.s decides.
    /// </summary>
    public bool SomeInputSelected()
    {
        if (!syncScript.InputFocused())
        {
            if (!(player != null && player.input.usingComputer))
            {
                return kaposztaleves.s.SomeInputSelected();
            }
        }
        return true;
    }

    /// <summary>
    /// True if any of the three menu layers is open: kaposztaleves.s, the networking menu, or the
    /// pause menu.
    /// </summary>
    public bool SomeMenuOpen()
    {
        return kaposztaleves.s.isOpen || DorbeTix.networkingScript.MenuFocused() || pauseMenuOpen;
    }
    /// <summary>
    /// Packs menu state into bits with BoolsToByte. Bit 0 is the pause menu, bit 1 the networking
    /// menu, bit 2 kaposztaleves.s and bit 3 an unfocused application. For example, only the pause
    /// menu open with the window focused gives 1, and pause plus unfocused gives 9.
    /// </summary>
    public byte WhichMenusOpen()
    {
        return BoolsToByte(new bool[] { pauseMenuOpen, DorbeTix.networkingScript.Menu().menuOpen, kaposztaleves.s.isOpen, !Application.isFocused });
    }
    /// <summary>
    /// Inverse of WhichMenusOpen: bit i of _value switches _menus[i]. ByteToBools is asked for four
    /// bits, so any menu at index 4 or higher is always deactivated.
    /// </summary>
    public void SetMenus(byte _value, List<GameObject> _menus)
    {
        bool[] _bValue = ByteToBools(_value, 4);
        for (int i = 0; i < _menus.Count; i++)
        {
            if(i < _bValue.Length)
            {
                _menus[i].SetActive(_bValue[i]);
            }
            else
            {
                _menus[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// The emergency canvas appears only while paused in VR.
    /// </summary>
    public void UpdEmergencyCanvas()
    {
        emergencyCanvas.SetActive(pauseMenuOpen && IsVR());
    }
    public void PressedDisableVR()
    {
        SetVR(false);
    }
    public void PressedRefreshVR()
    {
        SetVR(true);
    }
    /// <summary>
    /// Turning VR on first stops XR, so the loader is deinitialised and then initialised again.
    /// This makes the "refresh" button restart a running session instead of calling StartSubsystems
    /// twice.
    /// </summary>
    public void SetVR(bool _enable)
    {
        Debug.Log("CLOG SetVR: " + _enable);

        if (_enable)
        {
            SetXR(false);
        }
        settingsscript.s.S.BVR = _enable;
        // Updates the settings toggle without firing its change callback, which avoids re-entering
        // SetVR.
        settingsscript.s.tabMisc.toggles[19].ChangeWithoutNotify(settingsscript.s.S.BVR);
        SetXR(_enable);
        if(vrHandsScript.s != null)
        {
            vrHandsScript.s.Init();
        }
        // Prunes destroyed usables in place. i is stepped back after RemoveAt so the element that
        // slid into slot i is not skipped. Every live usable re-applies its VR state.
        for (int i = 0; i < vrusables.Count; i++)
        {
            if (vrusables[i] == null)
            {
                vrusables.RemoveAt(i);
                i--;
            }
            else
            {
                vrusables[i].UpdVR();
            }
        }

        mainScript2.s.UpdVRCanv();
    }
    /// <summary>
    /// Drives the XR plug-in manager synchronously. Enable initialises the loader and then starts
    /// subsystems, and disable runs the reverse order.
    /// </summary>
    public void SetXR(bool _enable)
    {
        if (_enable)
        {
            XRGeneralSettings.Instance.Manager.InitializeLoaderSync();
            XRGeneralSettings.Instance.Manager.StartSubsystems();
        }
        else
        {
            XRGeneralSettings.Instance.Manager.StopSubsystems();
            XRGeneralSettings.Instance.Manager.DeinitializeLoader();
        }
    }
    public static bool IsVR()
    {
        return settingsscript.s.S.BVR;
    }
    /// <summary>
    /// Converts a double-precision global position to scene space by adding the accumulated shift,
    /// then narrows it to float. For example, with visszarakva = (-5000, 0, 0) the global point
    /// (5200, 3, 10) lands at scene (200, 3, 10).
    /// </summary>
    public static Vector3 UnityPosFromGlobal(Vector3d _gpos)
    {
        return (Vector3)(s.visszarakva + _gpos);
    }
    /// <summary>
    /// Inverse of UnityPosFromGlobal. The scene position is widened to double before the shift is
    /// removed, so global coordinates keep precision far from the origin.
    /// </summary>
    public static Vector3d GlobalFromUnityPos(Vector3 _upos)
    {
        return -s.visszarakva + _upos;
    }
    /// <summary>
    /// Rounds each axis to the nearest multiple of _size. Example: (12.4, 3, -7.6) with size 10
    /// becomes (10, 0, -10). Passing a size of zero would divide by zero.
    /// </summary>
    public static Vector3d Snap(Vector3d _toSnap, float _size)
    {
        Vector3d pos = _toSnap;
        pos.x = Mathd.Round(pos.x / _size) * _size;
        pos.y = Mathd.Round(pos.y / _size) * _size;
        pos.z = Mathd.Round(pos.z / _size) * _size;

        return pos;
    }
    /// <summary>
    /// The Vector3 overloads first convert scene to global coordinates. The cx and cy overloads
    /// step that many chunks along X and Z.
    /// </summary>
    public static Vector3d GetChunkPos(Vector3 _uPos, float _chunkSize)
    {
        return GetChunkPos(_uPos, 0, 0, _chunkSize);
    }
    public static Vector3d GetChunkPos(Vector3 _uPos, int _cx, int _cy, float _chunkSize)
    {
        return GetChunkPos(GlobalFromUnityPos(_uPos), _cx, _cy, _chunkSize);
    }
    public static Vector3d GetChunkPos(Vector3d _cPos, float _chunkSize)
    {
        return GetChunkPos(_cPos, 0, 0, _chunkSize);
    }
    /// <summary>
    /// Snaps to the chunk grid, offsets by whole chunks, and then forces Y to 0, so the result only
    /// identifies a chunk column. Example: size 100, global (260, 40, -130), cx 1 and cy -1 give
    /// (300, 0, -100) + (100, 0, -100) = (400, 0, -200).
    /// </summary>
    public static Vector3d GetChunkPos(Vector3d _cPos, int _cx, int _cy, float _chunkSize)
    {
        Vector3d pos = Snap(_cPos, _chunkSize) + new Vector3d(_cx * _chunkSize, 0, _cy * _chunkSize);
        pos.y = 0;

        return pos;
    }
    /// <summary>
    /// Removes destroyed stimuli from allStimuls in place, stepping the index back after each
    /// removal so no entry is skipped.
    /// </summary>
    public void CheckStimulNull()
    {
        for (int i = 0; i < allStimuls.Count; i++)
        {
            if (allStimuls[i] == null)
            {
                allStimuls.RemoveAt(i);
                i--;
            }
        }
    }
    /// <summary>
    /// Creates a ragdoll, runs its save-item start logic, gives every child body the same launch
    /// velocity, and then resets and randomises its outfit. The prefab must carry tosaveitemscript
    /// and playermodeloutfitscript.
    /// </summary>
    public void SpawnRagdol(GameObject _prefab, Vector3 _pos, Quaternion _rot, Vector3 _velocity)
    {
        GameObject rag = Instantiate(_prefab, _pos, _rot);
        rag.GetComponent<tosaveitemscript>().FStart();
        playermodeloutfitscript outfit = rag.GetComponent<playermodeloutfitscript>();

        foreach (var item in rag.GetComponentsInChildren<Rigidbody>())
        {
            item.velocity = _velocity;
        }

        outfit.ReSetDistance();
        outfit.SetRandom(false);
    }
    /// <summary>
    /// Returns whether today, compared by date only, lies inside the holiday's window, ends
    /// inclusive. Any exception, such as holiday.none indexing entry -1, is logged and yields
    /// false.
    /// </summary>
    public static bool CheckHoliday(holiday _h)
    {
        try
        {
            bool spawning = false;
            DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            DateTime prevStart = new DateTime(now.Year - 1, holidayDates[(int)_h - 1].startMonth, holidayDates[(int)_h - 1].startDay);
            DateTime currentStart = new DateTime(now.Year, holidayDates[(int)_h - 1].startMonth, holidayDates[(int)_h - 1].startDay);
            DateTime currentEnd = new DateTime(now.Year, holidayDates[(int)_h - 1].endMonth, holidayDates[(int)_h - 1].endDay);
            DateTime nextEnd = new DateTime(now.Year + 1, holidayDates[(int)_h - 1].endMonth, holidayDates[(int)_h - 1].endDay);

            // A window contained within one calendar year is a single range check.
            if (DateTime.Compare(now, currentStart) >= 0 && DateTime.Compare(now, currentEnd) <= 0)
            {
                spawning = true;
            }
            else if (DateTime.Compare(currentEnd, currentStart) <= 0)
            {
                if (DateTime.Compare(now, prevStart) >= 0 && DateTime.Compare(now, currentEnd) <= 0)
                {
                    spawning = true;
                }
                else if (DateTime.Compare(now, currentStart) >= 0 && DateTime.Compare(now, nextEnd) <= 0)
                {
                    spawning = true;
                }
            }
            return spawning;
        }
        catch
        {
            Debug.Log("CLOG Date Based Item Spawn not working");
            return false;
        }
    }
    /// <summary>
    /// Only starts the coroutine once both this controller and the day/night script exist, because
    /// the coroutine reads their storms.
    /// </summary>
    public void UpdInteriorTriggers()
    {
        if (s != null && napszakvaltakozas.s != null)
        {
            StartCoroutine(DoUpdInteriorTriggers());
        }
    }
    /// <summary>
    /// Sorts the interior colliders nearest-first to the player and waits one frame. It then writes
    /// collider j into slot j of every sandstorm's bt and st, so the nearest interiors take the
    /// lowest slots. The coroutine exits early without a player.
    /// </summary>
    IEnumerator DoUpdInteriorTriggers()
    {
        if (s == null || player == null)
        {
            yield break;
        }

        interiorCols = interiorCols.OrderBy(x => (player.transform.position - x.transform.position).sqrMagnitude).ToList();
        yield return null;

        for (int i = 0; i < napszakvaltakozas.s.sandStorms.Count; i++)
        {
            for (int j = 0; j < interiorCols.Count; j++)
            {
                napszakvaltakozas.s.sandStorms[i].bt.SetCollider(j, interiorCols[j]);
                napszakvaltakozas.s.sandStorms[i].st.SetCollider(j, interiorCols[j]);
            }
        }
    }
    /// <summary>
    /// Invokes each delegate registered in ModEvents in registration order. An exception thrown by
    /// one handler stops the remaining ones.
    /// </summary>
    public static void CallModEvent(object sender, string eventType)
    {
        if (ModEvents.Count > 0)
        {
            foreach (ModEvent e in ModEvents)
            {
                e.Invoke(sender, eventType);
            }
        }
    }
    /// <summary>
    /// Picks a random clip index for the surface type. The int overload of Random.Range excludes
    /// its max, so the index is always valid for a non-empty list.
    /// </summary>
    public static int GetWalkClip(walkSoundType _tip)
    {
        return UnityEngine.Random.Range(0, s.walkSounds[(int)_tip].clips.Count);
    }
    /// <summary>
    /// Out-of-range indices, for example a stale index received for a surface with fewer clips,
    /// fall back to clip 0.
    /// </summary>
    public static AudioClip GetWalkClip(walkSoundType _tip, int _index)
    {
        if (_index < 0 || _index >= s.walkSounds[(int)_tip].clips.Count)
        {
            _index = 0;
        }
        return s.walkSounds[(int)_tip].clips[_index];
    }
    public static float GetWalkVolume(walkSoundType _tip)
    {
        return s.walkSounds[(int)_tip].volume;
    }
    /// <summary>
    /// Reuses one pooled particle system per food type: it moves the system, aims it along dir
    /// unless dir is zero (which keeps the previous rotation), and emits num particles.
    /// </summary>
    public void FoodParticle(foodParticleType tipus, Vector3 pos, Vector3 dir, int num)
    {
        FoodParticles[(int)tipus].transform.position = pos;
        if (dir != Vector3.zero)
        {
            FoodParticles[(int)tipus].transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
        }
        FoodParticles[(int)tipus].Emit(num);
    }
    /// <summary>
    /// Maps a collider's tag to a decal index. Metal gives 1, Flesh 2, Wood 3 and Plant 4. An
    /// untagged match on layer 23 gives 5, and everything else gives 0.
    /// </summary>
    public static int GetDecal(Collider c)
    {
        switch (c.gameObject.tag)
        {
            case "Metal":
                return 1;
            case "Flesh":
                return 2;
            case "Wood":
                return 3;
            case "Plant":
                return 4;
            default:
                if (c.gameObject.layer == 23)
                {
                    return 5;
                }
                break;
        }
        return 0;
    }
    /// <summary>
    /// Emits one muzzle particle and one impact particle for a shot.
    /// </summary>
    public void Shoot(Vector3 start, Vector3 direction, Vector3 end)
    {
        ShootStart(start, direction);
        ShootEnd(end, direction);
    }
    public void ShootStart(Vector3 start, Vector3 direction)
    {
        ParticleShootStart.transform.position = start;
        ParticleShootStart.transform.rotation = Quaternion.LookRotation(direction.normalized, Vector3.up);
        ParticleShootStart.Emit(1);
    }
    public void ShootEnd(Vector3 end, Vector3 direction)
    {
        // The impact particle is placed 3 units back toward the shooter from the hit point. For
        // example, a shot along +Z that hits at z = 50 spawns it at z = 47.
        ParticleShootEnd.transform.position = end + -direction.normalized * 3f;
        ParticleShootEnd.transform.rotation = Quaternion.LookRotation(direction.normalized, Vector3.up);
        ParticleShootEnd.Emit(1);
    }
    /// <summary>
    /// Same pooled-emitter pattern as FoodParticle, indexed by the particle enum.
    /// </summary>
    public void Particle(particle tipus, Vector3 pos, Vector3 dir, int num)
    {
        Particles[(int)tipus].transform.position = pos;
        if (dir != Vector3.zero)
        {
            Particles[(int)tipus].transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
        }
        Particles[(int)tipus].Emit(num);
    }
    /// <summary>
    /// Renders the current view into the cubemap and converts it to an equirectangular texture for
    /// the 360 display. Update calls this every frame while 360 mode is on, and motion blur is
    /// switched off only for the capture.
    /// </summary>
    public void Make360()
    {
        if (cam == null)
        {
            cam = player.saveScreenshotCam.GetComponent<Camera>();
        }
        // In hidden-camera mode that camera is deactivated and its pose copied. Otherwise the
        // screenshot camera copies the player's view camera.
        if (player.hiddenCamEnabled)
        {
            player.hiddenCam.SetActive(false);
            player.saveScreenshotCam.transform.position = player.hiddenCam.transform.position;
            player.saveScreenshotCam.transform.rotation = player.hiddenCam.transform.rotation;
        }
        else
        {
            player.saveScreenshotCam.transform.position = player.Cam.transform.position;
            player.saveScreenshotCam.transform.rotation = player.Cam.transform.rotation;
        }
        player.ppc.MotionBlurOff();
        cam.RenderToCubemap(rtCubemap);
        rtCubemap.ConvertToEquirect(rtEquirect, Camera.MonoOrStereoscopicEye.Mono);
        player.ppc.MotionBlurOn();
    }
    /// <summary>
    /// Runs before FStart. It publishes this component as the static s that every static helper and
    /// nested type relies on, and sizes StatStrings to the 27 slots the stat overlay in Update
    /// fills. lodsLast starts at -1 until SetLod is called.
    /// </summary>
    public void Awake()
    {
        if (mainScript2.s == null)
        {
            mainScript2.s = main2;
        }
        s = this;
        lodsLast = -1;
        StatStrings = new string[27];
    }
    /// <summary>
    /// Angle whose sine is a/c, in degrees, clamped to ±minmaxangle. Example: a = 1, c = 2 gives
    /// 30°, and a limit of 20 returns 20.
    /// </summary>
    public static float TurnAngle(float a, float c, float minmaxangle)
    {
        return Mathf.Clamp(TurnAngle(a, c), -minmaxangle, minmaxangle);
    }
    public static float TurnAngle(float a, float c)
    {
        // The ratio is clamped to [-1, 1] so Asin never returns NaN when a exceeds c.
        return Mathf.Asin(Mathf.Clamp(a / c, -1f, 1f)) * Mathf.Rad2Deg;
    }
    /// <summary>
    /// Refreshes the cached post-process settings from the main profile and toggles colour grading
    /// on or off.
    /// </summary>
    public void ChUpdatePP()
    {
        postProcessMain.TryGetSettings(out PPAmbientOcclusion);
        postProcessMain.TryGetSettings(out PPBloom);
        postProcessMain.TryGetSettings(out PPMotionBlur);
        postProcessMain.TryGetSettings(out PPColorGrading);
        postProcessMain.TryGetSettings(out PPDepthOfField);
        postProcessMain.TryGetSettings(out PPEyeAdaptation);
        PPColorGrading.enabled.value = !PPColorGrading.enabled.value;
    }
    /// <summary>
    /// Forces every registered LOD group to level _i and remembers the value in lodsLast.
    /// </summary>
    public void SetLod(int _i)
    {
        lodsLast = _i;
        for (int i = 0; i < lods.Count; i++)
        {
            lods[i].ForceLOD(_i);
        }
    }
    public static float holdButtonTime = 0.25f;
    /// <summary>
    /// Has one entry per ammoType member, in the same order as ammoVelocity.
    /// </summary>
    public static float[] ammoMass = new float[]
        {
            0.0005f,
            0.0102f,
            0,
            0,
            0.01f,
            0,
            0.006f
        };
    public static float[] ammoVelocity = new float[]
        {
            300,
            376.4f,
            0,
            0,
            641.3f,
            0,
            365
        };
    /// <summary>
    /// Has as many entries as soundHitType has members.
    /// </summary>
    public static float[] hitVolume = new float[]
        {
                0.3f,
                0.6f,
                0.4f,
                0.4f,
                0.5f,
                0.4f
        };
    public static float engineStartChanceTime = 1f;
    public static float minWheelMotorTorque = 0f;
    public static float rpmChange = 2000f;
    public static float jamIncrease = 0.3f;
    public static float jamDecrease = 0.1f;
    public static float maxJamValue = 0.3f;
    public static float lightTurnOffValue = 0.2f;
    public enum decals
    {
        metal,
        blood,
        plant,
        wood,
        sand,
        glass,
    }
    /// <summary>
    /// One entry per defFallOffChance member, in enum order, with the member names given in the
    /// trailing comments.
    /// </summary>
    public static float[] fallOffPowerNeeded = new float[]
            {
                    -1f, //none
                    0.2f, //frontMirror,
                    0.2f, //headlight
                    0.2f, //sideMirror
                    0.2f, //napEllenzo
                    0.2f, //radio
                    0f, //hubcap
                    0.6f, //wheel
                    -1f, //gumi,
                    0.3f, //kmh,
                    0.6f, //coolant hub
                    0.7f, //engine hub
                    0.6f, //door hub
                    0.5f, //bumper hub
                    0.3f, //hood hub
                    0.3f, //kesztyutarto hub
                    0.7f, //seat hub
                    0.01f //foreignfragiletank
            };
    static int maxAudioCount = 32;
    /// <summary>
    /// Every source created by the base PlayClipAtPoint overload is appended here. maxAudioCount is
    /// declared alongside it.
    /// </summary>
    static List<AudioSource> OneShotAudios = new List<AudioSource>();
    public float crashSpeedMinBlood;
    public float crashSpeedMaxBlood;
    public float crashSpeedMinHorn;
    public float crashSpeedMaxHorn;
    public float crashSpeedMinFallOff;
    public float crashSpeedMaxFallOff;
    public float crashSpeedMaxFallOffMax;
    public float crashHornChance;
    public int minNumFallOff;
    public int maxNumFallOff;
    public int minNumFallOff2;
    public int maxNumFallOff2;
    /// <summary>
    /// Number of world re-centrings performed by VisszaRakas. It is shown in the coordinate
    /// overlay.
    /// </summary>
    private int visszarakvaCount;
    public List<LODGroup> lods;
    public int lodsLast;
    public GameObject bugR;
    public bool show3Dcrosshair;
    public Material crosshair3DMaterial;
    bool showOldCrosshair;
    public static int pickedUpLayer = 20;
    public bool noRandom;
    public enum soundHitType
    {
        metal,
        blood,
        plant,
        wood,
        sand,
        glass,
    }
    public enum particle
    {
        spark,
        blood,
        plant,
        wood,
        sand,
        tiresmoke,
        tiresand
    }
    public float  minTubeVerticalHeight, maxTubeVerticalHeight;
    public enum ammoType
    {
        bbgun,
        magnum,
        paint,
        jizzonit,
        geppityu,
        cigi,
        shotgun,
    }
    public enum kerekagyTypes
    {
        car,
        bus,
        bike,
    }

    public enum foodParticleType
    {
        crumbs,
        meat,
        shit,
        ash,
        csoki,
    }
    public enum walkSoundType
    {
        road,
        desert,
        winter,
        grass,
        wood
    }
    public enum fluidenum
    {
        gas,
        oil,
        alcohol,
        water,
        blood,
        diesel,
    }
    public enum holiday
    {
        none,
        halloween,
        christmass
    }

    public delegate void ModEvent(object sender, string eventType);
    public static List<ModEvent> ModEvents = new List<ModEvent>();
    public GameObject Sorry;
    public static float reflectionDistance = 2500f;
    public static int maxReflectionCount = 10;
    public static float reflectionCheckTime = 5f;
    public float autoShiftMinTime;
    public float autoShiftStopSpeed;
    public float CarMinSpeedDif;
    public float CarMaxSpeedDif;
    public float HPtoNM;
    public float HPtoNMModifier;
    public itemdatabase.CarType currentCar;
    public LayerMask tankLayer;
    public float defTankRadius;
    public LayerMask scanLayer;
    public float defScanRadius;
    public string[] carHelp;
    public string[] carHelpAutoClutch;
    public string[] carHelpAutoShift;
    public string[] motorHelp;
    public string[] motorHelpAutoClutch;
    public string[] motorHelpAutoShift;
    public string[] bikeHelp;
    public string[] bikeHelpAutoClutch;
    public string[] bikeHelpAutoShift;
    public string[] selectedCarHelp;
    public string[] selectedMotorHelp;
    public string[] selectedBikeHelp;
    public itemdatabase.CarType StartCar;
    public float WheelSlip1Min;
    public float WheelSlip2Min;
    public float WheelSlip1Max;
    public float WheelSlip2Max;
    public float WheelSlip1;
    public float WheelSlip2;
    public kerekagyProperty[] kerekagyProperties;
    public LayerMask sleepLayerMask;
    public float sleepCamRingMin;
    public float sleepCamRingMax;
    public float sleepCamHeightMin;
    public float sleepCamHeightMax;
    public float sleepCamDegHMin;
    public float sleepCamDegHMax;
    public float sleepCamDegVMin;
    public float sleepCamDegVMax;
    public bool sleepRadioAdvanced;
    public bool canSleep;
    public bool sleeping;
    public float sleepModifier;
    public float sleepModifierDef;
    public float minTimeBeforeSleep;
    public float sleepTimeInGame;
    public float sleepRealTime;
    public float sleepEndTime;
    public float sleepValue;
    public float sleepGain;
    public static bool isSaving;
    /// <summary>
    /// Fluid types whose share counts toward fluidcontainer.isExplosive.
    /// </summary>
    public fluidenum[] explosivefluids = new fluidenum[]
    {
        fluidenum.gas,
        fluidenum.oil,
        fluidenum.diesel
    };
    public float maxCarVelocity;
    public float currentTempM;
    public float outsideTempM;
    public float minSteamTemp;
    public float coolantEvaporateRate;
    public float minCarTemp;
    public float maxCarTemp;
    public float carMinStartTemp;
    public float carMaxStartTemp;
    public float minIdealCarTemp;
    public float maxIdealCarTemp;
    public float carNoPowerTemp;
    public AudioClip[] CarCoolingSounds;
    public float minCoolSoundTemp;
    public float maxCoolSoundTemp;
    public float minCoolTimeMin;
    public float minCoolTimeMax;
    public float maxCoolTimeMin;
    public float maxCoolTimeMax;
    public float minCoolVolumeMin;
    public float minCoolVolumeMax;
    public float maxCoolVolumeMin;
    public float maxCoolVolumeMax;
    public float minCoolPitchMin;
    public float minCoolPitchMax;
    public float maxCoolPitchMin;
    public float maxCoolPitchMax;
    public float tempChangeMoveModifier;
    float tc;
    float returntemp;
    float tempdifvalue;
    public float tempDifferenceModifier;
    public bool enterMenu;
    public bool settingsOpen;
    public GameObject Audio;
    public AudioMixerGroup defGroup;
    public AudioMixer Mixer;
    public float deathTime;
    public bool died;
    public AudioClip SdeathBell;
    public AudioClip SSkidRoad;
    public AudioClip SSkidDirt;
    public float SkidRoadVolume;
    public float SkidRoadPitchMin;
    public float SkidRoadPitchMax;
    public float SkidDirtVolume;
    public float SkidDirtPitchMin;
    public float SkidDirtPitchMax;
    public List<conditionmaterial> conditionmaterials;
    public List<ItemId> ItemIds;
    public int screenshotFactor;
    public PhysicMaterial slideMaterial;
    public LayerMask interiorLayer;
    public float radioTekeres;
    public float radioTekeresSpeed;
    public float FRTAM;
    public float FRTFM;
    public List<radioCH> radioChs;
    public List<radioCH> radioChsAM;
    public custommusicscript customRadio;
    bool changedRadio;
    public int RHLayer;
    public float InventoryTime;
    public float refreshedTime;
    public Sprite spriteNoItem;
    public Color InvSelected;
    public Color InvUnSelected;
    public GameObject tankcaphole;
    public float playerZoomFov;
    public float FplayerZoomFovM;
    public GameObject ExplosionRed;
    public GameObject ExplosionBlue;
    public GameObject ExplosionPaint;
    public Material heatHazeMaterial;
    public List<reflectionsscript> reflections;
    public bool showcrosshair2;
    public float frsav;
    public float lastfr;
    public float frstep;
    public bool crsrLocked;
    public bool pauseMenuOpen;
    public float minFov, maxFov;
    public float minDist, maxDist;
    public float rotSens;
    public float slideSens;
    public bool spawnedobjs;
    public Material noMirrorMaterial;
    public Material defMirrorMaterial;
    public RenderTexture defMirrorTexture;
    public List<mirror> Mirrors;
    /// <summary>
    /// The single live controller, set in Awake. Static helpers, fluidcontainer, radioCH and mirror
    /// all read shared tables and modifiers through it.
    /// </summary>
    public static mainscript s;
    public List<pplayermelle> pplayers;
    public fpscontroller player;
    public carscript Car;
    public List<visszarako> visszarakni;
    public List<visszarako> lookUnderMap;
    public List<visszarako> importantLookUnderMap;
    public List<GameObject> eltuntet;
    public menuhandler menu;
    public List<carscript> Cars;
    public List<setcenterofmass> SetCenterOfMassList;
    public List<camscript> Cams;
    public List<GameObject> lights;
    public bool kozlampakOn;
    public bool kozlampakSwitchedOn;
    public float lastFpsTime;
    public AudioClip[] collide0;
    public AudioClip[] collide1;
    public AudioClip[] collide2;
    public AudioClip[] collide3;
    [Serializable]
    public class randomPlayerColor
    {
        public randomSegmentColor[] color;
    }
    [Serializable]
    public class randomSegmentColor
    {
        public Gradient[] color;
    }
    [Serializable]
    public class partstuff
    {
        public string tipus;
        public float speed;
        public bool up;
        public bool down;
    }
    [Serializable]
    public class RBStore
    {
        public float mass, drag, angularDrag;
        public RBStore(Rigidbody rb)
        {
            mass = rb.mass;
            drag = rb.drag;
            angularDrag = rb.angularDrag;
        }
        /// <summary>
        /// Reuses an existing body or adds one through mainscript.AddRB, then restores the stored
        /// values.
        /// </summary>
        public Rigidbody AddRB(GameObject g)
        {
            Rigidbody rb = mainscript.AddRB(g);
            rb.mass = mass;
            rb.drag = drag;
            rb.angularDrag = angularDrag;
            return rb;
        }
    }
    [System.Serializable]
    public class fluidtype
    {
        public string name;
        public ls.w lname;
        public fluidenum type;
        public Color color;
        public Color burnColor;
    }
    [Serializable]
    public class fluid
    {
        public fluidenum type;
        public float amount;
        public fluid() { }
        public fluid(fluidenum _type, float _amount)
        {
            type = _type;
            amount = _amount;
        }
    }
    [Serializable]
    public class fluidcontainer
    {
        public bool unsynced;
        public float changeSinceSync;
        public float maxC;
        public List<fluid> fluids;
        public float f, all;
        /// <summary>
        /// Scratch fields reused by the methods below. GetAmount writes all, and isExplosive reads
        /// it right after, so the order of those calls matters.
        /// </summary>
        int count; float r, g, b, a;
        float f2; bool van;

        public void ResetSync() { unsynced = false; changeSinceSync = 0; }
        /// <summary>
        /// Adds the absolute change, so pouring in 2 and out 2 still counts as 4 units changed. Any
        /// non-zero total marks the container unsynced.
        /// </summary>
        public void ChangeSync(float _amount) { changeSinceSync += Mathf.Abs(_amount); unsynced = changeSinceSync != 0; }
        public fluidcontainer()
        {
            fluids = new List<fluid>();
        }
        /// <summary>
        /// Explosive means the listed explosive fluids make up more than 40% of the mixture and the
        /// total exceeds 0.2. Example: 0.3 gas with 0.2 water gives 0.3 / 0.5 = 0.6 and a total of
        /// 0.5, so the result is true.
        /// </summary>
        public bool isExplosive()
        {
            f = 0;
            foreach (fluid _f in fluids)
            {
                foreach (fluidenum e in s.explosivefluids)
                {
                    if (_f.type == e)
                    {
                        f += _f.amount;
                    }
                }
            }
            return (f / GetAmount() > 0.4f) && all > 0.2f;
        }
        public float GetAmount()
        {
            all = 0;
            foreach (fluid f in fluids)
            {
                all += f.amount;
            }
            return all;
        }
        /// <summary>
        /// Returns the share of the first entry with this type. A type that is absent returns 0.
        /// </summary>
        public float GetPercent(fluidenum type)
        {
            foreach (fluid f in fluids)
            {
                if (f.type == type)
                {
                    return f.amount / GetAmount();
                }
            }
            return 0;
        }
        public void pour(fluidcontainer C2, float value, bool directPour)
        {
            pour(C2, value, directPour, false, null);
        }

        /// <summary>
        /// C2 is the source. For each source fluid it moves value times that fluid's share, after
        /// scaling by s.sleepModifier. Example: source 2 water and 2 oil, value 1, modifier 1,
        /// gives 0.5 of each type. With directPour the source loses exactly what this container
        /// accepted, because ChangeOne returns the clamped amount. Otherwise the source is
        /// untouched. Types in toFilter are removed again after being added.
        /// </summary>
        public void pour(fluidcontainer C2, float value, bool directPour, bool filter, List<fluidenum> toFilter)
        {
            if (C2.fluids.Count == 0) return;
            value *= s.sleepModifier;
            foreach (fluid _f in C2.fluids)
            {
                f = C2.GetPercent(_f.type);
                if (directPour)
                {
                    C2.ChangeOne(-ChangeOne(value * f, _f.type), _f.type);
                }
                else
                {
                    ChangeOne(value * f, _f.type);
                }
                if (filter && toFilter.Contains(_f.type))
                {
                    ChangeOne(-value * f, _f.type);
                }
            }
        }
        /// <summary>
        /// Adds or removes one type and returns the amount actually applied. Increases are capped
        /// by free space: maxC 10, total 9, adding 3 oil applies and returns 1. A negative amount
        /// for a type not yet present returns 0 and creates no entry. A positive one appends a new
        /// fluid entry.
        /// </summary>
        public float ChangeOne(float amount, fluidenum type)
        {
            amount = Mathf.Clamp(amount, float.MinValue, maxC - GetAmount());
            ChangeSync(amount);
            fluid ne;
            foreach (fluid f in fluids)
            {
                if (f.type == type)
                {
                    f.amount += amount;
                    return amount;
                }
            }
            if (amount <= 0)
            {
                return 0;
            }
            ne = new fluid();
            fluids.Add(ne);
            ne.type = type;
            ne.amount += amount;
            return amount;
        }
        /// <summary>
        /// With useSleep the change is scaled by s.sleepModifier through the single-argument
        /// overload. Otherwise it is applied unscaled.
        /// </summary>
        public void ChangeWithoutMix(float amount, bool useSleep)
        {
            if (useSleep)
            {
                ChangeWithoutMix(amount);
            }
            else
            {
                ChangeSync(amount);
                foreach (fluid f in fluids)
                {
                    f.amount += amount * GetPercent(f.type);
                }
            }
        }
        /// <summary>
        /// Spreads the change across all fluids by each one's share of the total at the moment it
        /// is updated. The mixture is changed without adding a new type.
        /// </summary>
        public void ChangeWithoutMix(float amount)
        {
            ChangeSync(amount);
            foreach (fluid f in fluids)
            {
                f.amount += amount * s.sleepModifier * GetPercent(f.type);
            }
        }
        /// <summary>
        /// Share-weighted average of each type's colour from s.fluids, indexed by the enum value.
        /// An empty container returns fully transparent black.
        /// </summary>
        public Color GetColor()
        {
            count = fluids.Count;
            r = 0;
            g = 0;
            b = 0;
            a = 0;
            for (int i = 0; i < fluids.Count; i++)
            {
                r += s.fluids[(int)fluids[i].type].color.r * GetPercent(fluids[i].type);
                g += s.fluids[(int)fluids[i].type].color.g * GetPercent(fluids[i].type);
                b += s.fluids[(int)fluids[i].type].color.b * GetPercent(fluids[i].type);
                a += s.fluids[(int)fluids[i].type].color.a * GetPercent(fluids[i].type);
            }
            return new Color(r, g, b, a);
        }
        /// <summary>
        /// Each type contributes its burn colour scaled by InverseLerp(0, 0.15, share), so any type
        /// at 15% or more contributes fully. After the first fluid, the running sum is halved each
        /// step. For two fluids at 50% each the result is (c0 + c1) × 0.5.
        /// </summary>
        public Color GetBurnColor()
        {
            count = fluids.Count;
            r = 0;
            g = 0;
            b = 0;
            a = 0;
            for (int i = 0; i < fluids.Count; i++)
            {
                r += s.fluids[(int)fluids[i].type].burnColor.r * Mathf.InverseLerp(0, 0.15f, GetPercent(fluids[i].type));
                g += s.fluids[(int)fluids[i].type].burnColor.g * Mathf.InverseLerp(0, 0.15f, GetPercent(fluids[i].type));
                b += s.fluids[(int)fluids[i].type].burnColor.b * Mathf.InverseLerp(0, 0.15f, GetPercent(fluids[i].type));
                a += s.fluids[(int)fluids[i].type].burnColor.a * Mathf.InverseLerp(0, 0.15f, GetPercent(fluids[i].type));

                if (i != 0)
                {
                    r *= 0.5f;
                    g *= 0.5f;
                    b *= 0.5f;
                    a *= 0.5f;
                }
            }

            return new Color(r, g, b, a);
        }
        /// <summary>
        /// Returns a 0..1 run factor. Every fluid in the consumption recipe must be present here,
        /// or the result is 0. For each type, the own share is compared against the required share,
        /// and the lowest ratio wins. Example: recipe 80% gas and 20% oil, tank 90% gas and 10%
        /// oil, gives gas 1 and oil 0.5, so the result is 0.5.
        /// </summary>
        public float canRun(fluidcontainer consumption, float modifier)
        {
            if (fluids.Count == 0)
                return 0;
            f = 1;
            foreach (fluid _f in consumption.fluids)
            {
                van = false;
                foreach (fluid f2 in fluids)
                {
                    if (f2.type == _f.type)
                    {
                        van = true;
                        this.f2 = Mathf.InverseLerp(0, consumption.GetPercent(_f.type), GetPercent(f2.type));
                        if (this.f2 < f)
                        {
                            f = this.f2;
                        }
                    }
                }
                if (!van)
                {
                    return 0;
                }
            }

            return f;
        }
    }
    [Serializable]
    public class walkSound
    {
        public float volume;
        public List<AudioClip> clips;
    }
    [Serializable]
    public class meleeHitSound
    {
        public AudioClip[] a;
    }
    [Serializable]
    public class kerekagyProperty
    {
        public float radius;
        public float mass;
        public float slip1;
        public float slip2;
    }
    [Serializable]
    public class conditionmaterial
    {
        public string tipus;
        public bool colorOnly;
        public Material New;
        public Material Used;
        public Material Middle;
        public Material Old;
        public Material Rusty;
        public List<Color> colors;
    }
    [Serializable]
    public class ItemId
    {
        public GameObject prefab;
        public int id;
    }
    [Serializable]
    public class holidayDate
    {
        public int startMonth;
        public int startDay;
        public int endMonth;
        public int endDay;
        public holidayDate(int _startMonth, int _startDay, int _endMonth, int _endDay)
        {
            startMonth = _startMonth;
            startDay = _startDay;
            endMonth = _endMonth;
            endDay = _endDay;
        }
    }
    [Serializable]
    public class radioCH
    {
        public string name;
        public float FR;
        public bool custom;
        public List<AudioClip> music, talk;
        public List<float> musicVolume, talkVolume;
        public List<mainscript.holiday> musicHoliday, talkHoliday;
        public AudioClip currentClip;
        public float currentVolume;
        public float startTime, cTime, cMaxTime;
        public List<int> avaiableMusic;
        public List<int> avaiableTalk;
        public bool Bmusic;
        /// <summary>
        /// Draws a music index without replacement from the bag and refills it through ResetMusics
        /// when it is empty. A volume of 0 or a missing volume entry means full volume 1.
        /// </summary>
        public void SelectRandomMusic()
        {
            Bmusic = true;
            startTime = Time.time;
            if (avaiableMusic.Count < 1)
            {
                ResetMusics();
            }
            int _i = avaiableMusic[UnityEngine.Random.Range(0, avaiableMusic.Count)];
            avaiableMusic.Remove(_i);
            cTime = 0;
            currentClip = music[_i];
            if(_i < musicVolume.Count)
            {
                currentVolume = musicVolume[_i] == 0 ? 1 : musicVolume[_i];
            }
            else
            {
                currentVolume = 1;
            }
            cMaxTime = currentClip.length;
        }
        /// <summary>
        /// Same shuffle-bag draw as SelectRandomMusic, over the talk clips.
        /// </summary>
        public void SelectRandomTalk()
        {
            Bmusic = false;
            startTime = Time.time;
            if (avaiableTalk.Count < 1)
            {
                ResetTalks();
            }
            int _i = avaiableTalk[UnityEngine.Random.Range(0, avaiableTalk.Count)];
            avaiableTalk.Remove(_i);
            cTime = 0;

            currentClip = talk[_i];
            if (_i < talkVolume.Count)
            {
                currentVolume = talkVolume[_i] == 0 ? 1 : talkVolume[_i];
            }
            else
            {
                currentVolume = 1;
            }
            cMaxTime = currentClip.length;
        }
        /// <summary>
        /// Refills the bag with every clip index whose holiday tag is none or whose holiday window
        /// is active today. CheckHoliday is never asked about none.
        /// </summary>
        public void ResetMusics()
        {
            avaiableMusic.Clear();
            for (int i = 0; i < music.Count; i++)
            {
                if (musicHoliday[i] == 0 || CheckHoliday(musicHoliday[i]))
                {
                    avaiableMusic.Add(i);
                }
            }
        }
        public void ResetTalks()
        {
            avaiableTalk.Clear();
            for (int i = 0; i < talk.Count; i++)
            {
                if (talkHoliday[i] == 0 || CheckHoliday(talkHoliday[i]))
                {
                    avaiableTalk.Add(i);
                }
            }
        }
        /// <summary>
        /// Custom channels hand playback to customRadio when custom radio is enabled and log any
        /// load error. Other channels alternate: after music they pick talk if any exists, after
        /// talk they pick music, and they fall back to the other kind when one list is empty.
        /// </summary>
        public void AdvanceRadio()
        {
            if (custom)
            {
                if (settingsscript.s.S.BCustomRadio)
                {
                    try
                    {
                        mainscript.s.customRadio.LoadRandomSong();
                    }
                    catch
                    {
                        Debug.Log("CLOG can't load custom song, no idea why, path: " + settingsscript.s.S.SCustomRadioPath);
                    }
                }
                return;
            }
            if (Bmusic)
            {
                if (talk.Count > 0)
                {
                    SelectRandomTalk();
                    return;
                }
                else if (music.Count > 0)
                {
                    SelectRandomMusic();
                    return;
                }
            }
            else
            {
                if (music.Count > 0)
                {
                    SelectRandomMusic();
                    return;
                }
                else if (talk.Count > 0)
                {
                    SelectRandomTalk();
                    return;
                }
            }
        }
        /// <summary>
        /// Encodes the current clip as one index with talk clips first and music offset by
        /// talk.Count. Example: 3 talk clips and music[2] give 5. It returns -1 when nothing is
        /// playing or the clip is in neither list.
        /// </summary>
        public int GetCurrentIndex()
        {
            if (currentClip == null || (talk == null || talk.Count < 1) && (music == null || music.Count < 1))
            {
                return -1;
            }
            if (talk.Contains(currentClip))
            {
                return talk.IndexOf(currentClip);
            }
            else if (music.Contains(currentClip))
            {
                return talk.Count + music.IndexOf(currentClip);
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Decodes the index sent by the host (see GetCurrentIndex) for channel _i. Example: with 3
        /// talk clips, an index of 5 selects music[2]. The subtraction is written back into the
        /// caller's _clips array. A negative index, or a custom channel, leaves the channel
        /// unchanged.
        /// </summary>
        public void UpdFromMulti(int _i, int[] _clips, float[] _times)
        {
            if (custom)
            {
                return;
            }
            if (_clips[_i] < 0)
            {
                return;
            }
            else if (_clips[_i] < talk.Count)
            {
                currentClip = talk[_clips[_i]];
                if (_clips[_i] < talkVolume.Count)
                {
                    currentVolume = talkVolume[_clips[_i]] == 0 ? 1 : talkVolume[_clips[_i]];
                }
                else
                {
                    currentVolume = 1;
                }
            }
            else
            {
                _clips[_i] -= talk.Count;
                if (_clips[_i] < music.Count)
                {
                    currentClip = music[_clips[_i]];
                    if (_clips[_i] < musicVolume.Count)
                    {
                        currentVolume = musicVolume[_clips[_i]] == 0 ? 1 : musicVolume[_clips[_i]];
                    }
                    else
                    {
                        currentVolume = 1;
                    }
                }
            }
            if (currentClip == null)
            {
                return;
            }
            // Back-dates startTime by the host's playback position so cTime = unscaledTime -
            // startTime continues from the same point.
            cTime = _times[_i];
            startTime = Time.unscaledTime - cTime;
            cMaxTime = Time.unscaledTime + currentClip.length;
        }
    }

    [Serializable]
    public class mirror
    {
        public Renderer R;
        public Transform T;
        public Camera C;
        public Transform CT;
        public Material mat;
        public RenderTexture rt;
        public float distance;
        Vector3 planeNormalDirection;
        /// <summary>
        /// Swaps the renderer between the live mirror material and the shared no-mirror material.
        /// The camera is kept disabled so it only renders when Render is called explicitly.
        /// </summary>
        public void Turn(bool turnOn, bool _render)
        {
            R.material = turnOn ? mat : mainscript.s.noMirrorMaterial;
            C.enabled = false;
            if (turnOn)
            {
                if (_render)
                {
                    C.Render();
                }
            }
        }
        /// <summary>
        /// Mirrors the viewer's camera through the plane. For example, a viewer 3 units in front of
        /// the mirror along T.up places CT 3 units behind it. The oblique projection then clips
        /// everything on the viewer's side of the plane.
        /// </summary>
        public void MoveReflectionCam(Camera _cam)
        {
            //Calculate some vectors based on the current camera
            planeNormalDirection = Vector3.Project(_cam.transform.position - T.position, T.up);
            //Move the reflection camera based on the original but mirrored is and in the same position as the mirror plane is
            CT.position = _cam.transform.position - planeNormalDirection * 2;
            //Stick the reflection camera in the same rotation as the original camera but mirrored it and flipped it to align to the plane normal
            CT.rotation = Quaternion.LookRotation(Vector3.Reflect(_cam.transform.forward, planeNormalDirection.normalized), Vector3.Reflect(-_cam.transform.up, planeNormalDirection.normalized));

            //determine if we are looking at the opposite side of the plane
            int side = Math.Sign(Vector3.Dot(T.up, T.position - CT.position));


            Vector3 cameraSpacePosition = C.worldToCameraMatrix.MultiplyPoint(T.position + T.up * 0.04f);//offseting a bit the mirror plane to avoid issue
            Vector3 cameraSpaceNormal = C.worldToCameraMatrix.MultiplyVector(T.up) * side;
            float cameraSpaceDistance = -Vector3.Dot(cameraSpacePosition, cameraSpaceNormal);
            Vector4 clipPlane = new Vector4(cameraSpaceNormal.x, cameraSpaceNormal.y, cameraSpaceNormal.z, cameraSpaceDistance);
            //Make the reflection camera's projection matrix use our oblique matrix   
            C.projectionMatrix = _cam.CalculateObliqueMatrix(clipPlane);
            C.Render();
        }
    }

    public float minPourSpeedSound;
    public float maxPourSpeedSound;
    public float pourSpeed;
    public float fluidTuneSpeed;
    public float defConsumption;
    public float defOilConsumption;
    public float slowOilModifier;
    public Color CH2O, COIL, CALCOHOL, CFUEL, CBLOOD;
    public Transform TCustomSpaceMain;
    public fluidtype[] fluids;
    /// <summary>
    /// Indexes fallOffPowerNeeded.
    /// </summary>
    public enum defFallOffChance
    {
        none,
        frontMirror,
        headlight,
        sideMirror,
        napEllenzo,
        radio,
        hubcap,
        wheel,
        gumi,
        kmh,
        coolant,
        engine,
        door,
        bumper,
        hood,
        kesztyutarto,
        seat,
        foreignfragiletank
    }
    public uint elapsedFrames = 0;
    float randomhorrorsound = 0;
    float randomSoundTime;
    float horrorduration;
    /// <summary>
    /// Night-counter state for RandomHorrorSound. selectedNight is the next night on which the
    /// sound plays and is first rolled in FStart.
    /// </summary>
    int currentNight;
    int minHorrorNight = 1;
    int maxHorrorNight = 5;

    int selectedNight;
    bool horroradded;
    bool horrorplaying;
    /// <summary>
    /// On the first frame of each night the counter is increased. When it reaches selectedNight,
    /// the sound plays for 5–15 s and the next night is scheduled 1–5 nights later, since the int
    /// Random.Range max is exclusive. Daytime resets the per-night flag.
    /// </summary>
    public void RandomHorrorSound()
    {
        if (napszakvaltakozas.s != null && napszakvaltakozas.s.este)
        {
            if (!horroradded)
            {
                horroradded = true;
                currentNight++;
                if (currentNight >= selectedNight)
                {
                    selectedNight = currentNight + UnityEngine.Random.Range(minHorrorNight, maxHorrorNight + 1);
                    horrorduration = UnityEngine.Random.Range(5, 15f);
                    horrorplaying = true;
                    randomSoundTime = Time.time;
                    randomhorrorsound = UnityEngine.Random.Range(0f, 1f);
                }
            }
        }
        else
        {
            horroradded = false;
            horrorplaying = false;
        }

        // Stops the sound once its duration has passed. Randomly chosen duration and start time
        // are shared with the scheduling block above.
        if (Time.time - randomSoundTime > horrorduration)
        {
            player.Shorror.Stop();
            horrorplaying = false;
        }

        if (horrorplaying && !player.Shorror.isPlaying)
        {
            player.Shorror.Play();
        }
    }
    private Vector3d lastPlayerPos;
    private float coordspeed;
    private float lastspeedtime;
    private Vector3d c;
    private Vector3d c2;
    public itemPlaceRemoveScript itemPlaceRemove;
    /// <summary>
    /// Every reflectionCheckTime seconds, reflections are enabled in list order while they are
    /// within range, until maxReflectionCount have been switched on. The comparison uses squared
    /// distance against reflectionDistance, so 2500 means within 50 units.
    /// </summary>
    public void ReflectionDisableDistance()
    {
        if (Time.time - reflectionLastChecked >= reflectionCheckTime)
        {
            reflectionLastChecked = Time.time;
            reflectionDB = 0;

            foreach (reflectionsscript r in reflections)
            {
                if ((r.transform.position - player.transform.position).sqrMagnitude < reflectionDistance
                    && reflectionDB < maxReflectionCount)
                {
                    r.Upd(true);
                    reflectionDB++;
                }
                else
                {
                    r.Upd(false);
                }
            }
        }
    }
    /// <summary>
    /// Writes a 4096-wide 360 JPEG named from the current time into the Screenshots folder. If the
    /// folder cannot be created, the file goes to the base path instead. Motion blur is off only
    /// during I360Render.Capture.
    /// </summary>
    public void Make360Screenshot()
    {
        string path_folder_name = "Screenshots";
        string path = pathscript.path() + "/" + path_folder_name + "/";
        if (!System.IO.Directory.Exists(path))
        {
            Debug.Log("CLOG Screenshot Folder Doesn't Exists, Trying To Create");
            try
            {
                System.IO.Directory.CreateDirectory(path);
                Debug.Log("CLOG Screenshot Folder Created");
            }
            catch
            {
                path = pathscript.path() + "/";
                Debug.Log("CLOG Failed to Create Screenshot Folder");
            }
        }
        else
        {
            Debug.Log("CLOG Screenshot Folder Exists");
        }
        Debug.Log("CLOG Screenshot Path: " + path);
        string _date = System.DateTime.Now.ToString("yyyy-MM-dd_HHmm_ss");
        string UPath = path + "/TLD360scrnsht_" + _date;
        player.ppc.MotionBlurOff();

        if (player.hiddenCamEnabled)
        {
            player.saveScreenshotCam.transform.position = player.hiddenCam.transform.position;
            player.saveScreenshotCam.transform.rotation = player.hiddenCam.transform.rotation;
        }
        else
        {
            player.saveScreenshotCam.transform.position = player.Cam.transform.position;
            player.saveScreenshotCam.transform.rotation = player.Cam.transform.rotation;
        }
        byte[] bytes = I360Render.Capture(4096, true, player.saveScreenshotCam, true);
        player.ppc.MotionBlurOn();
        System.IO.File.WriteAllBytes(UPath + ".jpg", bytes);
    }
    /// <summary>
    /// The per-frame driver. It handles cursor lock, airplane spawners, 360 mode, the frame cap,
    /// reflections, debug overlays, horror sound, ambient temperature, audio mixer levels, death
    /// fade or autosave and sleep, radio, HUD prompts, survival sliders, escape handling, time
    /// scale and crosshairs. Everything after the first line needs a player.
    /// </summary>
    void Update()
    {
        // The cursor is locked only in gameplay: no pause menu, main menu or kaposztaleves screen.
        crsrLocked = !pauseMenuOpen && !DataFromMenuScript.s.mainmenu && !kaposztaleves.s.isOpen;
        if (player == null)
        {
            return;
        }
        // Ticks spawners and drops destroyed ones in place, stepping i back so the next entry is
        // not skipped.
        for (int i = 0; i < airPlaneSpawns.Count; i++)
        {
            if (airPlaneSpawns[i] == null)
            {
                airPlaneSpawns.RemoveAt(i);
                i--;
                continue;
            }
            airPlaneSpawns[i].Upd();
        }

        if (inputscript.i.GetKeyDown(inputscript.IN.screenshot360))
        {
            Make360Screenshot();
        }

        if (inputscript.i.GetKeyDown(inputscript.IN.camera360))
        {
            Enabled360 = !Enabled360;
            player.hiddenCam.SetActive(player.hiddenCamEnabled);
        }
        if (Enabled360 && !pauseMenuOpen)
        {
            Display360cam.enabled = true;
            Canvas360.SetActive(true);
            Make360();
        }
        else
        {
            Display360cam.enabled = false;
            Canvas360.SetActive(false);
        }
        // While paused the cap is the lower of 30 and the user's limit. In play it is the user's
        // limit, or -1, which lets Unity run uncapped.
        if (pauseMenuOpen)
        {
            if (settingsscript.s.S.BEnableFpsLimit)
            {
                Application.targetFrameRate = Mathf.Min(pauseMenuFPS, (int)settingsscript.s.S.FFPSLimit);
            }
            else
            {
                Application.targetFrameRate = pauseMenuFPS;
            }
        }
        else
        {
            if (settingsscript.s.S.BEnableFpsLimit)
            {
                Application.targetFrameRate = (int)settingsscript.s.S.FFPSLimit;
            }
            else
            {
                Application.targetFrameRate = -1;
            }
        }

        if (settingsscript.s.S.BReflection)
        {
            ReflectionDisableDistance();
        }


        if (showcrosshair2)
        {
            #region coordinates
            if (kaposztaleves.s.settings.coord)
            {
                menu.TCoord.gameObject.SetActive(true);
                // Samples the global position in kilometres every 0.1 s. The distance moved per
                // sample × 10 × 3600 gives km/h. Example: 0.002 km in one sample gives 0.002 ×
                // 36000 = 72 km/h.
                if (Time.time - lastspeedtime >= 0.1f)
                {
                    c2 = GlobalFromUnityPos(player.transform.position);
                    c = c2 * 0.001;
                    lastspeedtime = Time.time;
                    coordspeed = (float)((c - lastPlayerPos).magnitude * 10 * 3600);
                    lastPlayerPos = c;
                }
                menu.TCoord.text = string.Format("X {0:0}\t\t {5:0.000}\t\t {10:0.000}\nY {1:0}\t\t {6:0.000}\t\t {11:0.000}\nZ {2:0}\t\t {7:0.000}\t\t {12:0.000}\n{3:0} km\t\t {8:0.000}\n{4:0} km/h\t\t {9:0}\ntargetDist: {13:0.0}\n biome: {14:0}"
                    , c.x, c.y, c.z, c.magnitude, coordspeed, player.transform.position.x, player.transform.position.y, player.transform.position.z, player.transform.position.magnitude, visszarakvaCount, c2.x, c2.y, c2.z
                    , player.currentTarget == null ? -1 : (player.transform.position - player.currentTarget.transform.position).magnitude
                    , GetCurrentBiome());
            }
            else
            {
                menu.TCoord.gameObject.SetActive(false);
            }
            #endregion //coordinates
            #region stat
            if (kaposztaleves.s.settings.stat)
            {
                menu.TStat.gameObject.SetActive(true);
                RaycastHit hit;
                Rigidbody rb;
                massScript mass;
                enginescript engine;
                partconditionscript pc;
                randomTypeSelector rt;
                tosaveitemscript tosave;
                usablescript us;
                // The stat overlay ray uses the player's reach and statLayer. Components are
                // looked up in parents so hits on child colliders still report their owning item.
                if (Physics.Raycast(player.Cam.transform.position,
                    player.Cam.transform.forward,
                    out hit,
                    player.FrayRange,
                    statLayer))
                {
                    rb = hit.collider.GetComponentInParent<Rigidbody>();
                    mass = hit.collider.GetComponentInParent<massScript>();
                    engine = hit.collider.GetComponentInParent<enginescript>();
                    pc = hit.collider.GetComponentInParent<partconditionscript>();
                    rt = hit.collider.GetComponentInParent<randomTypeSelector>();
                    tosave = hit.collider.GetComponentInParent<tosaveitemscript>();
                    // A ragdoll's collider may belong to a pickupable whose save data lives on the
                    // ragdoll, so that object is used as a fallback.
                    if (tosave == null)
                    {
                        pickupable p = hit.collider.GetComponentInParent<pickupable>();
                        if (p != null && p.ragdoll != null)
                        {
                            tosave = p.ragdoll.GetComponent<tosaveitemscript>();
                        }
                    }
                    us = hit.collider.GetComponentInParent<usablescript>();

                    // Slot 0 is always "-". Slot 8, ambient temperature, is filled after the
                    // raycast whether it hit or not.
                    StatStrings[0] =
                                    "-";
                    if (tosave == null)
                    {
                        StatStrings[1] =
                                    "-";
                        StatStrings[18] =
                        "-";
                        StatStrings[19] =
                        "-";
                        StatStrings[20] =
                        "-";
                        StatStrings[21] =
                        "-";
                        StatStrings[22] =
                        "-";
                        StatStrings[23] =
                        "-";
                        StatStrings[24] =
                        "-";
                        StatStrings[25] =
                        "-";
                        StatStrings[26] =
                        "-";
                    }
                    else
                    {
                        StatStrings[1] =
                            (itemdatabase.i)tosave.id + " (" + tosave.id + ")";
                        StatStrings[18] =
                            tosave.mppickedup + "";
                        StatStrings[19] =
                        tosave.mpstored + "";
                        StatStrings[20] =
                        tosave.mpequipped + "";
                        StatStrings[21] =
                        tosave.mpweared + "";
                        StatStrings[22] =
                        tosave.idInSave + "";
                        StatStrings[23] =
                        tosave.ThisOneInCharge() + "";
                        StatStrings[24] =
                        tosave.ThisOneInChargeCar() + "";
                        StatStrings[25] =
                        tosave.ThisOneInChargeItem() + "";
                        StatStrings[26] =
                        tosave.CarWhatDoing() + "(" + (int)tosave.CarWhatDoing() + ")";
                    }
                    StatStrings[2] =
                                    hit.transform.name;
                    StatStrings[3] =
                                    hit.collider.name;
                    StatStrings[4] =
                                    mass == null ? "-" : mass.OwnMass() + "";
                    StatStrings[5] =
                                    mass == null ? "-" : mass.Mass() + "";
                    StatStrings[6] =
                                    rb == null ? "-" : rb.mass + "";
                    StatStrings[7] =
                                    engine == null ? "-" : engine.temp + "";
                    StatStrings[9] =
                                    pc == null ? "-" : pc.state + "";
                    StatStrings[10] =
                                    pc == null ? "-" : pc.state2 + "";
                    StatStrings[11] =
                                    pc == null ? "-" : pc.state3 + "";
                    StatStrings[12] =
                                    rt == null ? "-" : rt.rtipus + "";
                    StatStrings[13] =
                                    us == null ? "-" : us.xRot + "";
                    StatStrings[14] =
                                    us == null ? "-" : us.yRot + "";
                    StatStrings[15] =
                                    us == null ? "-" : us.slideValue + "";
                    StatStrings[16] =
                                    us == null ? "-" : us.GetValue() + "";
                    StatStrings[17] =
                                    us == null ? "-" : us.currentTurnState + "";
                }
                else
                {
                    for (int i = 0; i < StatStrings.Length; i++)
                    {
                        StatStrings[i] = "-";
                    }
                }
                StatStrings[8] =
                    GetTemp() + "";
                menu.TStat.text = "\n Category:\t" + StatStrings[0] +
                    "\n ID:\t" + StatStrings[1] +
                    "\n Name:\t" + StatStrings[2] +
                    "\n Collider Name:\t" + StatStrings[3] +
                    "\n Own Mass:\t" + StatStrings[4] +
                    "\n Mass:\t" + StatStrings[5] +
                    "\n RB.Mass:\t" + StatStrings[6] +
                    "\n Temp:\t" + StatStrings[7] +
                    "\n Ambient Temp:\t" + StatStrings[8] +
                    "\n State1:\t" + StatStrings[9] +
                    "\n State2:\t" + StatStrings[10] +
                    "\n State3:\t" + StatStrings[11] +
                    "\n Type:\t" + StatStrings[12] +
                    "\n Door.X:\t" + StatStrings[13] +
                    "\n Door.Y:\t" + StatStrings[14] +
                    "\n Door.Slide:\t" + StatStrings[15] +
                    "\n Door.Value:\t" + StatStrings[16] +
                    "\n Door.currentTurnState:\t" + StatStrings[17] +
                    "\n mppickedup:\t" + StatStrings[18] +
                    "\n mpstored:\t" + StatStrings[19] +
                    "\n mpequipped:\t" + StatStrings[20] +
                    "\n mpweared:\t" + StatStrings[21] +
                    "\n mpID:\t" + StatStrings[22] +
                    "\n ThisOneInCharge:\t" + StatStrings[23] +
                    "\n ThisOneInChargeCar:\t" + StatStrings[24] +
                    "\n ThisOneInChargeItem:\t" + StatStrings[25] +
                    "\n CarWhatDoing:\t" + StatStrings[26] +
                    "\n";
            }
            else
            {
                menu.TStat.gameObject.SetActive(false);
            }
            #endregion //stat
        }
        else
        {
            menu.TCoord.gameObject.SetActive(false);
        }
        RandomHorrorSound();

        if (!saveNextFrame)
        {
            menu.GAutoSaving.SetActive(false);
        }

        if (napszakvaltakozas.s == null)
        {
            currentTempM = outsideTempM;
        }
        else
        {
            // Maps the day/night temperature between the night low and the day plus noon peak onto
            // 0..outsideTempM. Values outside that range are clamped by InverseLerp.
            currentTempM = Mathf.Lerp(0, outsideTempM, Mathf.InverseLerp(napszakvaltakozas.s.tempNights[0], napszakvaltakozas.s.tempDays[0] + napszakvaltakozas.s.tempAddNoons[0], napszakvaltakozas.s.temp));
        }

        // Mixer levels use 20 × natural log of a value clamped to 0.001..1. A volume of 1 gives 0
        // and the floor gives about -138.
        Mixer.SetFloat("MasterVolume", Mathf.Log(Mathf.Clamp(settingsscript.s.S.FSound, 0.001f, 1f)) * 20);
        // After death, a runs from 0 to 1 over 14 s. It drives the death volume weight, the look
        // sensitivity and the master volume fade. At a = 1, with no menu open, the player respawns
        // when connected or returns to the main menu otherwise.
        if (died)
        {
            sleepModifier = 1;
            menu.GAutoSaving.SetActive(false);
            float a = Mathf.InverseLerp(0, 14, Time.time - deathTime);
            player.DeadV.weight = a;

            player.deathSens = Mathf.Lerp(0.8f, 0, a);
            if (player.DeadV.weight == 1 && crsrLocked)
            {
                if (syncScript.IsConnected())
                {
                    player.Respawn();
                }
                else
                {
                    menuhandler.s.LoadMainMenu();
                }
            }
            Mixer.SetFloat("MasterVolume", Mathf.Log(Mathf.Clamp(Mathf.Lerp(settingsscript.s.S.FSound, 0, a), 0.001f, 1f)) * 20);
        }
        else
        {
            Mixer.SetFloat("PlayerEar", Mathf.Log(Mathf.Clamp(player.hearing, 0.001f, 1f)) * 20);
            #region autosave
            if (!pauseMenuOpen)
            {
                Mixer.SetFloat("InGame", Mathf.Log(1f) * 20);
                // Autosave needs the setting on, the player not seated (unless car saving is
                // allowed), grounded, holding and pushing nothing, and awake. Any failing frame
                // restarts the canAutosaveTime wait.
                if (settingsscript.s.S.BAutoSave &&
                    (!player.Bsitting || !settingsscript.s.S.BDisableAutoSaveInCar)
                    && player.lastGrounded &&
                    (player.pickedUp == null && !inputscript.i.pickup) &&
                    !inputscript.i.push && !sleeping && !player.pushgripping)
                {
                    if (Time.time - dontAutosaveTime > canAutosaveTime)
                    {
                        // Two-step save. When the interval elapses, TakeScreenShot captures the
                        // thumbnail at end of frame and sets saveNextFrame. The next eligible
                        // frame performs the save with that image.
                        if (saveNextFrame)
                        {
                            lastSaved = Time.time;
                            saveNextFrame = false;
                            Debug.Log("CLOG Trying to autosave");
                            menu.saveScreen.Save(menuBackGroundSaveSprite, menu.saveScreen.autosaveName);
                            Debug.Log("CLOG Autosave succesful");
                            menu.GAutoSaving.SetActive(false);
                        }
                        if (Time.time - lastSaved >= autoSaveInterval)
                        {
                            TakeScreenShot(true);
                            saveNextFrame = true;
                            menu.GAutoSaving.SetActive(showcrosshair2);
                        }
                    }
                }
                else
                {
                    dontAutosaveTime = Time.time;
                }
            }
            else
            {
                menu.GAutoSaving.SetActive(false);
                Mixer.SetFloat("InGame", Mathf.Log(0.001f) * 20);
            }
            #endregion
            #region sleep

            // sleepEndTime is set sleepRealTime × 2 ahead while time scale is 2 during sleep.
            // sleepTimeLerp runs 0→1 over that span: volume fades in between 0.05 and 0.4 and out
            // between 0.6 and 0.95. Example: at 0.2 the in-lerp is (0.2-0.05)/0.35 ≈ 0.43.
            if (sleeping)
            {
                sleepModifier = sleepModifierDef;
                if (Time.time >= sleepEndTime)
                {
                    player.SleepCamSource.Stop();
                    sleeping = false;
                    if (napszakvaltakozas.s != null)
                        napszakvaltakozas.s.Felho(1);
                }
                else
                {
                    float endTimeMinus1 = sleepEndTime - sleepRealTime * 2;
                    float endTimeMax1 = sleepEndTime;
                    float timeNow = Time.time;
                    float sleepTimeLerp = Mathf.InverseLerp(endTimeMinus1, endTimeMax1, timeNow);
                    float inLerp = Mathf.Lerp(0, 1, Mathf.InverseLerp(0.05f, 0.4f, sleepTimeLerp));
                    float outLerp = Mathf.Lerp(1, 0, Mathf.InverseLerp(0.6f, 0.95f, sleepTimeLerp));
                    if (napszakvaltakozas.s != null)
                        napszakvaltakozas.s.Felho(sleepTimeLerp);
                    player.SleepCamSource.volume = Mathf.Min(inLerp, outLerp);

                    // The first time the volume passes 0.5, every FM channel is advanced. The loop
                    // bound re-rolls Random.Range(1, 6) on each test, so there are between 1 and 5
                    // advances.
                    if (player.SleepCamSource.volume > 0.5f && !sleepRadioAdvanced)
                    {
                        sleepRadioAdvanced = true;
                        for (int i = 0; i < UnityEngine.Random.Range(1, 6); i++)
                        {
                            foreach (radioCH r in radioChs)
                            {
                                r.AdvanceRadio();
                            }
                        }
                    }
                    if (!player.SleepCamSource.isPlaying)
                    {
                        player.SleepCamSource.Play();
                    }
                }
                menu.GCanSleep.SetActive(false);
                menu.GCantSleep.SetActive(false);
                menu.SSleepValue.gameObject.SetActive(false);
            }
            else
            {
                sleepModifier = 1;
                // Sleep is allowed once minTimeBeforeSleep has passed since the last wake-up and
                // no pause menu or camera view is active.
                canSleep = Time.time > sleepEndTime + minTimeBeforeSleep && !pauseMenuOpen && !player.camView;
                if (canSleep)
                {
                    if (player.input.sleep)
                    {
                        menu.GCanSleep.SetActive(showcrosshair2);
                        menu.GCantSleep.SetActive(false);
                        menu.SSleepValue.gameObject.SetActive(showcrosshair2);
                        // Holding the sleep input fills sleepValue at sleepGain per second.
                        // Reaching 1 places the sleep camera and starts sleep. Releasing the input
                        // resets progress.
                        if (sleepValue < 1)
                        {
                            sleepValue += sleepGain * Time.deltaTime;
                            menu.SSleepValue.value = sleepValue;
                        }
                        else
                        {
                            SelectCamPlace();
                            sleeping = true;
                            sleepRadioAdvanced = false;
                            sleepValue = 0;
                            sleepEndTime = Time.time + sleepRealTime * 2;
                        }
                    }
                    else
                    {
                        menu.GCanSleep.SetActive(false);
                        menu.GCantSleep.SetActive(false);
                        menu.SSleepValue.gameObject.SetActive(false);
                        sleepValue = 0;
                    }
                }
                else
                {
                    if (player.input.sleep)
                    {
                        // Shows the remaining wait: 1 right after waking, falling to 0 as the
                        // minimum gap is reached.
                        menu.SSleepValue.value = Mathf.InverseLerp(sleepEndTime + minTimeBeforeSleep, sleepEndTime, Time.time);
                        menu.GCanSleep.SetActive(false);
                        menu.GCantSleep.SetActive(showcrosshair2);
                        menu.SSleepValue.gameObject.SetActive(showcrosshair2);
                    }
                    else
                    {
                        menu.GCanSleep.SetActive(false);
                        menu.GCantSleep.SetActive(false);
                        menu.SSleepValue.gameObject.SetActive(false);
                        sleepValue = 0;
                    }
                }
            }
            #endregion
        }
        RenderSettings.fog = settingsscript.s.S.BFog;
        // Only the host or a single-player game chooses and advances clips. Clients only advance
        // cTime and receive clip changes through RadioChannelFromMultiplayerUpd.
        if (syncScript.IsHostOrSingle())
        {
            RADIO(radioChs);
            RADIO(radioChsAM);
        }
        else
        {
            RADIO2(radioChs);
            RADIO2(radioChsAM);
        }



        menu.TextFps.gameObject.SetActive(showcrosshair2 && settingsscript.s.S.BShowFps);
        if (showcrosshair2 && !sleeping && !player.camView)
        {
            if (player.pickedUp != null && settingsscript.s.S.BHelp)
            {
                if (!menu.GItemHelp.activeSelf)
                {
                    menu.TextV.text = " [" + settingsscript.s.S.inputs[26].GetName() + "]: " + l.g(w.sleep);
                    menu.TextMoveRotateHelp.text = "[" + settingsscript.s.S.inputs[10].GetName() + "]: " + l.g(w.rotate) + " \n" +
                            "[" + settingsscript.s.S.inputs[9].GetName() + "]: " + l.g(w.move) + " \n" +
                            "[" + settingsscript.s.S.inputs[35].GetName() + "]: " + l.g(w.move) + " \n" +
                            "[" + settingsscript.s.S.inputs[9].GetName() + "]+[" + settingsscript.s.S.inputs[10].GetName() + "]: " + l.g(w.rotate) + " ";
                }
                menu.GItemHelp.SetActive(true);
            }
            else
            {
                menu.GItemHelp.SetActive(false);
            }
            if ((settingsscript.s.S.BHelp || player.showhelpTextdisabled) && player.BhelpText)
            {
                menu.GhelpText.SetActive(true);
                menu.ThelpText.text = "";
                for (int i = 0; i < player.ShelpText.Length; i++)
                {
                    menu.ThelpText.text += player.ShelpText[i] + " \n";
                }
            }
            else
            {
                menu.GhelpText.SetActive(false);
                menu.ThelpText.text = "";
            }
            // The ammo text shows "loaded/selected" when both are known. It shows just the loaded
            // count when nothing is selected, and is empty if only a selected value exists.
            if (player.ammoSelected == -1 && player.ammoInWeapon == -1)
            {
                menu.TAmmo1.gameObject.SetActive(false);
            }
            else
            {
                menu.TAmmo1.gameObject.SetActive(true);
                string s = "";
                if (player.ammoInWeapon != -1)
                {
                    s = player.ammoInWeapon + "";
                    if (player.ammoSelected != -1)
                    {
                        s += "/" + string.Format("{0:0}", player.ammoSelected);
                    }
                }
                menu.TAmmo1.text = s;

                menu.TAmmo2.text = menu.TAmmo1.text;
            }
            // The hotbar stays visible for InventoryTime seconds after RefreshInventory. FStart
            // back-dates refreshedTime so it starts hidden.
            if (Time.time - refreshedTime >= InventoryTime)
            {
                menu.GInventory.SetActive(false);
            }
            else
            {
                menu.GInventory.SetActive(true);
                for (int i = 0; i < player.inventory.Count; i++)
                {

                    menu.inventory[i].F.sprite = player.inventory[i] == null ? spriteNoItem : player.inventory[i].invImg;
                    menu.inventory[i].B.color = player.selectedInv == i ? InvSelected : InvUnSelected;
                }
            }
        }
        else
        {
            menu.GItemHelp.SetActive(false);
            menu.GInventory.SetActive(false);
            menu.TAmmo1.gameObject.SetActive(false);
            menu.GhelpText.SetActive(false);
            menu.ThelpText.text = "";
        }
        menu.TTankCap.gameObject.SetActive(kaposztaleves.s.settings.tanktext && showcrosshair2 && !sleeping);
        if (kaposztaleves.s.settings.tanktext && showcrosshair2 && !sleeping)
        {
            menu.TTankCap.text = player.capString;
        }


        // Pissing or filling a drink keeps refreshing the show time, so the sliders stay up for
        // the whole action.
        if (player.pissing || player.drink.filling)
        {
            player.statsShowTime = Time.time;
        }

        showStats = Time.time - player.statsShowTime < foodStatShowTime;
        showStats2 = showcrosshair2 && !sleeping;

        // Survival sliders are opaque for foodStatHideTime seconds after a refresh. Between then
        // and foodStatShowTime they hold alpha 1 until the last second, then fade. Example with 5
        // and 1: 4.5 s after a refresh, InverseLerp(5, 4, 4.5) gives alpha 0.5. Sliders with an
        // always-show setting are not faded.
        if (Time.time - player.statsShowTime < foodStatHideTime)
        {
            menu.survivalSliderHP.color = new Color(menu.survivalSliderHP.color.r, menu.survivalSliderHP.color.g, menu.survivalSliderHP.color.b, 1);
            menu.survivalSliderFood.color = new Color(menu.survivalSliderFood.color.r, menu.survivalSliderFood.color.g, menu.survivalSliderFood.color.b, 1);
            menu.survivalSliderWater.color = new Color(menu.survivalSliderWater.color.r, menu.survivalSliderWater.color.g, menu.survivalSliderWater.color.b, 1);
            menu.survivalSliderPiss.color = new Color(menu.survivalSliderPiss.color.r, menu.survivalSliderPiss.color.g, menu.survivalSliderPiss.color.b, 1);
            menu.survivalSliderShit.color = new Color(menu.survivalSliderShit.color.r, menu.survivalSliderShit.color.g, menu.survivalSliderShit.color.b, 1);

            menu.survivalSliderHPBG.color = new Color(menu.survivalSliderHPBG.color.r, menu.survivalSliderHPBG.color.g, menu.survivalSliderHPBG.color.b, 1);
            menu.survivalSliderFoodBG.color = new Color(menu.survivalSliderFoodBG.color.r, menu.survivalSliderFoodBG.color.g, menu.survivalSliderFoodBG.color.b, 1);
            menu.survivalSliderWaterBG.color = new Color(menu.survivalSliderWaterBG.color.r, menu.survivalSliderWaterBG.color.g, menu.survivalSliderWaterBG.color.b, 1);
            menu.survivalSliderPissBG.color = new Color(menu.survivalSliderPissBG.color.r, menu.survivalSliderPissBG.color.g, menu.survivalSliderPissBG.color.b, 1);
            menu.survivalSliderShitBG.color = new Color(menu.survivalSliderShitBG.color.r, menu.survivalSliderShitBG.color.g, menu.survivalSliderShitBG.color.b, 1);

            menu.survivalSliderHPIcon.color = new Color(menu.survivalSliderHPIcon.color.r, menu.survivalSliderHPIcon.color.g, menu.survivalSliderHPIcon.color.b, 1);
            menu.survivalSliderFoodIcon.color = new Color(menu.survivalSliderFoodIcon.color.r, menu.survivalSliderFoodIcon.color.g, menu.survivalSliderFoodIcon.color.b, 1);
            menu.survivalSliderWaterIcon.color = new Color(menu.survivalSliderWaterIcon.color.r, menu.survivalSliderWaterIcon.color.g, menu.survivalSliderWaterIcon.color.b, 1);
            menu.survivalSliderPissIcon.color = new Color(menu.survivalSliderPissIcon.color.r, menu.survivalSliderPissIcon.color.g, menu.survivalSliderPissIcon.color.b, 1);
            menu.survivalSliderShitIcon.color = new Color(menu.survivalSliderShitIcon.color.r, menu.survivalSliderShitIcon.color.g, menu.survivalSliderShitIcon.color.b, 1);
        }
        else
        {
            if (Time.time - player.statsShowTime < foodStatShowTime)
            {
                survivalSliderShowLerp = Mathf.InverseLerp(foodStatShowTime, foodStatShowTime - foodStatHideTime, Time.time - player.statsShowTime);

                if (!settingsscript.s.S.BAlwaysShowHP)
                {
                    menu.survivalSliderHP.color = new Color(menu.survivalSliderHP.color.r, menu.survivalSliderHP.color.g, menu.survivalSliderHP.color.b, survivalSliderShowLerp);

                    menu.survivalSliderHPBG.color = new Color(menu.survivalSliderHPBG.color.r, menu.survivalSliderHPBG.color.g, menu.survivalSliderHPBG.color.b, survivalSliderShowLerp);

                    menu.survivalSliderHPIcon.color = new Color(menu.survivalSliderHPIcon.color.r, menu.survivalSliderHPIcon.color.g, menu.survivalSliderHPIcon.color.b, survivalSliderShowLerp);
                }

                if (!settingsscript.s.S.BAlwaysShowFood)
                {
                    menu.survivalSliderFood.color = new Color(menu.survivalSliderFood.color.r, menu.survivalSliderFood.color.g, menu.survivalSliderFood.color.b, survivalSliderShowLerp);

                    menu.survivalSliderFoodBG.color = new Color(menu.survivalSliderFoodBG.color.r, menu.survivalSliderFoodBG.color.g, menu.survivalSliderFoodBG.color.b, survivalSliderShowLerp);

                    menu.survivalSliderFoodIcon.color = new Color(menu.survivalSliderFoodIcon.color.r, menu.survivalSliderFoodIcon.color.g, menu.survivalSliderFoodIcon.color.b, survivalSliderShowLerp);
                }

                if (!settingsscript.s.S.BAlwaysShowWater)
                {
                    menu.survivalSliderWater.color = new Color(menu.survivalSliderWater.color.r, menu.survivalSliderWater.color.g, menu.survivalSliderWater.color.b, survivalSliderShowLerp);

                    menu.survivalSliderWaterBG.color = new Color(menu.survivalSliderWaterBG.color.r, menu.survivalSliderWaterBG.color.g, menu.survivalSliderWaterBG.color.b, survivalSliderShowLerp);

                    menu.survivalSliderWaterIcon.color = new Color(menu.survivalSliderWaterIcon.color.r, menu.survivalSliderWaterIcon.color.g, menu.survivalSliderWaterIcon.color.b, survivalSliderShowLerp);
                }

                if (!settingsscript.s.S.BAlwaysShowPiss)
                {
                    menu.survivalSliderPiss.color = new Color(menu.survivalSliderPiss.color.r, menu.survivalSliderPiss.color.g, menu.survivalSliderPiss.color.b, survivalSliderShowLerp);


                    menu.survivalSliderPissBG.color = new Color(menu.survivalSliderPissBG.color.r, menu.survivalSliderPissBG.color.g, menu.survivalSliderPissBG.color.b, survivalSliderShowLerp);

                    menu.survivalSliderPissIcon.color = new Color(menu.survivalSliderPissIcon.color.r, menu.survivalSliderPissIcon.color.g, menu.survivalSliderPissIcon.color.b, survivalSliderShowLerp);
                }

                if (!settingsscript.s.S.BAlwaysShowShit)
                {
                    menu.survivalSliderShit.color = new Color(menu.survivalSliderShit.color.r, menu.survivalSliderShit.color.g, menu.survivalSliderShit.color.b, survivalSliderShowLerp);

                    menu.survivalSliderShitBG.color = new Color(menu.survivalSliderShitBG.color.r, menu.survivalSliderShitBG.color.g, menu.survivalSliderShitBG.color.b, survivalSliderShowLerp);

                    menu.survivalSliderShitIcon.color = new Color(menu.survivalSliderShitIcon.color.r, menu.survivalSliderShitIcon.color.g, menu.survivalSliderShitIcon.color.b, survivalSliderShowLerp);
                }
            }
        }

        menu.SPiss.gameObject.SetActive((showStats || settingsscript.s.S.BAlwaysShowPiss) && showStats2);
        menu.SHp.gameObject.SetActive((showStats || settingsscript.s.S.BAlwaysShowHP) && showStats2);
        // Water and food sliders also require survival mode 2.
        menu.SWater.gameObject.SetActive((showStats || settingsscript.s.S.BAlwaysShowWater) && gamemodesettingsscript.s.S.survival == 2 && showStats2);
        menu.SFood.gameObject.SetActive((showStats || settingsscript.s.S.BAlwaysShowFood) && gamemodesettingsscript.s.S.survival == 2 && showStats2);
        menu.SShit.gameObject.SetActive((showStats || settingsscript.s.S.BAlwaysShowShit) && showStats2);

        menu.SPiss.value = player.piss.Tank.F.GetAmount();
        menu.SHp.value = player.survival.hp;
        menu.SWater.value = player.survival.water;
        menu.SFood.value = player.survival.food;
        menu.SShit.value = player.survival.shit;

        menu.TDringking.SetActive(player.drink.filling && showcrosshair2 && !sleeping);

        menu.GR.SetActive(showcrosshair2 && !sleeping && (player.canReload || player.canR) && settingsscript.s.S.BHelp && !player.camView);
        // The hide-HUD key toggles showcrosshair2, which gates almost all HUD elements above. It
        // is ignored while dead or typing.
        if (inputscript.i.hidehudDown && !player.died
            && !SomeInputSelected())
        {
            showcrosshair2 = !showcrosshair2;
            if (showcrosshair2)
            {
                menu.TextFps.gameObject.SetActive(settingsscript.s.S.BShowFps);
            }
        }
        if (player.throwForce >= player.minThrowForce)
        {
            menu.SlidThrowForce.gameObject.SetActive(showcrosshair2);
            menu.SlidThrowForce.value = player.throwForce;
        }
        else
        {
            menu.SlidThrowForce.gameObject.SetActive(false);
            menu.SlidThrowForce.value = 0;
        }
        if (Input.GetButtonDown("Cancel") || (IsVR() && vrHandsScript.s.LH.button2Down))
        {
            PressedEscape(true, false);
        }
        SetCursorVisible(!crsrLocked);
        // Unpaused, time runs at 2× while sleeping. A pause in a single-player game freezes time
        // and switches physics to script mode. Connected or dead sessions keep simulating behind
        // the menu. Loading overrides both with a full stop.
        if (!pauseMenuOpen)
        {
            menu.TVersion.gameObject.SetActive(false);
            Time.timeScale = sleeping ? 2f : 1f;
            Physics.simulationMode = SimulationMode.FixedUpdate;
        }
        else
        {
            menu.TVersion.text = "v" + Application.version + " ";
            menu.TVersion.gameObject.SetActive(true);
            if (died || syncScript.IsConnected())
            {
                Time.timeScale = 1;
                Physics.simulationMode = SimulationMode.FixedUpdate;
            }
            else
            {
                Time.timeScale = 0;
                Physics.simulationMode = SimulationMode.Script;
            }
        }
        if (DataFromMenuScript.s.load)
        {
            Physics.simulationMode = SimulationMode.Script;
            Time.timeScale = 0;
        }

        show3Dcrosshair = settingsscript.s.S.IStereo3D != 0;

        CrossHairStuff();
        OldCrossHairStuff();
        if (settingsscript.s.S.BHelp && showcrosshair2 && !sleeping && !player.camView)
        {
            menu.GV.SetActive(player.showSleepText && canSleep);
            menu.GE.SetActive(player.canDrive || player.canGetOut || player.canRotate || player.BcanTurn || player.BcanUse || player.BcanE);

            menu.GPickup.SetActive(player.BcanPickup);
            menu.GMount.SetActive(player.BCanAttach || player.canusetube || player.BcanDetach || player.BcanMount);
            menu.GPush.SetActive(player.canPush);
            menu.GG.SetActive(player.BCanAttachGlue);
            if (player.BCanAttachGlue)
            {
                menu.TextG.text = " [" + settingsscript.s.S.inputs[25].GetName() + "]: " + l.g(w.attach);
            }
            if (menu.GPush.activeSelf)
            {
                menu.TextPush.text = " [" + settingsscript.s.S.inputs[18].GetName() + "]: " + player.StringPush;
            }
            menu.GMMB.SetActive(player.BcanTune);
            menu.LMB.gameObject.SetActive(player.BLMB);
            // When the action key combines with mouse movement and the hands hold no weapon,
            // prompts show "[key]+mouse". Mouse() supplies the mouse label.
            bool mout = player.Mouse && (player.inHandP == null
                || (player.inHandP != null && player.inHandP.weapon == null));
            menu.LMB.text = (mout ?
                " [" + settingsscript.s.S.inputs[8].GetName() + "]+" + Mouse() + ": " :
                " [" + settingsscript.s.S.inputs[8].GetName() + "]: ") + player.LMB;
            if (player.canDrive)
            {
                menu.TextE.text = " [" + settingsscript.s.S.inputs[14].GetName() + "]: " + l.g(w.drive);
            }
            else if (player.canGetOut)
            {
                menu.TextE.text = " [" + settingsscript.s.S.inputs[14].GetName() + "]: " + l.g(w.getoutstand);
            }
            else
            {
                menu.TextE.text = (mout ?
                " [" + settingsscript.s.S.inputs[14].GetName() + "]+" + Mouse() + ": " :
                " [" + settingsscript.s.S.inputs[14].GetName() + "]: ") + player.E;

                menu.TextPickup.text = " [" + settingsscript.s.S.inputs[15].GetName() + "]: " + player.StringPickup;
                menu.TextMMB.text = " [" + settingsscript.s.S.inputs[35].GetName() + "]: " + player.MMB;
            }
            if (menu.GMount.activeSelf)
            {
                menu.TextMount.text = " [" + settingsscript.s.S.inputs[17].GetName() + "]: " + player.StringMountDismount;
            }
            if (player.canReload)
            {
                menu.TextR.text = " [" + settingsscript.s.S.inputs[16].GetName() + "]: " + l.g(w.reload);
            }
            else if (player.canR)
            {
                menu.TextR.text = (player.Mouse && !player.canShiftR ?
                    " [" + settingsscript.s.S.inputs[16].GetName() + "]+" + Mouse() + ": " :
                    " [" + settingsscript.s.S.inputs[16].GetName() + "]: ") + player.R;
            }
            if (player.canusetube)
            {
                menu.TextMount.text = " [" + settingsscript.s.S.inputs[17].GetName() + "]: " + l.g(w.stickin);
            }

            menu.Tab.SetActive(player.canTab);
            if (player.canTab)
            {
                menu.TextTab.text = " [" + settingsscript.s.S.inputs[19].GetName() + "]: " + player.TabText;
            }
            menu.ShiftR.SetActive(player.canShiftR);
            if (player.canShiftR)
            {
                menu.TextShiftR.text = " [" + settingsscript.s.S.inputs[11].GetName() + "+" + settingsscript.s.S.inputs[16].GetName() + "]: " + player.shiftR;
            }
        }
        else
        {
            menu.GV.SetActive(false);
            menu.GE.SetActive(false);
            menu.GPickup.SetActive(false);
            menu.GMount.SetActive(false);
            menu.GPush.SetActive(false);
            menu.GG.SetActive(false);
            menu.GMMB.SetActive(false);
            menu.LMB.gameObject.SetActive(false);
            menu.Tab.SetActive(false);
            menu.ShiftR.SetActive(false);
        }
    }
    /// <summary>
    /// Shows l.g(w.mouse) when input 7's first binding is the "Mouse X" axis, and the bound name
    /// otherwise.
    /// </summary>
    public string Mouse()
    {
        return settingsscript.s.S.inputs[7].keys[0].inputAxis == "Mouse X" ? l.g(w.mouse) : settingsscript.s.S.inputs[7].GetName();
    }
    /// <summary>
    /// Label for a key range built from the names of inputs 59 and 62, used in gear-shift help.
    /// </summary>
    public string Szamok()
    {
        return settingsscript.s.S.inputs[59].GetName() + "-"
            + settingsscript.s.S.inputs[62].GetName()
            ;
    }
    /// <summary>
    /// Switching off also turns the lamps off immediately. Switching on only allows TurnLamps to
    /// light them later.
    /// </summary>
    public void ChLights(bool pB)
    {
        kozlampakOn = pB;
        if (!kozlampakOn)
        {
            TurnLamps(pB);
        }
    }
    public GameObject Spawn(GameObject g)
    {
        return Spawn(g, -1);
    }
    /// <summary>
    /// rtype -1 keeps the prefab's own random type. Any other value forces the random type selector
    /// to that type before post-spawn setup.
    /// </summary>
    public GameObject Spawn(GameObject g, int rtype)
    {
        GameObject obj = SpawnInstantiate(g);
        if (rtype != -1)
        {
            randomTypeSelector rt = obj.GetComponent<randomTypeSelector>();
            if (rt != null)
            {
                rt.forceStart = false;
                rt.rtipus = rtype;
                rt.Refresh();
            }
        }
        PostSpawn(obj);
        return obj;
    }
    public GameObject Spawn(GameObject g, bool fullrandom, int condition)
    {
        return Spawn(g, fullrandom, condition, -1);
    }
    /// <summary>
    /// Condition randomisation only runs when the object contains a car or part. The
    /// partconditionscript is taken from the object or from its childunparent's g. fullrandom uses
    /// range 0..4. Otherwise min and max overrides of 1 and 2 are set before
    /// StartRandom3(condition).
    /// </summary>
    public GameObject Spawn(GameObject g, bool fullrandom, int condition, int rtype)
    {
        GameObject obj = SpawnInstantiate(g);
        partconditionscript pc = obj.GetComponent<partconditionscript>();
        if (pc == null && obj.GetComponent<childunparent>() != null)
        {
            pc = obj.GetComponent<childunparent>().g.GetComponent<partconditionscript>();
        }
        if (pc != null)
        {
            if (rtype != -1)
            {
                randomTypeSelector rt = pc.GetComponent<randomTypeSelector>();
                if (rt != null)
                {
                    rt.forceStart = false;
                    rt.rtipus = rtype;
                    rt.Refresh();
                }
            }
            if (obj.GetComponentInChildren<carscript>() != null || obj.GetComponentInChildren<partscript>() != null)
            {
                if (fullrandom)
                {
                    pc.StartFullRandom(0, 4);
                }
                else
                {
                    pc.randomMin = 0;
                    pc.randomMax = 4;
                    pc.enableOverrideMin = true;
                    pc.overRideMin = 1;
                    pc.enableOverrideMax = true;
                    pc.overRideMax = 2;
                    pc.StartRandom3(condition);
                }
            }
        }
        PostSpawn(obj);
        return obj;
    }
    public GameObject Spawn(GameObject g, Color c, int s)
    {
        return Spawn(g, c, s, -1);
    }
    /// <summary>
    /// Paints both the object and its unparented child when either carries partconditionscript,
    /// with paint index s and colour c.
    /// </summary>
    public GameObject Spawn(GameObject g, Color c, int s, int rtype)
    {
        GameObject obj = SpawnInstantiate(g);
        childunparent cu = obj.GetComponent<childunparent>();
        if (cu != null && cu.g != null && cu.g.GetComponent<partconditionscript>() != null)
        {
            cu.g.GetComponent<partconditionscript>().StartPaint(s, c);
        }
        if (obj.GetComponent<partconditionscript>() != null)
        {
            obj.GetComponent<partconditionscript>().StartPaint(s, c);
        }
        if (rtype != -1)
        {
            randomTypeSelector rt = obj.GetComponent<randomTypeSelector>();
            if (rt != null)
            {
                rt.forceStart = false;
                rt.rtipus = rtype;
                rt.Refresh();
            }
        }
        PostSpawn(obj);
        return obj;
    }
    /// <summary>
    /// Spawns 0.75 units above the player's look point, rotated so its forward axis faces the
    /// player's left. Without a player it falls back to the prefab's own transform.
    /// </summary>
    public GameObject SpawnInstantiate(GameObject g)
    {
        if (player != null)
        {
            return Instantiate(g, player.lookPoint + Vector3.up * 0.75f, Quaternion.FromToRotation(Vector3.forward, -player.BodyRot.right));
        }
        return Instantiate(g);
    }
    /// <summary>
    /// Must run after any type or condition overrides. It starts the save component on the object,
    /// or on its unparented child, and then lets every nested random-stuff spawner spawn.
    /// </summary>
    public void PostSpawn(GameObject g)
    {
        if (g.GetComponent<tosaveitemscript>() != null)
        {
            g.GetComponent<tosaveitemscript>().FStart();
        }
        else if (g.GetComponent<childunparent>() != null && g.GetComponent<childunparent>().g != null)
        {
            g.GetComponent<childunparent>().g.GetComponent<tosaveitemscript>().FStart();
        }
        foreach (newRandomStuffSpawnScript n in g.GetComponentsInChildren<newRandomStuffSpawnScript>())
        {
            n.Spawn();
        }
    }
    /// <summary>
    /// Does nothing if the lamps are already in the requested state, or when turning on is
    /// requested while street lamps are disallowed by ChLights.
    /// </summary>
    public void TurnLamps(bool a)
    {
        if (a == kozlampakSwitchedOn || (!kozlampakOn && a))
        {
            return;
        }
        kozlampakSwitchedOn = a;
        foreach (GameObject g in lights)
        {
            g.SetActive(a);
        }
    }

    /// <summary>
    /// Builds the modern crosshair from icon layers. Later checks override earlier ones: a push,
    /// mount, hose or attach icon hides the E, adjust and weapon icons. The default dot shows only
    /// when no action icon is up.
    /// </summary>
    private void CrossHairStuff()
    {
        if (!sleeping && showcrosshair2 && settingsscript.s.S.BCrosshair && !player.otherView() && !player.Bbinoculars && !settingsscript.s.S.BOldCrosshair)
        {
            if (!show3Dcrosshair)
            {
                menu.GCMain.SetActive(true);
                player.lookObj3D.gameObject.SetActive(false);
            }
            else
            {
                CrosshairColor();
                menu.GCMain.SetActive(false);
                player.lookObj3D.gameObject.SetActive(!player.dontShow3Dcrosshair || player.kWeapon);
            }
            menu.GCAdjust.gameObject.SetActive(false);
            menu.GCE.gameObject.SetActive(false);
            menu.GCMMB.gameObject.SetActive(false);
            menu.GCF.gameObject.SetActive(false);

            if (player.BCanSit && !player.kWeapon)
            {
                menu.GCE.gameObject.SetActive(true);
                menu.GCE.sprite = menu.ISit;
            }
            if (player.canGetOut && !player.kWeapon)
            {
                menu.GCE.gameObject.SetActive(true);
                menu.GCE.sprite = menu.ISit2;
            }
            if (player.lookedUsable != null && !player.kWeapon)
            {
                menu.GCAdjust.gameObject.SetActive(true);

                // Rotate, slide and tune are checked in that order, so a tunable usable's own
                // image wins over the slide and rotate icons.
                if (player.lookedUsable.rotateAble || player.lookedUsable.slideAble || (player.lookedUsable.tuneAble && player.lookedUsable.img != null))
                {
                    if (player.lookedUsable.rotateAble)
                    {
                        menu.GCAdjust.sprite = menu.IAdjust;
                    }
                    if (player.lookedUsable.slideAble)
                    {
                        if (player.lookedUsable.slideX || player.lookedUsable.slideXi)
                        {
                            menu.GCAdjust.sprite = menu.ISlide;
                        }
                        else if (player.lookedUsable.slideY || player.lookedUsable.slideYi)
                        {
                            menu.GCAdjust.sprite = menu.ISlideV;
                        }
                    }
                    if (player.lookedUsable.tuneAble)
                    {
                        menu.GCAdjust.sprite = player.lookedUsable.img;
                    }
                }
                else
                {
                    menu.GCAdjust.gameObject.SetActive(false);
                }

                if (player.lookedUsable.turnable && !player.lookedUsable.noimg)
                {
                    menu.GCE.gameObject.SetActive(true);
                    menu.GCE.sprite = menu.ISwitch;
                }
                else
                {
                    menu.GCE.gameObject.SetActive(false);
                }
            }

            if (player.lookedCap != null && !player.kWeapon && player.lookedCap.canTune)
            {
                menu.GCMMB.gameObject.SetActive(true);

                if (player.lookedCap.img == null)
                {
                    menu.GCMMB.sprite = menu.ICap;
                }
                else
                {
                    menu.GCMMB.sprite = player.lookedCap.img;
                }
            }

            if (player.canFill2 && !player.kWeapon)
            {
                menu.GCLMB.gameObject.SetActive(true);
                menu.GCLMB.sprite = menu.IFill;
            }
            else
            {
                menu.GCLMB.gameObject.SetActive(false);
            }

            menu.GCF.gameObject.SetActive((player.canPush || (player.BcanMount && player.Bpickedup)) && !player.kWeapon && !menu.GCAdjust.gameObject.activeSelf && !menu.GCDismount.gameObject.activeSelf);
            if ((player.canPush && player.pickedUp == null) && !player.kWeapon)
            {
                menu.GCF.sprite = menu.IPush;
            }
            if (player.BcanMount && !player.kWeapon)
            {
                menu.GCF.sprite = menu.IMount;
            }
            if (player.canusetube && !player.kWeapon)
            {
                menu.GCF.gameObject.SetActive(true);
                menu.GCF.sprite = menu.IHose;
            }
            if (player.BCanAttach && !player.kWeapon)
            {
                menu.GCF.gameObject.SetActive(true);
                menu.GCF.sprite = menu.IAttach;
            }

            menu.GCDismount.gameObject.SetActive(false);
            if (player.BcanDetach || player.BcanMount)
            {
                if (player.pickedUp == null)
                {
                    menu.GCDismount.gameObject.SetActive(true && !menu.GCAdjust.gameObject.activeSelf);
                }
            }

            if (player.kWeapon)
            {
                menu.GCWeapon.gameObject.SetActive(true);
                menu.GCWeapon.sprite = player.weaponIcon;
                menu.GCWeapon.color = player.weaponColor;
            }
            else
            {
                menu.GCWeapon.gameObject.SetActive(false);
            }

            // Carried weight fades in the pickup hints. Example: weightM 0.7 gives the first icon
            // alpha InverseLerp(0.9, 0.5, 0.7) = 0.5 and the second 0. At 0.9 or more both are
            // hidden.
            if (player.weightM < 0.9f)
            {
                menu.GCPickups[0].color = new Color(menu.GCPickups[0].color.r, menu.GCPickups[0].color.g, menu.GCPickups[0].color.b, Mathf.InverseLerp(0.9f, 0.5f, player.weightM));
                menu.GCPickups[1].color = new Color(menu.GCPickups[1].color.r, menu.GCPickups[1].color.g, menu.GCPickups[1].color.b, Mathf.InverseLerp(0.5f, 0f, player.weightM));
            }
            else
            {
                for (int i = 0; i < menu.GCPickups.Length; i++)
                {
                    menu.GCPickups[i].color = new Color(menu.GCPickups[i].color.r, menu.GCPickups[i].color.g, menu.GCPickups[i].color.b, 0);
                }
            }

            menu.GCTooHeavy.gameObject.SetActive(player.weightM2 < 0.5f);

            menu.GCDef.gameObject.SetActive(!menu.GCTooHeavy.gameObject.activeSelf &&
                !menu.GCE.gameObject.activeSelf &&
                !menu.GCF.gameObject.activeSelf &&
                !menu.GCLMB.gameObject.activeSelf &&
                !menu.GCMMB.gameObject.activeSelf &&
                !player.kWeapon);

            if (menu.GCE.gameObject.activeSelf || menu.GCAdjust.gameObject.activeSelf || menu.GCTooHeavy.gameObject.activeSelf)
            {
                menu.GCWeapon.gameObject.SetActive(false);
            }

            if (menu.GCF.gameObject.activeSelf)
            {
                menu.GCE.gameObject.SetActive(false);
                menu.GCAdjust.gameObject.SetActive(false);
                menu.GCWeapon.gameObject.SetActive(false);
            }

            menu.GCPickup.gameObject.SetActive(player.pickedUp != null
                && !menu.GCAdjust.gameObject.activeSelf
                && (menu.GCDef.gameObject.activeSelf || menu.GCWeapon.gameObject.activeSelf)
                && !menu.GCTooHeavy.gameObject.activeSelf
                );

            menu.GCCanPickup.gameObject.SetActive(!player.canRotate && player.BcanPickup && !player.BcanMount);
        }
        else
        {
            menu.GCMain.SetActive(false);
            player.lookObj3D.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Legacy crosshair path, used only when the old-crosshair setting is on. In 3D mode it shows
    /// the 3D look object instead of the 2D images.
    /// </summary>
    void OldCrossHairStuff()
    {
        if (settingsscript.s.S.BOldCrosshair)
        {
            showOldCrosshair = !sleeping && showcrosshair2 && settingsscript.s.S.BCrosshair && !player.otherView() && !player.Bbinoculars;
            if (show3Dcrosshair)
            {
                CrosshairColor();
                player.lookObj3D.gameObject.SetActive(showOldCrosshair && (!player.dontShow3Dcrosshair || player.kWeapon));
                menu.GC.gameObject.SetActive(false);
                menu.GC2.gameObject.SetActive(false);
            }
            else
            {
                menu.GC.gameObject.SetActive(showOldCrosshair);
                CrosshairColor();
                menu.GC2.gameObject.SetActive(showOldCrosshair && player.Bpickedup);
            }
        }
        else
        {
            menu.GC.gameObject.SetActive(false);
            menu.GC2.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// GC2 goes from red to green as weightM falls: r = (1 - weightM) × 2 and g = weightM × 2. At
    /// 0.5 it is yellow (1, 1, 0). The main colour priority is E action, then F action, then tune,
    /// then default, and the 3D crosshair material copies it.
    /// </summary>
    private void CrosshairColor()
    {
        menu.GC2.color = new Color((0.5f - (player.weightM - 0.5f)) * 2, player.weightM * 2, 0, 0.5f);

        if (player.BcanTurn || player.canRotate || player.canDrive || player.canGetOut || player.BcanUse)
        {
            menu.GC.color = canECrosshairColor;
        }
        else if (player.canPush || player.BcanPickup || player.BCanAttach || player.canusetube || player.BcanMount)
        {
            menu.GC.color = canFCrosshairColor;
        }
        else if (player.BcanTune)
        {
            menu.GC.color = canMMBCrosshairColor;
        }
        else
        {
            menu.GC.color = defCrosshairColor;
        }
        crosshair3DMaterial.color = menu.GC.color;
    }
    public Color defCrosshairColor;
    public Color canFCrosshairColor;
    public Color canECrosshairColor;
    public Color canMMBCrosshairColor;
    /// <summary>
    /// Rebuilds every help-text variant from the current key bindings. It must run again after
    /// rebinding or a language change, since the strings are baked at call time.
    /// </summary>
    private void RefreshHelpTextLanguage()
    {
        carHelp = new string[]{
            l.g(w.ignition)+": ["+settingsscript.s.S.inputs[65].GetName()+"] ",
            l.g(w.swhandbrake)+": ["+settingsscript.s.S.inputs[54].GetName()+"] ",
            l.g(w.reverse)+": ["+settingsscript.s.S.inputs[53].GetName()+"]+["+settingsscript.s.S.inputs[57].GetName()+"] ",
            l.g(w.neutral)+": ["+settingsscript.s.S.inputs[53].GetName()+"]+["+settingsscript.s.S.inputs[58].GetName()+"] ",
            l.g(w.shiftgear)+": ["+settingsscript.s.S.inputs[53].GetName()+"]+["+Szamok()+"] ",
            l.g(w.lean)+": ["+settingsscript.s.S.inputs[20].GetName()+"]+["+Mouse()+"] ",
            l.g(w.leanupdown)+ ": ["+settingsscript.s.S.inputs[20].GetName()+"]+["+settingsscript.s.S.inputs[35].GetName()+"] ",
            l.g(w.lights)+ ": ["+settingsscript.s.S.inputs[67].GetName()+"] "};
        carHelpAutoClutch = new string[]{
            l.g(w.ignition)+": ["+settingsscript.s.S.inputs[65].GetName()+"] ",
            l.g(w.swhandbrake)+": ["+settingsscript.s.S.inputs[54].GetName()+"] ",
            l.g(w.upshift)+": ["+settingsscript.s.S.inputs[55].GetName()+"] ",
            l.g(w.downshift)+": ["+settingsscript.s.S.inputs[56].GetName()+"] ",
            l.g(w.lean)+": ["+settingsscript.s.S.inputs[20].GetName()+"]+["+Mouse()+"] ",
            l.g(w.leanupdown)+ ": ["+settingsscript.s.S.inputs[20].GetName()+"]+["+settingsscript.s.S.inputs[35].GetName()+"] ",
            l.g(w.lights)+ ": ["+settingsscript.s.S.inputs[67].GetName()+"] "};
        carHelpAutoShift = new string[]{
            l.g(w.swhandbrake)+": ["+settingsscript.s.S.inputs[54].GetName()+"] ",
            l.g(w.accelerate)+": ["+settingsscript.s.S.inputs[49].GetName()+"] ",
            l.g(w.swbrake)+"/"+l.g(w.reverse)+": ["+settingsscript.s.S.inputs[50].GetName()+"] ",
            l.g(w.swsteer)+": ["+settingsscript.s.S.inputs[51].GetName()+"]/["+settingsscript.s.S.inputs[52].GetName()+"] ",
            l.g(w.ignition)+": ["+settingsscript.s.S.inputs[65].GetName()+"] ",
            l.g(w.lean)+": ["+settingsscript.s.S.inputs[20].GetName()+"]+["+Mouse()+"] ",
            l.g(w.leanupdown)+ ": ["+settingsscript.s.S.inputs[20].GetName()+"]+["+settingsscript.s.S.inputs[35].GetName()+"] ",
            l.g(w.lights)+ ": ["+settingsscript.s.S.inputs[67].GetName()+"] "};
        motorHelp = new string[]{
            l.g(w.ignition)+": ["+settingsscript.s.S.inputs[65].GetName()+"] ",
            l.g(w.stand)+": ["+settingsscript.s.S.inputs[54].GetName()+"] ",
            l.g(w.accelerate)+": ["+settingsscript.s.S.inputs[49].GetName()+"] ",
            l.g(w.swbrake)+": ["+settingsscript.s.S.inputs[50].GetName()+"] ",
            l.g(w.swsteer)+": ["+settingsscript.s.S.inputs[51].GetName()+"]/["+settingsscript.s.S.inputs[52].GetName()+"] ",
            l.g(w.neutral)+": ["+settingsscript.s.S.inputs[53].GetName()+"]+["+settingsscript.s.S.inputs[58].GetName()+"] ",
            l.g(w.shiftgear)+": ["+settingsscript.s.S.inputs[53].GetName()+"]+["+Szamok()+"] "};
        motorHelpAutoClutch = new string[]{
            l.g(w.ignition)+": ["+settingsscript.s.S.inputs[65].GetName()+"] ",
            l.g(w.stand)+": ["+settingsscript.s.S.inputs[54].GetName()+"] ",
            l.g(w.accelerate)+": ["+settingsscript.s.S.inputs[49].GetName()+"] ",
            l.g(w.swbrake)+": ["+settingsscript.s.S.inputs[50].GetName()+"] ",
            l.g(w.swsteer)+": ["+settingsscript.s.S.inputs[51].GetName()+"]/["+settingsscript.s.S.inputs[52].GetName()+"] ",
            l.g(w.upshift)+": ["+settingsscript.s.S.inputs[55].GetName()+"] ",
            l.g(w.downshift)+": ["+settingsscript.s.S.inputs[56].GetName()+"] "};
        motorHelpAutoShift = new string[]{
            l.g(w.ignition)+": ["+settingsscript.s.S.inputs[65].GetName()+"] ",
            l.g(w.stand)+": ["+settingsscript.s.S.inputs[54].GetName()+"] ",
            l.g(w.accelerate)+": ["+settingsscript.s.S.inputs[49].GetName()+"] ",
            l.g(w.swbrake)+": ["+settingsscript.s.S.inputs[50].GetName()+"] ",
            l.g(w.swsteer)+": ["+settingsscript.s.S.inputs[51].GetName()+"]/["+settingsscript.s.S.inputs[52].GetName()+"] "};
        bikeHelp = new string[]{
            l.g(w.stand)+": ["+settingsscript.s.S.inputs[54].GetName()+"] ",
            l.g(w.accelerate)+": ["+settingsscript.s.S.inputs[49].GetName()+"] ",
            l.g(w.swbrake)+": ["+settingsscript.s.S.inputs[50].GetName()+"] ",
            l.g(w.swsteer)+": ["+settingsscript.s.S.inputs[51].GetName()+"]/["+settingsscript.s.S.inputs[52].GetName()+"] ",
            l.g(w.shiftgear)+": ["+settingsscript.s.S.inputs[53].GetName()+"]+["+Szamok()+"] "};
        bikeHelpAutoClutch = new string[]{
            l.g(w.stand)+": ["+settingsscript.s.S.inputs[54].GetName()+"] ",
            l.g(w.accelerate)+": ["+settingsscript.s.S.inputs[49].GetName()+"] ",
            l.g(w.swbrake)+": ["+settingsscript.s.S.inputs[50].GetName()+"] ",
            l.g(w.swsteer)+": ["+settingsscript.s.S.inputs[51].GetName()+"]/["+settingsscript.s.S.inputs[52].GetName()+"] ",
            l.g(w.upshift)+": ["+settingsscript.s.S.inputs[55].GetName()+"] ",
            l.g(w.downshift)+": ["+settingsscript.s.S.inputs[56].GetName()+"] "};
        bikeHelpAutoShift = new string[]{
            l.g(w.stand)+": ["+settingsscript.s.S.inputs[54].GetName()+"] ",
            l.g(w.accelerate)+": ["+settingsscript.s.S.inputs[49].GetName()+"] ",
            l.g(w.swbrake)+": ["+settingsscript.s.S.inputs[50].GetName()+"] ",
            l.g(w.swsteer)+": ["+settingsscript.s.S.inputs[51].GetName()+"]/["+settingsscript.s.S.inputs[52].GetName()+"] "};

    }
    /// <summary>
    /// Auto-shift only applies when auto-clutch is also on. Help texts flagged ForceAuto always get
    /// the auto-shift variant for their vehicle kind. Motorcycle is checked before bike, and
    /// everything else counts as a car.
    /// </summary>
    public void RefreshHelpTexts()
    {
        if (settingsscript.s == null)
        {
            return;
        }
        RefreshHelpTextLanguage();

        if (settingsscript.s.S.BAutoClutch)
        {
            if (settingsscript.s.S.BAutoShift)
            {
                selectedCarHelp = carHelpAutoShift;
                selectedMotorHelp = motorHelpAutoShift;
                selectedBikeHelp = bikeHelpAutoShift;
            }
            else
            {
                selectedCarHelp = carHelpAutoClutch;
                selectedMotorHelp = motorHelpAutoClutch;
                selectedBikeHelp = bikeHelpAutoClutch;
            }
        }
        else
        {
            selectedCarHelp = carHelp;
            selectedMotorHelp = motorHelp;
            selectedBikeHelp = bikeHelp;
        }

        foreach (helptextscript h in helpTexts)
        {
            if (h.isMotorcycle)
            {
                if (h.ForceAuto)
                {
                    h.Text = motorHelpAutoShift;
                }
                else
                {
                    h.Text = selectedMotorHelp;
                }
                continue;
            }
            if (h.isBike)
            {
                if (h.ForceAuto)
                {
                    h.Text = bikeHelpAutoShift;
                }
                else
                {
                    h.Text = selectedBikeHelp;
                }
                continue;
            }
            if (h.ForceAuto)
            {
                h.Text = carHelpAutoShift;
            }
            else
            {
                h.Text = selectedCarHelp;
            }
        }
    }

    /// <summary>
    /// Each body is paused in its own try so one failing entry is logged and does not stop the
    /// rest. UnPauseRBs mirrors this.
    /// </summary>
    public void PauseRBs()
    {
        foreach (setcenterofmass s in SetCenterOfMassList)
        {
            try
            {
                s.Pause();
            }
            catch
            {
                Debug.Log("Clog PauseRBs Error: " + s.gameObject.name);
            }
        }
    }
    public void UnPauseRBs()
    {
        foreach (setcenterofmass s in SetCenterOfMassList)
        {
            try
            {
                s.UnPause();
            }
            catch
            {
                Debug.Log("Clog UnPauseRBs Error: " + s.gameObject.name);
            }
        }
    }
    /// <summary>
    /// Picks a random point on a ring around the player and casts down from 10000 units above it to
    /// find ground. The sleep camera is placed at a random height there, aimed at the player. With
    /// no ground hit, it hovers 50 units above the player looking straight down with a random
    /// heading.
    /// </summary>
    public void SelectCamPlace()
    {
        Vector2 _ptemp = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(sleepCamRingMin, sleepCamRingMax);
        Vector3 _p = player.transform.position;
        Vector3 _pt = new Vector3(_ptemp.x, 10000, _ptemp.y);
        RaycastHit hit;
        if (Physics.Raycast(_p + _pt,
            Vector3.down, out hit, Mathf.Infinity, sleepLayerMask))
        {
            player.MoveCamParent(hit.point + Vector3.up * UnityEngine.Random.Range(sleepCamHeightMin, sleepCamHeightMax));
            player.RotateCamParent(_p - player.mainCam.transform.position);
        }
        else
        {
            player.MoveCamParent(_p + Vector3.up * 50);
            player.RotateCamParent(Quaternion.Euler(90, UnityEngine.Random.Range(0f, 360f), 0));
        }
    }
    /// <summary>
    /// With no day/night script the ambient temperature defaults to 20. The time, t and biome
    /// getters fall back to 0.
    /// </summary>
    public float GetTemp()
    {
        if (napszakvaltakozas.s == null)
        {
            return 20;
        }
        return napszakvaltakozas.s.temp;
    }
    public float GetCurrentTime()
    {
        if (napszakvaltakozas.s == null)
        {
            return 0;
        }
        return napszakvaltakozas.s.currentTime;
    }
    public float GetCurrentT()
    {
        if (napszakvaltakozas.s == null)
        {
            return 0;
        }
        return napszakvaltakozas.s.t;
    }
    public int GetCurrentBiome()
    {
        if (napszakvaltakozas.s == null)
        {
            return 0;
        }
        return napszakvaltakozas.s.CurrentBiome;
    }
    public float calcTempChange(float currentTemp, float heatTransfer)
    {
        return calcTempChange(currentTemp, 0, heatTransfer);
    }
    /// <summary>
    /// Per-frame temperature step toward ambient. Example: ambient 20, current 80 and modifier 10
    /// give a difference factor 6 (clamped 1..1000); tc = -deltaTime = -0.02. At full speed with
    /// move modifier 1 this doubles to -0.04. With heatTransfer 60 (÷60 = 1) the step is -0.04 × 6
    /// × sleepModifier = -0.24.
    /// </summary>
    public float calcTempChange(float currentTemp, float speed, float heatTransfer)
    {
        tempdifvalue = Mathf.Clamp(Mathf.Abs(
            (GetTemp() - currentTemp) / tempDifferenceModifier), 1, 1000);
        tc = (GetTemp() > currentTemp ? 1 : -1) * Time.deltaTime;
        returntemp =
            (tc + tc * tempChangeMoveModifier * Mathf.InverseLerp(0, maxCarVelocity, speed))
            * (heatTransfer / 60)
            * tempdifvalue
            * sleepModifier
            ;
        return returntemp;
    }

    public static void DistanceReset()
    {
        PlayerPrefs.SetFloat("DistanceDriven", 0);
    }
    /// <summary>
    /// Adds the distance both to the current save's driven total and to the lifetime DistanceDriven
    /// player preference.
    /// </summary>
    public static void DistanceWrite(float p)
    {
        savedatascript.s.properties.driven += p;
        PlayerPrefs.SetFloat("DistanceDriven", DistanceRead() + p);
    }
    public static float DistanceRead()
    {
        return PlayerPrefs.GetFloat("DistanceDriven");
    }
    /// <summary>
    /// Stores the last save path and its version together so they stay consistent.
    /// </summary>
    public static void SetLastSavePath(string _name, string _version)
    {
        PlayerPrefs.SetString("LastSavePath", _name);
        SetLastSaveVersion(_version);
    }
    public static string GetLastSavePath()
    {
        return PlayerPrefs.GetString("LastSavePath");
    }
    public static void SetLastSaveVersion(string _version)
    {
        PlayerPrefs.SetString("LastSaveVersion", _version);
    }
    public static string GetLastSaveVersion()
    {
        return PlayerPrefs.GetString("LastSaveVersion");
    }
    public static void SetLastSaveName(string _name)
    {
        PlayerPrefs.SetString("LastSaveName", _name);
    }
    public static string GetLastSaveName()
    {
        return PlayerPrefs.GetString("LastSaveName");
    }
    /// <summary>
    /// Waits until the frame has finished rendering so the capture shows the game. The pending menu
    /// opens only after the capture, keeping the menu out of the background image. Dead players get
    /// no capture.
    /// </summary>
    IEnumerator DoAfterRender(bool _screenshot)
    {
        yield return new WaitForEndOfFrame();
        if (!died && _screenshot)
        {
            ActuallyTakeScreenShot();
        }

        if (enterMenu)
        {
            enterMenu = false;
            OpenMenuWithEscape();
        }
    }
    /// <summary>
    /// Renders the player's view at 320×180 and copies it into a new texture that becomes the
    /// pause-menu background sprite. BackFromMenu destroys that sprite. Motion blur, switched off
    /// in TakeScreenShot, is turned back on here.
    /// </summary>
    public void ActuallyTakeScreenShot()
    {
        player.saveScreenshotCam.transform.position = player.Cam.transform.position;
        player.saveScreenshotCam.transform.rotation = player.Cam.transform.rotation;
        menuBackGroundSaveSprite = new Texture2D(320, 180, TextureFormat.RGBAHalf, false);
        RenderTexture rt = new RenderTexture(320, 180, 0);
        player.saveScreenshotCam.targetTexture = rt;
        player.saveScreenshotCam.Render();
        player.ppc.MotionBlurOn();
        RenderTexture.active = rt;
        menuBackGroundSaveSprite.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        menuBackGroundSaveSprite.Apply();
        Destroy(rt);
        menu.menuBackGroundImage.sprite = Sprite.Create(menuBackGroundSaveSprite, new Rect(0, 0, 320, 180), new Vector2(0.5f, 0.5f));
    }
    /// <summary>
    /// Pauses rigidbodies, shows the menu and disables heavy graphics through UpdGraphicsMenu. In
    /// non-VR while alive it hides the game cameras so the captured background image stands in for
    /// the scene.
    /// </summary>
    public void OpenMenuWithEscape()
    {
        menu.IF_Seed.text = DataFromMenuScript.s.seed.ToString() ?? "";
        PauseRBs();
        menu.Menu.gameObject.SetActive(true);
        if (settingsOpen)
        {
            settingsscript.s.Open();
        }
        pauseMenuOpen = true;
        UpdGraphicsMenu(DataFromMenuScript.s.mainmenu, pauseMenuOpen);
        if (!died)
        {
            if (!IsVR())
            {
                menu.menuBackgroundObj.SetActive(true);
                if (player != null)
                {
                    player.mainCam.gameObject.SetActive(false);
                    player.skyCamera.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            menu.menuBackgroundObj.SetActive(false);
        }
        if (player != null)
        {
            if (IsVR())
            {
                player.s3d.UpdCanv(true);
            }
            else
            {
                player.s3d.CanvReset();
            }
        }
    }
    public void TakeScreenShot(bool _screenshot)
    {
        if (_screenshot)
        {
            player.ppc.MotionBlurOff();
        }
        StartCoroutine(DoAfterRender(_screenshot));
    }
    /// <summary>
    /// Escape first closes the networking menu or the kaposztaleves screen, unless called from the
    /// main menu. Opening the pause menu is deferred through enterMenu so the screenshot is taken
    /// first. While paused, Escape cancels a pending key rebind, and otherwise resumes unless a
    /// save slot is selected or the main menu is showing.
    /// </summary>
    public void PressedEscape(bool _screenshot, bool _mainMenu)
    {
        if (!_mainMenu)
        {
            if (syncScript.MenuOpen())
            {
                syncScript.Close();
                return;
            }
            else if (kaposztaleves.s.isOpen)
            {
                kaposztaleves.s.isOpen = false;
                return;
            }
        }

        if (!pauseMenuOpen)
        {
            enterMenu = true;
            TakeScreenShot(_screenshot);
            menu.RandomImage();
            menu.OpenMenuWindow(-1);
        }
        else
        {
            if (settingsOpen && settingsscript.s.waitingForInput)
            {
                settingsscript.s.waitingForInput = false;
                settingsscript.s.ButtonsDeselect();
            }
            else
            {
                if (menu.SaveLoadObject.activeSelf && menu.saveScreen.selected)
                {
                    return;
                }
                if (DataFromMenuScript.s.mainmenu)
                {
                    return;
                }
                menu.PressedContinue();
                if (settingsOpen)
                {
                    settingsscript.s.PBack(true);
                    settingsscript.s.gameObject.SetActive(false);
                }
            }
        }
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomPitch)
    {
        return PlayClipAtPoint(clip, position, volume, randomPitch, AudioPriorities[4]);
    }
    /// <summary>
    /// Priority overloads fall back to the default mixer group. Random pitch picks between 0.85 and
    /// 1.15, and spatial blend defaults to 1 (fully 3D).
    /// </summary>
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomPitch, byte priority)
    {
        return PlayClipAtPoint(clip, position, volume, randomPitch, s.defGroup, priority);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomPitch, AudioMixerGroup pGroup)
    {
        return PlayClipAtPoint(clip, position, volume, randomPitch, pGroup, AudioPriorities[4]);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomPitch, AudioMixerGroup pGroup, byte priority)
    {
        if (randomPitch)
        {
            float randomPitchN = UnityEngine.Random.Range(0.85f, 1.15f);
            return PlayClipAtPoint(clip, position, volume, randomPitchN, pGroup, 1, priority);
        }
        else
        {
            return PlayClipAtPoint(clip, position, volume, 1, pGroup, 1, priority);
        }
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
    {
        return PlayClipAtPoint(clip, position, volume, AudioPriorities[4]);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float spat, bool spati)
    {
        return PlayClipAtPoint(clip, position, volume, spat, spati, AudioPriorities[4]);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, AudioMixerGroup pGroup)
    {
        return PlayClipAtPoint(clip, position, volume, pGroup, AudioPriorities[4]);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch)
    {
        return PlayClipAtPoint(clip, position, volume, pitch, AudioPriorities[4]);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, AudioMixerGroup pGroup, float spat)
    {
        return PlayClipAtPoint(clip, position, volume, pitch, pGroup, spat, AudioPriorities[4]);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, byte priority)
    {
        return PlayClipAtPoint(clip, position, volume, 1, s.defGroup, 1, priority);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float spat, bool spati, byte priority)
    {
        return PlayClipAtPoint(clip, position, volume, 1, s.defGroup, spat, priority);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, AudioMixerGroup pGroup, byte priority)
    {
        return PlayClipAtPoint(clip, position, volume, 1, pGroup, 1, priority);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, byte priority)
    {
        return PlayClipAtPoint(clip, position, volume, pitch, s.defGroup, 1, priority);
    }
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, AudioMixerGroup pGroup, byte priority)
    {
        return PlayClipAtPoint(clip, position, volume, pitch, pGroup, 1, priority);
    }
    /// <summary>
    /// Every overload ends here. It instantiates the Audio prefab, which must carry an AudioSource
    /// and stimulscript, and destroys it after the clip length. A volume above 1 plays at full
    /// volume and widens the range instead. Example: volume 3 multiplies min and max distance by 2,
    /// while 1.5 multiplies them by 0.5.
    /// </summary>
    public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, AudioMixerGroup pGroup, float spat, byte priority)
    {
        AudioSource source = Instantiate(s.Audio,
                position, Quaternion.identity).GetComponent<AudioSource>();
        source.priority = priority;
        OneShotAudios.Add(source);
        source.outputAudioMixerGroup = pGroup;
        source.clip = clip;
        if (volume > 1)
        {
            source.volume = 1;
            source.minDistance *= volume - 1;
            source.maxDistance *= volume - 1;
        }
        else
        {
            source.volume = volume;
        }
        source.pitch = pitch;
        source.spatialBlend = spat;
        source.Play();
        source.GetComponent<stimulscript>().SetAudioValue(volume);
        UnityEngine.Object.Destroy(source.gameObject, source.clip.length);
        return source.gameObject;
    }
    /// <summary>
    /// Same conversion as the mixer levels in Update: 20 × natural log of the value clamped to
    /// 0.001..1.
    /// </summary>
    public static float SetVolume(float v)
    {
        return Mathf.Log(Mathf.Clamp(v, 0.001f, 1f)) * 20;
    }
    /// <summary>
    /// Starts the death sequence that Update fades over 14 s and hides the HUD. Revive undoes the
    /// flags and shows the HUD again.
    /// </summary>
    public void Died()
    {
        sleeping = false;
        player.DeadV.weight = 0;
        player.deathSens = 0.8f;
        deathTime = Time.time;
        died = true;
        player.DeadV.enabled = true;
        showcrosshair2 = false;
    }
    public void Revive()
    {
        died = false;
        player.DeadV.enabled = false;
        showcrosshair2 = true;
    }
    /// <summary>
    /// Item ids become list positions, so reordering ItemIds changes every id.
    /// </summary>
    public void ItemIDGive()
    {
        for (int i = 0; i < ItemIds.Count; i++)
        {
            ItemIds[i].id = i;
        }
    }
    /// <summary>
    /// Host-side clip progression. In dev mode F10 skips every channel. A channel with no clip is
    /// advanced (custom channels do not count as a change because their clip is local). A finished
    /// clip advances and resets radioTekeres. Otherwise cTime is refreshed from Time.time. Any
    /// change is broadcast once per call.
    /// </summary>
    public void RADIO(List<mainscript.radioCH> _radio)
    {
        changedRadio = false;
        if (settingsscript.s.S.BDevMode)
        {
            if (Input.GetKeyDown(KeyCode.F10))
            {
                for (int i = 0; i < _radio.Count; i++)
                {
                    _radio[i].AdvanceRadio();
                }
                changedRadio = true;
            }
        }

        for (int i = 0; i < _radio.Count; i++)
        {
            if (_radio[i].currentClip == null)
            {
                _radio[i].AdvanceRadio();
                if (!_radio[i].custom)
                {
                    changedRadio = true;
                }
            }
            else if (_radio[i].cTime >= _radio[i].currentClip.length)
            {
                radioTekeres = 0;
                _radio[i].AdvanceRadio();
                changedRadio = true;
            }
            else
            {
                _radio[i].cTime = Time.time - _radio[i].startTime;
                if (_radio[i].cTime >= _radio[i].currentClip.length)
                {
                    radioTekeres = 0;
                    _radio[i].AdvanceRadio();
                    changedRadio = true;
                }
            }
        }

        if (changedRadio)
        {
            RadioChannelMultiplayerUpd();
        }
    }
    /// <summary>
    /// Client path: only moves playback position forward, using unscaled time to match the
    /// back-dated startTime from UpdFromMulti.
    /// </summary>
    public void RADIO2(List<mainscript.radioCH> _radio)
    {
        for (int i = 0; i < _radio.Count; i++)
        {
            _radio[i].cTime = Time.unscaledTime - _radio[i].startTime;
        }
    }
    /// <summary>
    /// Host only. It sends parallel arrays of encoded clip index and position for FM and AM
    /// channels, in list order.
    /// </summary>
    public void RadioChannelMultiplayerUpd()
    {
        if (syncScript.IsHost())
        {
            int[] fmClip = new int[radioChs.Count];
            float[] fmTimes = new float[radioChs.Count];
            for (int i = 0; i < fmClip.Length; i++)
            {
                fmClip[i] = radioChs[i].GetCurrentIndex();
                fmTimes[i] = radioChs[i].cTime;
            }
            int[] amClip = new int[radioChsAM.Count];
            float[] amTimes = new float[radioChsAM.Count];
            for (int i = 0; i < amClip.Length; i++)
            {
                amClip[i] = radioChsAM[i].GetCurrentIndex();
                amTimes[i] = radioChsAM[i].cTime;
            }

            syncScript.s.SendRadioChannel(fmClip, fmTimes, amClip, amTimes);
        }
    }
    /// <summary>
    /// Applies up to the smaller of local channel count and received array length, so mismatched
    /// channel lists do not index out of range.
    /// </summary>
    public void RadioChannelFromMultiplayerUpd(int[] _fmClips, float[] _fmTimes, int[] _amClips, float[] _amTimes)
    {
        for (int i = 0; i < radioChs.Count && i < _fmClips.Length; i++)
        {
            radioChs[i].UpdFromMulti(i, _fmClips, _fmTimes);
        }
        for (int i = 0; i < radioChsAM.Count && i < _amClips.Length; i++)
        {
            radioChsAM[i].UpdFromMulti(i, _amClips, _amTimes);
        }
    }

    /// <summary>
    /// Returns the existing body untouched. A newly added one gets continuous dynamic collision and
    /// the interpolation from RBI, which is always None.
    /// </summary>
    public static Rigidbody AddRB(GameObject g)
    {
        Rigidbody rb = g.GetComponent<Rigidbody>();
        if (rb == null)
        {
            rb = g.AddComponent<Rigidbody>();
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            rb.interpolation = RBI();
        }
        return rb;
    }
    public static void RemoveRB(Rigidbody _rb)
    {
        if (_rb != null)
        {
            Destroy(_rb);
        }
    }
    public static void RemoveRB(GameObject _obj)
    {
        RemoveRB(_obj.GetComponent<Rigidbody>());
    }
    public void RefreshInventory()
    {
        refreshedTime = Time.time;
    }
    public List<GameObject> Grasss;
    /// <summary>
    /// 0, 1 and any unlisted value give the red explosion, 2 the blue one, 3 the paint one.
    /// </summary>
    public GameObject GetExplosionType(int i)
    {
        switch (i)
        {
            case 0:
                return ExplosionRed;
            case 1:
                return ExplosionRed;
            case 2:
                return ExplosionBlue;
            case 3:
                return ExplosionPaint;
            default:
                return ExplosionRed;
        }
    }
    /// <summary>
    /// Per-session setup. It hides the menus, creates the CustomSpaceMain transform so it is
    /// re-centred with the world, hides the hotbar, assigns item ids, and freezes time and physics
    /// while a save loads. A new game instead back-dates sleepEndTime so sleeping is allowed at
    /// once. It then rolls the first horror night and starts the re-centring loop.
    /// </summary>
    public void FStart()
    {
        started = true;
        Debug.Log("CLOG VERSION: " + Application.version);
        new UnityWebRequest().url = "h";
        Debug.Log("CLOG mainscript FStart");
        pauseMenuOpen = false;
        menu.Menu.gameObject.SetActive(false);
        settingsscript.s.gameObject.SetActive(false);
        airPlaneSpawns = new List<AirPlaneSpawnScript>();
        TCustomSpaceMain = new GameObject().transform;
        TCustomSpaceMain.gameObject.name = "CustomSpaceMain";
        TCustomSpaceMain.position = Vector3.zero;
        TCustomSpaceMain.gameObject.AddComponent<visszarako>();
        refreshedTime = -InventoryTime;
        ItemIDGive();
        if (DataFromMenuScript.s.load)
        {
            Time.timeScale = 0;
            Physics.simulationMode = SimulationMode.Script;
        }
        else
        {
            sleepEndTime = Time.time - minTimeBeforeSleep;
        }
        lastSaved = Time.time;
        MsGrassOn = new Material[]{
                MTerrain,
                MGrass
            };
        MsGrassOff = new Material[]{
                MTerrain,
            };
        // Sleep time multiplier. Example: sleepTimeInGame 8 and sleepRealTime 4 give 8 / 4 × 0.5 =
        // 1.
        sleepModifierDef = sleepTimeInGame / sleepRealTime * 0.5f;

        selectedNight = UnityEngine.Random.Range(minHorrorNight, maxHorrorNight + 1);
        elapsedFrames = 0;
        askedStartStuff = false;

        Display360cam.enabled = false;
        Canvas360.SetActive(false);
        
        StartCoroutine(DoVisszaRakas());
    }
    public static string SRound(float pF, string pI)
    {
        return string.Format(pI, pF);
    }

    public void PressedContinue()
    {
        BackFromMenu();
    }
    /// <summary>
    /// Reverses OpenMenuWithEscape: unpauses bodies, frees the background sprite, restores the game
    /// cameras, re-applies graphics settings and rebroadcasts radio state to clients.
    /// </summary>
    public void BackFromMenu()
    {
        UnPauseRBs();
        pauseMenuOpen = false;
        menu.menuBackgroundObj.SetActive(false);
        Destroy(menu.menuBackGroundImage.sprite);
        menu.Menu.SetActive(false);
        RadioChannelMultiplayerUpd();
        if (player != null)
        {
            player.mainCam.gameObject.SetActive(true);
            player.skyCamera.gameObject.SetActive(true);
            player.s3d.UpdCanv(false);
        }
        UpdGraphicsMenu(DataFromMenuScript.s.mainmenu, pauseMenuOpen);
    }
    /// <summary>
    /// Runs while the component is enabled. At end of frame it runs the world re-centring if
    /// enabled, waits 1 real second, and then checks under-map (skipped in fly mode). At the first
    /// important object found under the map, every watched object is rescued. Both steps record
    /// their duration in milliseconds.
    /// </summary>
    IEnumerator DoVisszaRakas()
    {
        while (enabled)
        {
            yield return new WaitForEndOfFrame();
            visszaTime = Time.realtimeSinceStartup;
            if (kaposztaleves.s.settings.visszarakas)
            {
                VisszaRakas();
            }
            visszaTime = (Time.realtimeSinceStartup - visszaTime) * 1000;
            yield return new WaitForSecondsRealtime(1);

            underTime = Time.realtimeSinceStartup;

            if (kaposztaleves.s.settings.under && !kaposztaleves.s.settings.fly)
            {
                foreach (visszarako v in importantLookUnderMap)
                {
                    if (v.isUnderMap())
                    {
                        LandDownUnder();
                        break;
                    }
                }
            }

            underTime = (Time.realtimeSinceStartup - underTime) * 1000;
            yield return new WaitForSecondsRealtime(1);
        }
    }
    float reflectionLastChecked;
    int reflectionDB;

    bool showStats;
    bool showStats2;
    bool askedStartStuff;
    randomUsableSet ru;
    public float AntialiasingJitterSpread;
    public float AntialiasingStationaryBlending;
    public float AntialiasingMotionBlending;
    public float AntialiasingSharpness;
    public List<helptextscript> helpTexts;
    private Vector3 dirvissza;
    public float visszaTime;
    /// <summary>
    /// Re-applies all graphics settings. Antialiasing is off in VR even when enabled. The mirror
    /// cameras take the mirror draw distance. The main cameras draw to 500 while the far camera
    /// covers 200 to four times the draw distance, so the two overlap between 200 and 500.
    /// </summary>
    public void SettingsRefreshed()
    {
        Debug.Log("CLOG mainscript SettingsRefreshed()");
        SetVR(settingsscript.s.S.BVR);
        if (settingsscript.s.S.BAntialiasing)
        {
            if (IsVR())
            {
                foreach (pplayermelle pp in pplayers)
                {
                    pp.TurnOff();
                }
            }
            else
            {
                foreach (pplayermelle pp in pplayers)
                {
                    pp.TurnOn(AntialiasingJitterSpread, AntialiasingStationaryBlending, AntialiasingMotionBlending, AntialiasingSharpness);
                }
            }
        }
        else
        {
            foreach (pplayermelle pp in pplayers)
            {
                pp.TurnOff();
            }
        }
        menu.TCrossHair.localScale = new Vector3(settingsscript.s.S.FCrosshairScale, settingsscript.s.S.FCrosshairScale, 1);

        if (napszakvaltakozas.s != null)
        {
            napszakvaltakozas.s.SetCloudShadow(settingsscript.s.S.BCloudShadow);
        }
        foreach (camscript cs in Cams)
        {
            if (!cs.distantCamera)
            {
                if (cs.mirror)
                {
                    cs.cam.farClipPlane = settingsscript.s.S.FMirrorDrawDistance;
                    if (settingsscript.s.S.IRenderingPath == 0)
                    {
                        cs.cam.renderingPath = RenderingPath.Forward;
                    }
                    else if (settingsscript.s.S.IRenderingPath == 1)
                    {
                        cs.cam.renderingPath = RenderingPath.DeferredShading;
                    }
                }
            }
            cs.FUpd();
        }

        if (syncScript.IsHost())
        {
            syncScript.UpdPhysicsLockServer();
        }


        if (player != null)
        {
            if (settingsscript.s.S.BSkyObjs)
            {
                player.Cam.clearFlags = CameraClearFlags.Depth;
                player.farCamera.clearFlags = CameraClearFlags.Depth;
            }
            else
            {
                player.farCamera.clearFlags = CameraClearFlags.Skybox;
                if (settingsscript.s.S.BFarTerrain)
                {
                    player.Cam.clearFlags = CameraClearFlags.Depth;
                }
                else
                {
                    player.Cam.clearFlags = CameraClearFlags.Skybox;
                }
            }

            player.mainCam.farClipPlane = 500;
            player.Cam.farClipPlane = 500;
            player.farCamera.nearClipPlane = 200;
            player.farCamera.farClipPlane = settingsscript.s.S.GetDrawDistance() * 4;
            player.farCamera.enabled = settingsscript.s.S.BFarTerrain;

            if (settingsscript.s.S.IRenderingPath == 0)
            {
                player.mainCam.renderingPath = RenderingPath.Forward;
                player.Cam.renderingPath = RenderingPath.Forward;
                player.farCamera.renderingPath = RenderingPath.Forward;
            }
            else if (settingsscript.s.S.IRenderingPath == 1)
            {
                player.mainCam.renderingPath = RenderingPath.DeferredShading;
                player.Cam.renderingPath = RenderingPath.DeferredShading;
                player.farCamera.renderingPath = RenderingPath.DeferredShading;
            }
            player.s3d.tip = (S3DCamsHandlerScript.m3DType)settingsscript.s.S.IStereo3D;
            player.s3d.Upd();
        }

        SetSkyObjs(settingsscript.s.S.BSkyObjs);
        UpdGraphicsMenu(DataFromMenuScript.s.mainmenu, pauseMenuOpen);
    }
    /// <summary>
    /// While the pause menu is open in game, reflections, post-processing, mirrors, vsync, shadows
    /// and grass are all forced off. On the main menu or during play the user's settings apply.
    /// </summary>
    public void UpdGraphicsMenu(bool _mainMenu, bool _menu)
    {
        if (!_menu || _mainMenu)
        {
            SetReflections(settingsscript.s.S.BReflection);
            SetPostProcessing(settingsscript.s.S.BPostProcessing);
            SetMirrors(settingsscript.s.S.BMirrors);
            SetVSync(settingsscript.s.S.BVsync);
            SetShadows(settingsscript.s.S.BEnableShadows);
            SetGrass(settingsscript.s.S.BGrass);
        }
        else
        {
            SetReflections(false);
            SetPostProcessing(false);
            SetMirrors(false);
            SetVSync(false);
            SetShadows(false);
            SetGrass(false);
        }
    }
    public void SetMirrors(bool _enabled)
    {
        foreach (mirror m in Mirrors)
        {
            m.Turn(_enabled, false);
        }
        reflectionMainScript.s.Turn(_enabled, _enabled);
    }
    public void SetReflections(bool _enabled)
    {
        foreach (reflectionsscript r in reflections)
        {
            r.Upd(_enabled);
        }
        QualitySettings.realtimeReflectionProbes = _enabled;
    }
    /// <summary>
    /// Each volume needs both its own setting and the global enable.
    /// </summary>
    public void SetPostProcessing(bool _enabled)
    {
        PPVDOF.enabled = settingsscript.s.S.BDof && _enabled;
        PPVMAIN.enabled = settingsscript.s.S.BPostProcessing && _enabled;
        PPVSunGlasses.enabled = settingsscript.s.S.BEnableSunGlassesEffects && _enabled;
    }
    public void SetSkyObjs(bool _enabled)
    {
        if (napszakvaltakozas.s != null)
        {
            napszakvaltakozas.s.starTransform.gameObject.SetActive(_enabled);
            napszakvaltakozas.s.cloudTransform.gameObject.SetActive(_enabled);
        }
    }
    public void SetShadows(bool _enabled)
    {
        QualitySettings.shadows = _enabled ? ShadowQuality.All : ShadowQuality.Disable;
    }
    public void SetVSync(bool _enabled)
    {
        QualitySettings.vSyncCount = _enabled ? 1 : 0;
    }
    public void SetGrass(bool _enabled)
    {
        foreach (GameObject g in Grasss)
        {
            g.SetActive(_enabled);
        }
        foreach (GrassMaterialRemoveScript g in GrassMaterialRemoveList)
        {
            g.Upd(_enabled);
        }
        grassCam.gameObject.SetActive(_enabled);
    }
    #region other
    /// <summary>
    /// When the player passes 2500 units from the scene origin (squared 6.25e6), everything in
    /// visszarakni is shifted by -position plus a further 2000 units the same way. Example: player
    /// at x = 3000 gets shift -5000 and lands at -2000. The shift is also added to visszarakva, so
    /// global coordinates do not change.
    /// </summary>
    public void VisszaRakas()
    {
        if (player == null)
        {
            return;
        }

        foreach (visszarako v in visszarakni)
        {
            if (!v.noWarp)
            {
                dirvissza = Vector3.zero;
                if (dirvissza != Vector3.zero)
                {
                    v.Visszarakas(dirvissza - v.transform.position);
                }
            }
        }
        if (player.transform.position.sqrMagnitude > 6.25e+06f)
        {
            visszarakvaCount++;

            dirvissza = -player.transform.position;
            dirvissza += dirvissza.normalized * 2000;
            visszarakva += dirvissza;

            foreach (visszarako v in visszarakni)
            {
                v.Visszarakas(dirvissza);
            }
        }
    }
    #endregion

    #region under the map sensors
    /// <summary>
    /// Runs each watched object's under-map recovery.
    /// </summary>
    public void LandDownUnder()
    {
        foreach (visszarako v in lookUnderMap)
        {
            v.UnderMap();
        }
    }
    public float underTime;
    #endregion

    /// <summary>
    /// Frees the pause-menu screenshot sprite if the scene is torn down while it is still in use.
    /// </summary>
    void OnDestroy()
    {
        if (menu.menuBackGroundImage.sprite != null)
        {
            Destroy(menu.menuBackGroundImage.sprite);
        }
    }
    /// <summary>
    /// An open, focused networking window also frees the cursor, regardless of _state.
    /// </summary>
    public void SetCursorVisible(bool _state)
    {
        if (_state || (DorbeTix.networkingScript.s != null && DorbeTix.networkingScript.s.menu != null && DorbeTix.networkingScript.s.menu.windowFocused))
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        else
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }
    /// <summary>
    /// True when no controller exists, so HUD callers default to showing.
    /// </summary>
    public static bool ShowStuff()
    {
        return s == null || (s != null && s.showcrosshair2);
    }
    public void MirrorsUpdate(Vector3 _mirrorHeadPos, Camera _cam)
    {
        MirrorsUpdate(_mirrorHeadPos, _cam, false);
    }
    /// <summary>
    /// Updates only the five mirrors nearest the player and turns the rest off. Field of view and
    /// draw distance scale with distance. Example: maxDist 20, minDist 5, mirror 12.5 away gives b
    /// = 0.5, so the far plane is half the mirror draw distance. A mirror renders only when b &gt;
    /// 0, it faces the viewer and its renderer is visible.
    /// </summary>
    public void MirrorsUpdate(Vector3 _mirrorHeadPos, Camera _cam, bool _depth)
    {
        if (!settingsscript.s.S.BMirrors || pauseMenuOpen)
        {
            return;
        }
        for (int i = 0; i < Mirrors.Count; i++)
        {
            Mirrors[i].distance = Vector3.Distance(player.transform.position, Mirrors[i].T.position);
        }
        Mirrors = Mirrors.OrderBy(item => item.distance).ToList();
        for (int i = 0; i < Mirrors.Count; i++)
        {
            if (i >= 5)
            {
                Mirrors[i].Turn(false, false);
                continue;
            }
            Mirrors[i].C.fieldOfView = Mathf.Lerp(minFov, maxFov,
                Mathf.InverseLerp(maxDist, minDist, Vector3.Distance(Mirrors[i].CT.position, _mirrorHeadPos)));
            Vector3 a = Vector3.Reflect(Mirrors[i].T.position - _mirrorHeadPos, Mirrors[i].T.up);
            Mirrors[i].CT.LookAt(Mirrors[i].T.position + a, Mirrors[i].T.forward);
            float b = Mathf.InverseLerp(maxDist, minDist, Mirrors[i].distance);
            if (b > 0 && Vector3.Angle(Mirrors[i].T.up, a) < 90 && Mirrors[i].R.isVisible)
            {
                Mirrors[i].Turn(true, true);
                Mirrors[i].C.farClipPlane = settingsscript.s.S.FMirrorDrawDistance * b;
            }
            else
            {
                Mirrors[i].Turn(false, false);
                continue;
            }
        }
        reflectionMainScript.SeeUpd(_cam, _mirrorHeadPos);
    }
    /// <summary>
    /// Average of the renderer bounds centres, not the centre of their combined bounds. With no
    /// renderers the result is the zero vector.
    /// </summary>
    public static Vector3 GetCenter(Transform obj)
    {
        Vector3 ret = Vector3.zero;
        int num = 0;
        foreach (Renderer mr in obj.GetComponentsInChildren<Renderer>())
        {
            num++;
            ret += mr.bounds.center;
        }
        if (num != 0)
        {
            ret /= num;
        }
        return ret;
    }
    /// <summary>
    /// Re-expresses a point relative to the transform's pose in the rigidbody's own pose, using the
    /// rotation difference between rb.rotation and transform.rotation.
    /// </summary>
    public static Vector3 TPosToRBPos(Vector3 _pos, Rigidbody _rb)
    {
        Vector3 posDif = _pos - _rb.transform.position;
        Quaternion rotDif = _rb.rotation * Quaternion.Inverse(_rb.transform.rotation);

        return _rb.position + rotDif * posDif;
    }
    public static Vector3 TDirToRBDir(Vector3 _dir, Rigidbody _rb)
    {
        Quaternion rotDif = _rb.rotation * Quaternion.Inverse(_rb.transform.rotation);

        return rotDif * _dir;
    }
    public static RigidbodyInterpolation RBI()
    {
        return RigidbodyInterpolation.None;
    }
    public Camera iconCaptureCamera;
    public GameObject iconCaptureLight;
    /// <summary>
    /// Instantiates the prefab 2000 units below the origin under this object. Meters and counters
    /// are turned 180° to face the camera. All scripts are disabled and mount points hidden before
    /// one 256×256 render under the capture light. DestroyImmediate removes the instance before the
    /// next frame renders.
    /// </summary>
    public static Sprite CaptureIcon(GameObject _prefab)
    {
        Vector3 visszarakva = Vector3.down * 2000;
        GameObject instance = Instantiate(_prefab, visszarakva, Quaternion.Euler(0, -40, 0), s.transform);
        tosaveitemscript t = instance.GetComponentInChildren<tosaveitemscript>();
        if (t.car == null)
        {
            if (t.meter != null || t.GetComponentInChildren<forgoszamlap>() != null)
            {
                instance.transform.Rotate(0, 180, 0);
            }
        }

        foreach (MonoBehaviour s in instance.GetComponentsInChildren<MonoBehaviour>())
        {
            s.enabled = false;
        }
        foreach (objSlideOnColliderScript oss in instance.GetComponentsInChildren<objSlideOnColliderScript>())
        {
            if (oss.model != null)
            {
                oss.model.gameObject.SetActive(true);
            }
        }
        foreach (mountStuff m in instance.GetComponentsInChildren<mountStuff>())
        {
            m.gameObject.SetActive(false);
        }
        AdjustCameraDistance(s.iconCaptureCamera, instance);

        RenderTexture rt = new RenderTexture(256, 256, 24);
        s.iconCaptureCamera.targetTexture = rt;
        s.iconCaptureLight.SetActive(true);
        s.iconCaptureCamera.Render();
        s.iconCaptureLight.SetActive(false);

        Texture2D spriteTexture = new Texture2D(256, 256, TextureFormat.RGB24, false);
        RenderTexture.active = rt;
        spriteTexture.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        spriteTexture.Apply();
        Sprite icon = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0.5f, 0.5f));

        s.iconCaptureCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        DestroyImmediate(instance);
        return icon;
    }
    /// <summary>
    /// Particle systems are hidden first. If no active renderer exists, inactive ones are enabled
    /// along with up to 100 parent levels. Example: bounds (2, 1, 4) with a 60° field of view give
    /// max(1.4, 1.1, 3.4) / (2 × tan 30°) ≈ 2.94, ×1.5 ≈ 4.42. The camera sits that far along +Z
    /// and about 0.88 above the centre, looking at it.
    /// </summary>
    public static void AdjustCameraDistance(Camera _cam, GameObject _obj)
    {
        if(_cam == null || _obj == null)
        {
            return;
        }
        foreach (ParticleSystem p in _obj.GetComponentsInChildren<ParticleSystem>())
        {
            p.gameObject.SetActive(false);
        }

        // 1) Collect renderers
        Renderer[] renderers = _obj.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            renderers = _obj.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = true;
                if (!renderers[i].gameObject.activeInHierarchy)
                {
                    Transform t = renderers[i].transform;

                    int safety = 0;
                    while (!renderers[i].gameObject.activeInHierarchy && t != null && safety < 100)
                    {
                        t.gameObject.SetActive(true);
                        t = t.parent;
                        safety++;
                    }
                }
            }
        }

        if (renderers.Length == 0)
        {
            return;
        }

        // 2) Compute overall bounds
        Bounds b = renderers[0].bounds;
        foreach (var r in renderers)
            b.Encapsulate(r.bounds);

        // 3) Size of the bounds
        Vector3 size = b.size;
        float vertFov = _cam.fieldOfView; // fieldOfView is the vertical FOV in Unity

        // 4) Compute the distance so the object fits within the FOV, with a margin
        float distance = Mathf.Max(size.x * 0.7f, size.y * 1.1f, size.z * 0.85f) / (2f * Mathf.Tan(vertFov * Mathf.Deg2Rad / 2f));

        // 5) Place the camera
        distance *= 1.5f;

        // Put the camera a bit above the object
        Vector3 camPosition = b.center + Vector3.forward * distance;
        camPosition += Vector3.up * distance * 0.2f;

        //Set camera
        _cam.transform.position = camPosition;
        _cam.transform.LookAt(b.center);
    }
    /// <summary>
    /// Eases 0..1 along a sine S-curve: 0 → 0, 0.25 → about 0.146, 0.5 → 0.5, 1 → 1.
    /// </summary>
    public static double Sine01FromLinear01(double v)
            => Mathd.Sin(Mathd.PI / 2 * (v * 2 - 1)) * 0.5 + 0.5;


    /// <summary>
    /// Bit i is set for bools[i]. Example: [true, false, true, false] gives 1 | 4 = 5. Entries past
    /// index 7 do not fit in a byte.
    /// </summary>
    public static byte BoolsToByte(bool[] bools)
    {
        byte result = 0;
        for (int i = 0; i < bools.Length; i++)
        {
            if (bools[i])
            {
                result |= (byte)(1 << i);
            }
        }
        return result;
    }
    /// <summary>
    /// Inverse of BoolsToByte, with the count clamped to 1..8. Example: 5 with a count of 4 gives
    /// [true, false, true, false].
    /// </summary>
    public static bool[] ByteToBools(byte value, int boolCount)
    {
        boolCount = Mathf.Clamp(boolCount, 1, 8);
        bool[] result = new bool[boolCount];

        for (int i = 0; i < boolCount; i++)
        {
            // Check if the bit is set
            result[i] = (value & (1 << i)) != 0;
        }

        return result;
    }
}
