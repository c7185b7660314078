/*
 * Holds the game's user settings in one serializable record `S`, moves them between that record
 * and the settings menu widgets, stores them in a binary file, and applies them to Unity's
 * quality, screen and display settings. `FStart` is the entry point: it sets the static instance,
 * builds the default key bindings, loads the file (falling back to a reset run as a coroutine on
 * `mainScript2`), fills the widgets from `S`, and applies `S` with a resolution change. While the
 * menu is in use, widget callbacks reach `OnChangedAnything`, which reads every widget back into
 * `S` and reapplies it; `PBack` writes the file. Each frame, `Update` previews the steering-wheel
 * axes through dead zone, sensitivity and max thresholds. It also drives two capture modes:
 * picking a joystick axis for a wheel control, and rebinding a key or axis for an action.
 * `RefreshSettings`, `RefreshMenu` and the `RC` methods all address widgets by fixed indexes, so
 * those indexes must match the widget arrays set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Runtime.InteropServices;
using System;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using System.IO.Ports;
using UnityEngine.EventSystems;
using UnityEngine.Audio;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class settingsscript : MonoBehaviour
{
	/// <summary>
	/// Static instance assigned in `FStart`; stays null until `FStart` has run.
	/// </summary>
	public static settingsscript s;

	/// <summary>
	/// Tints applied every frame in `Update` to the `*Enabled` images, chosen by each axis's enable
	/// flag.
	/// </summary>
	public Color AxisEnabledColor;
	public Color AxisDisabledColor;

	public PostProcessVolume PPVDOF;
	public PostProcessVolume PPVMAIN;
	public PostProcessVolume PPVSunGlasses;

	/// <summary>
	/// One menu tab: the objects shown or hidden with it, plus its settings widgets. The index
	/// order of `sliders`, `toggles` and `dropdrops` is what `RefreshSettings` and `RefreshMenu`
	/// rely on.
	/// </summary>
	[Serializable]
	public class tab
	{
		public GameObject[] obj;
		public slidersettingscript[] sliders;
		public togglesetting[] toggles;
		public dropdownsetting[] dropdrops;
		/// <summary>
		/// Returns every slider, toggle and dropdown of this tab to its own default; only sliders
		/// receive the `force` flag.
		/// </summary>
		public void PressedReset(bool force) {
			for (int i=0; i<sliders.Length; i++) {
				sliders[i].ResetToDefault(force);
			}
			for (int i=0; i<toggles.Length; i++) {
				toggles[i].ResetToDefault();
			}
			for (int i=0; i<dropdrops.Length; i++) {
				dropdrops[i].ResetToDefault();
			}
		}
		/// <summary>
		/// Sets every object of the tab active or inactive together.
		/// </summary>
		public void OpenClose(bool _open) {
			for (int i=0; i<obj.Length; i++) {
				obj[i].SetActive(_open);
			}
		}
	}
	/// <summary>
	/// The five tabs addressed by `PressedTab` indexes 0 to 4, in this order.
	/// </summary>
	public tab tabGraphics;
	public tab tabControls;
	public tab tabSteeringWheel;
	public tab tabMisc;
	public tab tabPlayer;

	/// <summary>
	/// Preview sliders written each frame by `Update` with the processed axis values; any of these
	/// arrays may be empty, and the loops then do nothing.
	/// </summary>
	public Slider[] SteerShow;
	public Slider[] GasShow;
	public Slider[] BrakeShow;
	public Slider[] ClutchShow;
	public Slider[] HandbrakeShow;

	/// <summary>
	/// Images recoloured each frame to show whether the matching wheel axis is enabled.
	/// </summary>
	public Image[] SteerEnabled;
	public Image[] GasEnabled;
	public Image[] BrakeEnabled;
	public Image[] ClutchEnabled;
	public Image[] HandbrakeEnabled;

	/// <summary>
	/// Labels that show the processed axis value with two decimals, for example "0.50".
	/// </summary>
	public TextMeshProUGUI[] SteerValue;
	public TextMeshProUGUI[] GasValue;
	public TextMeshProUGUI[] BrakeValue;
	public TextMeshProUGUI[] ClutchValue;
	public TextMeshProUGUI[] HandbrakeValue;

	/// <summary>
	/// Text field for the custom radio folder; when it is empty, the default folder under
	/// `pathscript.path()` is used instead.
	/// </summary>
	public TMP_InputField IFCustomRadioPath;

	public AudioMixer Mixer;

	public settingsplayercustomscript playerOutfitSettings;
	/// <summary>
	/// Joined with `kit` and `pathscript.path()` to form the single settings file path used by both
	/// loading and saving.
	/// </summary>
	private string filename = "settings";
	private string kit      = ".tldc";

	/// <summary>
	/// Minimum change of a "JoyN" axis from its snapshot before `GetUsedAxisName` picks it; for
	/// example, a move from 0 to 0.2 qualifies, while a move to 0.1 does not.
	/// </summary>
	float changeValue = 0.15f;
	/// <summary>
	/// Number of axes named "Joy1" to "Joy28" sampled while capturing a wheel axis.
	/// </summary>
	int joyNum = 28;

	public GameObject GSettingWheel;
	/// <summary>
	/// True when the active scene is "SceneMenu"; `LoadSettings` forces it true while a reset runs,
	/// then recomputes it from the scene name.
	/// </summary>
	public bool inMenu;

	/// <summary>
	/// The persisted record. `BinaryFormatter` writes its fields as they are, so the fields are the
	/// file format; a file that fails to deserialize sends `LoadSettings` down the reset path.
	/// </summary>
	[Serializable]
	public class setting
	{
		/// <summary>
		/// Stamped with `Application.version` before each save and in `RefreshSettings`.
		/// </summary>
		public string version;
		public int IResolutionX;
		public int IResolutionY;
		public int IRefreshRate;
		/// <summary>
		/// Index 0 to 3 mapped to a `FullScreenMode` by `ScreenMode()`.
		/// </summary>
		public int IFullscreen;
		public int IMainDisplay;
		public float FBrightness;
		public float FDrawDistance;
		public float FMirrorDrawDistance;
		public bool BEnableFpsLimit;
		public float FFPSLimit;
		public bool BVsync;
		public bool BEnableShadows;
		public bool BMirrors;
		public bool BPostProcessing;
		public bool BDof;
		public bool BEnableSunGlassesEffects;
		public bool BHeatHaze;
		public bool BReflection;
		public bool BGrass;
		public bool BSmoke;
		public bool BFog;
		public bool BFarTerrain;
		public bool BAntialiasing;
		public int IAnisotropic;
		public int IRenderingPath;
		public bool BCloudShadow;
		public bool BSkyObjs;



		public bool BAutoClutch;
		public bool BAutoShift;
		public bool BForceManual;
		public bool BInvertMouseSensX;
		public bool BInvertMouseSensY;
		public bool BInvertMouseSensZ;
		public bool BInvertMouseMove;
		public bool BInvertMouseRot;
		public float FMouseSensXY;
		public float FMouseSensX;
		public float FMouseSensY;
		public float FMouseSensZ;
		public float FMouseMove;
		public float FMouseRot;
		public float FKeyLookSens;
		public float FKeySteerSens;
		public float FMouseDriveSensX;
		public float FMouseDriveSensY;
		/// <summary>
		/// One entry per input action; `LoadSettings` rebuilds it from the defaults if its length
		/// differs from `inputscript.inputLength()` or any entry is null.
		/// </summary>
		public inputscript.oneInput[] inputs;

		/// <summary>
		/// Unity input axis names read with `Input.GetAxis` in `Update`; they are filled by the
		/// wheel-axis capture and restored by the `RC` methods when empty at load.
		/// </summary>
		public string CSSteer;
		public string CSGas;
		public string CSBrake;
		public string CSClutch;
		public string CSHandBrake;

		public bool CBenableSteer;
		public bool CBenableGas;
		public bool CBenableBrake;
		public bool CBenableClutch;
		public bool CBenableHandBrake;

		public bool CBinvertSteer;
		public bool CBinvertGas;
		public bool CBinvertBrake;
		public bool CBinvertClutch;
		public bool CBinvertHandBrake;

		public bool CBHShifter;
		public bool CBShowAxesInGame;

		/// <summary>
		/// Offset added to the raw steering value before the dead zone is applied, shifting the
		/// centre point.
		/// </summary>
		public float CFSteerMiddle;
		public float CFSteerDead;
		public float CFGasDead;
		public float CFBrakeDead;
		public float CFClutchDead;
		public float CFHandBrakeDead;

		public float CFSteerSens;
		public float CFGasSens;
		public float CFBrakeSens;
		public float CFClutchSens;
		public float CFHandBrakeSens;

		/// <summary>
		/// Thresholds compared with the raw axis value in `Update`; a raw value above the max
		/// forces the output to full.
		/// </summary>
		public float CFSteerMax;
		public float CFGasMax;
		public float CFBrakeMax;
		public float CFClutchMax;
		public float CFHandBrakeMax;

		public float FSound;
		public float FFieldOfViewFoot;
		public float FFieldOfViewCar;
		public float FCrosshairScale;
		public int IPhysicsLock;
		public int IHiddenCamDisplay;

		public bool BAutoSave;
		public bool BDisableAutoSaveInCar;
		public bool BAutoLoad;
		public bool BWalkHeadBob;
		public bool BDriveHeadBob;
		public bool BHelp;
		public bool BCrosshair;
		public bool BOldCrosshair;
		public bool BAlwaysShowHP;
		public bool BAlwaysShowFood;
		public bool BAlwaysShowWater;
		public bool BAlwaysShowPiss;
		public bool BAlwaysShowShit;
		public bool BShowFps;
		public bool BGrayscale;
		public int ILUT;
		public int IStereo3D;
		public bool BOldHeatHaze;
		public bool BCustomRadio;
		public string SCustomRadioPath;
		public bool BReducedGibs;
		public bool BDevMode;
		public bool BVR;
		/// <summary>
		/// Returns a fixed 25000 and does not read `FDrawDistance`.
		/// </summary>
		public float GetDrawDistance() {
			return 25000f;
		}
	}

	/// <summary>
	/// Used only when reading the file. Every type named in the stream must pass `Allowed`;
	/// otherwise a `SerializationException` is thrown, which the catch in `LoadSettings` turns into
	/// a reset to defaults.
	/// </summary>
	sealed class SettingsBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName) {
			// `throwOnError` is false, so an unknown type yields null and falls through to the
			// exception below.
			Type t = Type.GetType(typeName + ", " + assemblyName, false);
			if (t != null && Allowed(t))
				return t;
			throw new SerializationException("Type not allowed in settings file: " + typeName);
		}
		/// <summary>
		/// Unwraps arrays and `List&lt;&gt;` recursively down to their element type, then accepts
		/// primitives, enums, `string`, and types from this script's own assembly. For example,
		/// `List&lt;int&gt;` reduces to `int` and is accepted, while `DateTime` (not primitive, not
		/// in this assembly) is rejected, as is any `Dictionary`, because only `List&lt;&gt;` is
		/// unwrapped.
		/// </summary>
		static bool Allowed(Type t) {
			if (t.IsArray)
				return Allowed(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Allowed(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == typeof(settingsscript).Assembly;
		}
	}

	/// <summary>
	/// Live settings read by the rest of the game; `defS` holds the defaults that `LoadSettings`
	/// and the `RC` methods copy single fields from.
	/// </summary>
	public setting S;
	public setting defS;

	public TextMeshProUGUI TSettingWheel;

	public menuhandler menu;

    /// <summary>
    /// Hides all tabs, so nothing shows until `PressedTab` opens one.
    /// </summary>
    private void Start() {
		tabGraphics.OpenClose(false);
		tabControls.OpenClose(false);
		tabSteeringWheel.OpenClose(false);
		tabMisc.OpenClose(false);
		tabPlayer.OpenClose(false);
	}

    /// <summary>
    /// Closes all five tabs, then opens the requested one (0 graphics, 1 controls, 2 wheel, 3 misc,
    /// 4 player). Any other index leaves them all closed. Opening the controls tab also rebuilds
    /// its key rows.
    /// </summary>
    public void PressedTab(int _i) {
		bool _open = true;
		tabGraphics.OpenClose(false);
		tabControls.OpenClose(false);
		tabSteeringWheel.OpenClose(false);
		tabMisc.OpenClose(false);
		tabPlayer.OpenClose(false);
		switch (_i) {
			case 0: {
				tabGraphics.OpenClose(_open);
				break;
			}
			case 1: {
				tabControls.OpenClose(_open);
				UpdControlsScreen();
				break;
			}
			case 2: {
				tabSteeringWheel.OpenClose(_open);
				break;
			}
			case 3: {
				tabMisc.OpenClose(_open);
				break;
			}
			case 4: {
				tabPlayer.OpenClose(_open);
				break;
			}
			default: {
				break;
			}
		}
	}

	/// <summary>
	/// Parameterless overload for UI button events, which cannot pass the flag.
	/// </summary>
	public void PBack() {
		PBack(false);
	}

	/// <summary>
	/// With `escape` false, it reopens the main menu, clears `mainscript`'s open flag and hides
	/// this object. With `escape` true, the UI is left as it is. Saving happens in both cases, and
	/// `SaveSettings` also reapplies the settings without changing resolution.
	/// </summary>
	public void PBack(bool escape) {
		if (!escape) {
			if (menu != null) {
				menu.Menu.SetActive(true);
			}
			if (mainscript.s != null) {
				mainscript.s.settingsOpen = false;
			}
			gameObject.SetActive(false);
		}
		SaveSettings();
	}

	/// <summary>
	/// Copies every widget value into `S`. The index for each field must match the one
	/// `RefreshMenu` writes to, or values would move between fields on each open and close.
	/// </summary>
	public void RefreshSettings() {
		Debug.Log("CLOG Settings.RefreshSettings");
		S.version                  = Application.version;
		S.FDrawDistance            = tabGraphics.sliders[0].GetValue();
		S.FMirrorDrawDistance      = tabGraphics.sliders[1].GetValue();
		S.FFPSLimit                = tabGraphics.sliders[2].GetValue();
		// The dropdown value indexes `Screen.resolutions` directly, so option i of that dropdown
		// must correspond to `Screen.resolutions[i]`.
		S.IResolutionX             = Screen.resolutions[tabGraphics.dropdrops[0].dropdown.value].width;
		S.IResolutionY             = Screen.resolutions[tabGraphics.dropdrops[0].dropdown.value].height;
		S.IRefreshRate             = Screen.resolutions[tabGraphics.dropdrops[0].dropdown.value].refreshRate;
		S.IFullscreen              = tabGraphics.dropdrops[1].dropdown.value;
		S.IMainDisplay             = tabGraphics.dropdrops[2].dropdown.value;

		S.IAnisotropic			   = tabGraphics.dropdrops[3].dropdown.value;
		S.IRenderingPath		   = tabGraphics.dropdrops[4].dropdown.value;
		S.BCloudShadow			   = tabGraphics.toggles[14].toggle.isOn;
		S.BSkyObjs				   = tabGraphics.toggles[15].toggle.isOn;

		S.BEnableFpsLimit          = tabGraphics.toggles[0].toggle.isOn;
		S.BVsync                   = tabGraphics.toggles[1].toggle.isOn;
		S.BEnableShadows           = tabGraphics.toggles[2].toggle.isOn;
		S.BMirrors                 = tabGraphics.toggles[3].toggle.isOn;
		S.BPostProcessing          = tabGraphics.toggles[4].toggle.isOn;
		S.BDof                     = tabGraphics.toggles[5].toggle.isOn;
		S.BEnableSunGlassesEffects = tabGraphics.toggles[6].toggle.isOn;
		S.BReflection              = tabGraphics.toggles[7].toggle.isOn;
		S.BGrass                   = tabGraphics.toggles[8].toggle.isOn;
		S.BSmoke                   = tabGraphics.toggles[9].toggle.isOn;
		S.BAntialiasing            = tabGraphics.toggles[10].toggle.isOn;
		S.BFog                     = tabGraphics.toggles[11].toggle.isOn;
		S.BFarTerrain              = tabGraphics.toggles[12].toggle.isOn;
		S.BHeatHaze                = tabGraphics.toggles[13].toggle.isOn;

		S.BAutoClutch              = tabControls.toggles[0].toggle.isOn;
		// Auto shift is stored as on only together with auto clutch; for example, toggle 1 on with
		// toggle 0 off saves false. `RefreshMenu` shows the same combination.
		S.BAutoShift               = tabControls.toggles[1].toggle.isOn && S.BAutoClutch;
		S.BInvertMouseSensX        = tabControls.toggles[2].toggle.isOn;
		S.BInvertMouseSensY        = tabControls.toggles[3].toggle.isOn;
		S.BInvertMouseSensZ        = tabControls.toggles[4].toggle.isOn;
		S.BInvertMouseMove         = tabControls.toggles[5].toggle.isOn;
		S.BInvertMouseRot          = tabControls.toggles[6].toggle.isOn;
		S.BForceManual             = tabControls.toggles[7].toggle.isOn;
		S.FMouseSensXY             = tabControls.sliders[0].GetValue();
		S.FMouseSensX              = tabControls.sliders[1].GetValue();
		S.FMouseSensY              = tabControls.sliders[2].GetValue();
		S.FMouseSensZ              = tabControls.sliders[3].GetValue();
		S.FMouseMove               = tabControls.sliders[4].GetValue();
		S.FMouseRot                = tabControls.sliders[5].GetValue();
		S.FKeyLookSens             = tabControls.sliders[6].GetValue();
		S.FKeySteerSens            = tabControls.sliders[7].GetValue();
		S.FMouseDriveSensX         = tabControls.sliders[8].GetValue();
		S.FMouseDriveSensY         = tabControls.sliders[9].GetValue();

		S.CBHShifter                 = tabSteeringWheel.toggles[0].toggle.isOn;
		S.CBShowAxesInGame           = tabSteeringWheel.toggles[1].toggle.isOn;
		S.CBenableSteer              = tabSteeringWheel.toggles[2].toggle.isOn;
		S.CBinvertSteer              = tabSteeringWheel.toggles[3].toggle.isOn;
		S.CFSteerMiddle              = tabSteeringWheel.sliders[0].GetValue();
		S.CFSteerDead                = tabSteeringWheel.sliders[1].GetValue();
		S.CFSteerSens                = tabSteeringWheel.sliders[2].GetValue();
		S.CFSteerMax                 = tabSteeringWheel.sliders[3].GetValue();
		S.CBenableGas                = tabSteeringWheel.toggles[4].toggle.isOn;
		S.CBinvertGas                = tabSteeringWheel.toggles[5].toggle.isOn;
		S.CFGasDead                  = tabSteeringWheel.sliders[4].GetValue();
		S.CFGasSens                  = tabSteeringWheel.sliders[5].GetValue();
		S.CFGasMax                   = tabSteeringWheel.sliders[6].GetValue();
		S.CBenableBrake              = tabSteeringWheel.toggles[6].toggle.isOn;
		S.CBinvertBrake              = tabSteeringWheel.toggles[7].toggle.isOn;
		S.CFBrakeDead                = tabSteeringWheel.sliders[7].GetValue();
		S.CFBrakeSens                = tabSteeringWheel.sliders[8].GetValue();
		S.CFBrakeMax                 = tabSteeringWheel.sliders[9].GetValue();
		S.CBenableClutch             = tabSteeringWheel.toggles[8].toggle.isOn;
		S.CBinvertClutch             = tabSteeringWheel.toggles[9].toggle.isOn;
		S.CFClutchDead               = tabSteeringWheel.sliders[10].GetValue();
		S.CFClutchSens               = tabSteeringWheel.sliders[11].GetValue();
		S.CFClutchMax                = tabSteeringWheel.sliders[12].GetValue();
		S.CBenableHandBrake          = tabSteeringWheel.toggles[10].toggle.isOn;
		S.CBinvertHandBrake          = tabSteeringWheel.toggles[11].toggle.isOn;
		S.CFHandBrakeDead            = tabSteeringWheel.sliders[13].GetValue();
		S.CFHandBrakeSens            = tabSteeringWheel.sliders[14].GetValue();
		S.CFHandBrakeMax             = tabSteeringWheel.sliders[15].GetValue();

		S.FSound                   = tabMisc.sliders[0].GetValue();
		S.FFieldOfViewFoot         = tabMisc.sliders[1].GetValue();
		S.FFieldOfViewCar          = tabMisc.sliders[2].GetValue();
		S.FCrosshairScale          = tabMisc.sliders[3].GetValue();
		// Misc dropdown indexes: 0 hidden-cam display, 1 LUT, 2 physics lock, 3 stereo 3D.
		S.IPhysicsLock             = tabMisc.dropdrops[2].dropdown.value;
		S.IHiddenCamDisplay        = tabMisc.dropdrops[0].dropdown.value;
		S.ILUT                     = tabMisc.dropdrops[1].dropdown.value;
		// In VR the stereo dropdown is forced to 0 without firing its change event, so the next
		// line reads back 0.
		if (mainscript.IsVR()) {
			S.IStereo3D = 0;
			tabMisc.dropdrops[3].dropdown.SetValueWithoutNotify(0);
		}
		S.IStereo3D                = tabMisc.dropdrops[3].dropdown.value;
		S.BAutoSave                = tabMisc.toggles[0].toggle.isOn;
		S.BDisableAutoSaveInCar    = tabMisc.toggles[1].toggle.isOn;
		S.BAutoLoad                = tabMisc.toggles[2].toggle.isOn;
		S.BWalkHeadBob             = tabMisc.toggles[3].toggle.isOn;
		S.BDriveHeadBob            = tabMisc.toggles[4].toggle.isOn;
		S.BHelp                    = tabMisc.toggles[5].toggle.isOn;
		S.BCrosshair               = tabMisc.toggles[6].toggle.isOn;
		S.BOldCrosshair            = tabMisc.toggles[7].toggle.isOn;
		S.BShowFps                 = tabMisc.toggles[8].toggle.isOn;
		S.BAlwaysShowHP            = tabMisc.toggles[9].toggle.isOn;
		S.BAlwaysShowFood          = tabMisc.toggles[10].toggle.isOn;
		S.BAlwaysShowWater         = tabMisc.toggles[11].toggle.isOn;
		S.BAlwaysShowPiss          = tabMisc.toggles[12].toggle.isOn;
		S.BAlwaysShowShit          = tabMisc.toggles[13].toggle.isOn;
		S.BGrayscale               = tabMisc.toggles[14].toggle.isOn;
		S.BOldHeatHaze             = tabMisc.toggles[15].toggle.isOn;
		S.BCustomRadio             = tabMisc.toggles[16].toggle.isOn;
		S.BReducedGibs             = tabMisc.toggles[17].toggle.isOn;
		S.BDevMode                 = tabMisc.toggles[18].toggle.isOn;
		S.BVR                      = tabMisc.toggles[19].toggle.isOn;

		// An empty field is replaced with the default folder. `ResetCustomRadioPath` calls
		// `OnChangedAnything`, which runs this method again; that nested call finds the field
		// filled, so the nesting stops after one level.
		if(IFCustomRadioPath.text == "")
			ResetCustomRadioPath();
		else
			S.SCustomRadioPath     = IFCustomRadioPath.text;
	}

	/// <summary>
	/// Common widget callback: pulls the widgets into `S`, then applies `S`, changing resolution
	/// only if `forceChangeRes` was set beforehand.
	/// </summary>
	public void OnChangedAnything() {
		RefreshSettings();
		RefreshInMain(forceChangeRes);
	}

	/// <summary>
	/// The reset runs as a coroutine on `mainScript2.s`, which must already be assigned here.
	/// </summary>
	public void PressedReset(int _i) {
		mainScript2.s.StartCoroutine(mainScript2.s.DoPressedReset(_i));
	}

	/// <summary>
	/// Request flag for a resolution change on the next `OnChangedAnything`; `RefreshInMain` clears
	/// it on every call, so each request is used once.
	/// </summary>
	public bool forceChangeRes;

	/// <summary>
	/// Default bindings built by `InitDefault`; `ResetControls` copies from them, so `InitDefault`
	/// must run first.
	/// </summary>
	inputscript.oneInput[] defaultInput;
	/// <summary>
	/// Allocates `inputLength()` actions, each with three blank key slots, then assigns defaults by
	/// action index. The highest index set is 67, so `inputLength()` must be at least 68 or these
	/// assignments throw. The indexes must follow the `inputscript.IN` order.
	/// </summary>
	private void InitDefault() {
		defaultInput = new inputscript.oneInput[inputscript.inputLength()]; 
		for (int ii=0; ii<defaultInput.Length; ii++) {
			defaultInput[ii] = new inputscript.oneInput();
			defaultInput[ii].keys = new inputscript.oneKey[3];
			for (int i=0; i<defaultInput[ii].keys.Length; i++) {
				defaultInput[ii].keys[i] = new inputscript.oneKey();
			}
		}

		defaultInput[ 0].keys[0].Set(KeyCode.W);
		defaultInput[ 1].keys[0].Set(KeyCode.S);
		defaultInput[ 2].keys[0].Set(KeyCode.A);
		defaultInput[ 3].keys[0].Set(KeyCode.D);
		// Axis bindings take a direction flag, the same flag `ScanControls` sets to true when an
		// axis value decreases; 4 and 5 use opposite directions of the same axis.
		defaultInput[ 4].keys[0].Set("Mouse Y", false);
		defaultInput[ 5].keys[0].Set("Mouse Y", true);
		defaultInput[ 6].keys[0].Set("Mouse X", true);
		defaultInput[ 7].keys[0].Set("Mouse X", false);
		defaultInput[ 8].keys[0].Set(KeyCode.Mouse0);
		defaultInput[ 9].keys[0].Set(KeyCode.Mouse1);
		defaultInput[10].keys[0].Set(KeyCode.Mouse2);
		defaultInput[11].keys[0].Set(KeyCode.LeftShift);
		defaultInput[12].keys[0].Set(KeyCode.Space);
		defaultInput[13].keys[0].Set(KeyCode.LeftControl);
		defaultInput[14].keys[0].Set(KeyCode.E);
		defaultInput[15].keys[0].Set(KeyCode.F);
		defaultInput[16].keys[0].Set(KeyCode.R);
		defaultInput[17].keys[0].Set(KeyCode.F);
		defaultInput[18].keys[0].Set(KeyCode.F);
		defaultInput[19].keys[0].Set(KeyCode.Tab);
		defaultInput[20].keys[0].Set(KeyCode.Q);
		defaultInput[21].keys[0].Set(KeyCode.P);
		defaultInput[22].keys[0].Set(KeyCode.B);
		defaultInput[23].keys[0].Set(KeyCode.T);
		defaultInput[24].keys[0].Set(KeyCode.M);
		defaultInput[25].keys[0].Set(KeyCode.G);
		defaultInput[26].keys[0].Set(KeyCode.V);
		defaultInput[27].keys[0].Set(KeyCode.LeftAlt);
		defaultInput[28].keys[0].Set(KeyCode.CapsLock);
		defaultInput[29].keys[0].Set(KeyCode.CapsLock);
		defaultInput[30].keys[0].Set(KeyCode.X);

		defaultInput[31].keys[0].Set(KeyCode.Alpha1);
		defaultInput[32].keys[0].Set(KeyCode.Alpha2);
		defaultInput[33].keys[0].Set(KeyCode.Alpha3);
		defaultInput[34].keys[0].Set(KeyCode.Alpha4);
		defaultInput[35].keys[0].Set("Mouse ScrollWheel", false);
		defaultInput[36].keys[0].Set("Mouse ScrollWheel", true);

		defaultInput[37].keys[0].Set(KeyCode.C);
		defaultInput[38].keys[0].Set(KeyCode.Z);
		// Additional slots give an action alternative keys; action 53 fills all three slots.
		defaultInput[38].keys[1].Set(KeyCode.Y);
		defaultInput[39].keys[0].Set(KeyCode.Backspace);
		
		defaultInput[40].keys[0].Set(KeyCode.F4);
		defaultInput[41].keys[0].Set(KeyCode.F5);
		defaultInput[42].keys[0].Set(KeyCode.F6);
		defaultInput[43].keys[0].Set(KeyCode.F7);
		defaultInput[44].keys[0].Set(KeyCode.J);

		defaultInput[45].keys[0].Set(KeyCode.T);
		defaultInput[46].keys[0].Set(KeyCode.N);
		defaultInput[47].keys[0].Set(KeyCode.J);
		defaultInput[48].keys[0].Set(KeyCode.U);
		
		defaultInput[49].keys[0].Set(KeyCode.W);
		defaultInput[50].keys[0].Set(KeyCode.S);
		defaultInput[51].keys[0].Set(KeyCode.A);
		defaultInput[51].keys[1].Set(KeyCode.LeftArrow);
		defaultInput[52].keys[0].Set(KeyCode.D);
		defaultInput[52].keys[1].Set(KeyCode.RightArrow);
		defaultInput[53].keys[0].Set(KeyCode.LeftControl);
		defaultInput[53].keys[1].Set(KeyCode.Keypad0);
		defaultInput[53].keys[2].Set(KeyCode.RightControl);
		defaultInput[54].keys[0].Set(KeyCode.Space);
		defaultInput[55].keys[0].Set(KeyCode.UpArrow);
		defaultInput[56].keys[0].Set(KeyCode.DownArrow);
		defaultInput[57].keys[0].Set(KeyCode.R);
		defaultInput[57].keys[1].Set(KeyCode.KeypadPlus);
		defaultInput[58].keys[0].Set(KeyCode.Alpha0);
		defaultInput[58].keys[1].Set(KeyCode.KeypadMinus);
		defaultInput[58].keys[2].Set(KeyCode.N);
		defaultInput[59].keys[0].Set(KeyCode.Alpha1);
		defaultInput[59].keys[1].Set(KeyCode.Keypad1);
		defaultInput[60].keys[0].Set(KeyCode.Alpha2);
		defaultInput[60].keys[1].Set(KeyCode.Keypad2);
		defaultInput[61].keys[0].Set(KeyCode.Alpha3);
		defaultInput[61].keys[1].Set(KeyCode.Keypad3);
		defaultInput[62].keys[0].Set(KeyCode.Alpha4);
		defaultInput[62].keys[1].Set(KeyCode.Keypad4);
		defaultInput[63].keys[0].Set(KeyCode.Alpha5);
		defaultInput[63].keys[1].Set(KeyCode.Keypad5);
		defaultInput[64].keys[0].Set(KeyCode.Alpha6);
		defaultInput[64].keys[1].Set(KeyCode.Keypad6);
		defaultInput[65].keys[0].Set(KeyCode.I);
		defaultInput[66].keys[0].Set(KeyCode.H);
		defaultInput[66].keys[1].Set(KeyCode.Keypad8);
		defaultInput[67].keys[0].Set(KeyCode.L);
		defaultInput[67].keys[1].Set(KeyCode.Keypad7);
	}

	/// <summary>
	/// With -1, every action is copied from the defaults; otherwise only the given action is
	/// copied, and its index must be within both arrays. The key rows are then rebuilt to show the
	/// result.
	/// </summary>
	public void ResetControls(int _action = -1) {
        if (_action == -1) {
        	inputscript.CopyInputFromTo(ref defaultInput, ref S.inputs);
        } else {
        	inputscript.CopyOneInputFromTo(ref defaultInput[_action], ref S.inputs[_action]);
        }
		UpdControlsScreen();
	}

	/// <summary>
	/// Sets the resolution at once, then hands the rest of the reset to `mainScript2`'s `DoReset`
	/// coroutine, looking up the object named "Main2" if the static is unset. The coroutine runs at
	/// least up to its first yield before this call returns.
	/// </summary>
	public void ResetSettings(bool _force) {
		ResetResolution();
		if (mainScript2.s==null)
			mainScript2.s = GameObject.Find("Main2").GetComponent<mainScript2>();
		mainScript2.s.StartCoroutine(mainScript2.s.DoReset(_force));
	}


	/// <summary>
	/// Fixed fallback of 1920x1080 at 60 Hz, applied at once using the current fullscreen mode.
	/// </summary>
	public void ResetResolution() {
        S.IResolutionX = 1920;
        S.IResolutionY            = 1080;
        S.IRefreshRate            = 60;
		Screen.SetResolution(S.IResolutionX, S.IResolutionY, ScreenMode(), S.IRefreshRate);
	}

	/// <summary>
	/// Loads the outfit settings, ensures the default radio folder exists, then reads the file or
	/// resets to defaults when it is missing or unreadable. Afterwards it repairs partial data: a
	/// bad resolution triggers a full reset, a wrong-sized or null-containing input list is rebuilt
	/// from the defaults, and empty wheel axis names are restored.
	/// </summary>
	void LoadSettings() {
		playerOutfitSettings.LoadSettings();
		// A failure to create the folder is only logged and does not stop loading.
		try {
			string pathToCheck = pathscript.path() + "/" + pathscript.customRadioFolder;
			if (!System.IO.Directory.Exists(pathToCheck)) {
				System.IO.Directory.CreateDirectory(pathToCheck);
				Debug.Log("CLOG default custom radio folder created: " + pathToCheck);
			}
		} catch {
			Debug.Log("CLOG default custom radio folder couldn't be created");
		}

        string path = pathscript.path() + "/" + filename + kit;
		Debug.Log("CLOG settingsscript LoadSettings: "+path);
		
		if (File.Exists(path)) {
			Debug.Log("CLOG settingsscript exists");
			try {
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new SettingsBinder();
				FileStream stream = new FileStream(path, FileMode.Open);
				S = formatter.Deserialize(stream) as setting;
				stream.Close();
			} catch {
				Debug.Log("CLOG settingsscript catch");
				// `inMenu` is held true while the reset runs and then recomputed;
				// `CBShowAxesInGame` is then taken from the defaults.
				inMenu = true;
				ResetSettings(true);
				inMenu = (SceneManager.GetActiveScene().name == "SceneMenu");
				S.CBShowAxesInGame = defS.CBShowAxesInGame;
			}
		} else {
			Debug.Log("CLOG settingsscript file not exists: "+path);
			inMenu = true;
			ResetSettings(true);
			inMenu = (SceneManager.GetActiveScene().name == "SceneMenu");
			S.CBShowAxesInGame = defS.CBShowAxesInGame;
		}
		// A width or height below 2 counts as unusable; for example, 0x1080 triggers the full
		// reset.
		if (S.IResolutionX < 2 || S.IResolutionY < 2) {
			Debug.Log("CLOG settingsscript file may be from older verison, reseting controls");
			inMenu = true;
			ResetSettings(true);
			inMenu = (SceneManager.GetActiveScene().name == "SceneMenu");
		}
		// Checked before the loop below, which indexes every entry; after `ResetControls` the
		// length matches `defaultInput`.
		if (S.inputs==null || S.inputs.Length!=inputscript.inputLength()) {
			Debug.Log("CLOG settingsscript S.inputs==null || S.inputs.Length!=inputscript.inputLength(), reseting controls");
			ResetControls();
		}
		for (int ii=0; ii<S.inputs.Length; ii++) {
			if (S.inputs[ii]==null) {
				Debug.Log("CLOG settingsscript S.inputs["+ii+"]==null, reseting controls");
				ResetControls();
				break;
			}
		}

		// Only an empty string triggers the reset, which also returns that axis's enable and
		// invert toggles to their defaults.
		if (S.CSSteer == "") {
			RCSteer();
		}
		if (S.CSGas == "") {
			RCGas();
		}
		if (S.CSBrake == "") {
			RCBrake();
		}
		if (S.CSClutch == "") {
			RCClutch();
		}
		if (S.CSHandBrake == "") {
			RCHandBrake();
		}
	}

	void PreSaveSettings() {
		S.version = Application.version;
	}

	/// <summary>
	/// `FileMode.Create` overwrites any existing file. A write failure is only logged and leaves
	/// `S` in memory unchanged. The settings are applied afterwards whether or not the write
	/// succeeded.
	/// </summary>
	public void SaveSettings() {
		PreSaveSettings();
        string path = pathscript.path() + "/" + filename + kit;
		try {
			BinaryFormatter formatter = new BinaryFormatter();
			FileStream stream = new FileStream(path, FileMode.Create);
			formatter.Serialize(stream, S);
			stream.Close();
			Debug.Log("CLOG settingsscript SaveSettings (settings saved): "+path);
		} catch {
			Debug.Log("CLOG settingsscript SaveSettings ERROR (settings couldn't save): "+path);
		}
		RefreshInMain(false);
	}

	/// <summary>
	/// Shows the settings, hides the main menu, marks settings as open for `mainscript`, then fills
	/// every widget from `S` and rebuilds the key rows.
	/// </summary>
	public void Open() {
		gameObject.SetActive(true);
		inMenu = (SceneManager.GetActiveScene().name == "SceneMenu");
		if (menu != null) {
			menu.Menu.SetActive(false);
		}
		if (mainscript.s != null) {
			mainscript.s.settingsOpen = true;
		}
		RefreshMenu();
		UpdControlsScreen();
	}

	/// <summary>
	/// Clears `forceChangeRes` first and notifies `mainscript` before applying anything.
	/// Antialiasing becomes 8x or off; an `IAnisotropic` value outside 0 to 2 leaves filtering
	/// unchanged. The monitor choice is stored in `PlayerPrefs`. Screen and display sizes change
	/// only when `_changeRes` is true.
	/// </summary>
	void RefreshInMain(bool _changeRes) {
		forceChangeRes = false;
		Debug.Log("CLOG Settings.RefreshInMain(_changeRes: "+_changeRes+")");
		mainscript.s.SettingsRefreshed();
        QualitySettings.antiAliasing = S.BAntialiasing ? 8 : 0;
		switch (S.IAnisotropic) {
			case 0: {
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
				break;
			}
			case 1: {
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
				break;
			}
			case 2: {
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
				break;
			}
		}

		PlayerPrefs.SetInt("UnitySelectMonitor", S.IMainDisplay);
		displaySelectMain.s.UpdDisplays(S);
		if (_changeRes) {
			try {
				Screen.SetResolution(S.IResolutionX, S.IResolutionY, ScreenMode(), S.IRefreshRate);
				// Starts at 1 because display 0 is the main screen, already sized by
				// `Screen.SetResolution`; inactive secondary displays are skipped.
				for (int i = 1; i < Display.displays.Length; i++) {
					if (Display.displays[i].active) {
						Display.displays[i].Activate(S.IResolutionX, S.IResolutionY, S.IRefreshRate);
					}
				}
				Debug.Log("CLOG Resolution: " + Screen.currentResolution.width + "x" + Screen.currentResolution.height + " " + Screen.currentResolution.refreshRate + "Hz " + Screen.fullScreenMode.ToString());
			} catch {
				Debug.Log("CLOG Couldn't Change Resolution to: " + S.IResolutionX + "x" + S.IResolutionY + " " + S.IRefreshRate + "Hz " + (FullScreenMode)Mathf.Clamp(S.IFullscreen, 0, 3));
			}
		}
	}

	/// <summary>
	/// Maps the stored index: 0 borderless fullscreen window, 1 maximized window, 2 exclusive
	/// fullscreen, 3 windowed; for example, 2 gives `ExclusiveFullScreen`. Any other value falls
	/// back to `MaximizedWindow`.
	/// </summary>
	public FullScreenMode ScreenMode() {
		switch (S.IFullscreen) {
			case 0: {
				return FullScreenMode.FullScreenWindow;
			}
			case 1: {
				return FullScreenMode.MaximizedWindow;
			}
			case 2: {
				return FullScreenMode.ExclusiveFullScreen;
			}
			case 3: {
				return FullScreenMode.Windowed;
			}
			default: {
				return FullScreenMode.MaximizedWindow;
			}
		}
	}

	/// <summary>
	/// Writes `S` into every widget through the no-notify setters, so filling the menu does not
	/// fire the callbacks that would call `OnChangedAnything`.
	/// </summary>
	public void RefreshMenu() {
		Debug.Log("CLOG Settings.RefreshMenu");
		//DIRECT GRAPHICS
		tabGraphics.sliders[0].SetValueFromSettings(S.FDrawDistance);
		tabGraphics.sliders[1].SetValueFromSettings(S.FMirrorDrawDistance);
		tabGraphics.sliders[2].SetValueFromSettings(S.FFPSLimit);

        // The resolution dropdown rebuilds itself through its own `FStart` instead of taking a
        // value from `S` here.
        tabGraphics.dropdrops[0].FStart();
        tabGraphics.dropdrops[1].SetValueWithoutNotify(S.IFullscreen);
		tabGraphics.dropdrops[2].SetValueWithoutNotify(S.IMainDisplay);

		tabGraphics.dropdrops[3].SetValueWithoutNotify(S.IAnisotropic);
		tabGraphics.dropdrops[4].SetValueWithoutNotify(S.IRenderingPath);

		tabGraphics.toggles[0].ChangeWithoutNotify(S.BEnableFpsLimit);
		tabGraphics.toggles[1].ChangeWithoutNotify(S.BVsync);
		tabGraphics.toggles[2].ChangeWithoutNotify(S.BEnableShadows);
		tabGraphics.toggles[3].ChangeWithoutNotify(S.BMirrors);
		tabGraphics.toggles[4].ChangeWithoutNotify(S.BPostProcessing);
		tabGraphics.toggles[5].ChangeWithoutNotify(S.BDof);
		tabGraphics.toggles[6].ChangeWithoutNotify(S.BEnableSunGlassesEffects);
		tabGraphics.toggles[7].ChangeWithoutNotify(S.BReflection);
		tabGraphics.toggles[8].ChangeWithoutNotify(S.BGrass);
		tabGraphics.toggles[9].ChangeWithoutNotify(S.BSmoke );
		tabGraphics.toggles[10].ChangeWithoutNotify(S.BAntialiasing);
		tabGraphics.toggles[11].ChangeWithoutNotify(S.BFog);
		tabGraphics.toggles[12].ChangeWithoutNotify(S.BFarTerrain);
		tabGraphics.toggles[13].ChangeWithoutNotify(S.BHeatHaze);
		tabGraphics.toggles[14].ChangeWithoutNotify(S.BCloudShadow);
		tabGraphics.toggles[15].ChangeWithoutNotify(S.BSkyObjs);
		
		//DIRECT CONTROLS
		tabControls.toggles[0].ChangeWithoutNotify(S.BAutoClutch);
		tabControls.toggles[1].ChangeWithoutNotify(S.BAutoShift && S.BAutoClutch);
		tabControls.toggles[2].ChangeWithoutNotify(S.BInvertMouseSensX);
		tabControls.toggles[3].ChangeWithoutNotify(S.BInvertMouseSensY);
		tabControls.toggles[4].ChangeWithoutNotify(S.BInvertMouseSensZ);
		tabControls.toggles[5].ChangeWithoutNotify(S.BInvertMouseMove);
		tabControls.toggles[6].ChangeWithoutNotify(S.BInvertMouseRot);
		tabControls.toggles[7].ChangeWithoutNotify(S.BForceManual);
		tabControls.sliders[0].ChangeWithoutNotify(S.FMouseSensXY);
		tabControls.sliders[1].ChangeWithoutNotify(S.FMouseSensX);
		tabControls.sliders[2].ChangeWithoutNotify(S.FMouseSensY);
		tabControls.sliders[3].ChangeWithoutNotify(S.FMouseSensZ);
		tabControls.sliders[4].ChangeWithoutNotify(S.FMouseMove);
		tabControls.sliders[5].ChangeWithoutNotify(S.FMouseRot);
		tabControls.sliders[6].ChangeWithoutNotify(S.FKeyLookSens);
		tabControls.sliders[7].ChangeWithoutNotify(S.FKeySteerSens);
		tabControls.sliders[8].ChangeWithoutNotify(S.FMouseDriveSensX);
		tabControls.sliders[9].ChangeWithoutNotify(S.FMouseDriveSensY);

		//DIRECT MISC
		tabMisc.sliders[0].SetValueFromSettings(S.FSound);
		tabMisc.sliders[1].SetValueFromSettings(S.FFieldOfViewFoot);
		tabMisc.sliders[2].SetValueFromSettings(S.FFieldOfViewCar);
		tabMisc.sliders[3].SetValueFromSettings(S.FCrosshairScale);

        tabMisc.dropdrops[0].SetValueWithoutNotify(S.IHiddenCamDisplay);
        tabMisc.dropdrops[2].SetValueWithoutNotify(S.IPhysicsLock);
        tabMisc.dropdrops[1].SetValueWithoutNotify(S.ILUT);
        tabMisc.dropdrops[3].SetValueWithoutNotify(S.IStereo3D);

        tabMisc.toggles[0].ChangeWithoutNotify(S.BAutoSave);
        tabMisc.toggles[1].ChangeWithoutNotify(S.BDisableAutoSaveInCar);
        tabMisc.toggles[2].ChangeWithoutNotify(S.BAutoLoad);
        tabMisc.toggles[3].ChangeWithoutNotify(S.BWalkHeadBob);
        tabMisc.toggles[4].ChangeWithoutNotify(S.BDriveHeadBob);
		tabMisc.toggles[5].ChangeWithoutNotify(S.BHelp);
        tabMisc.toggles[6].ChangeWithoutNotify(S.BCrosshair);
        tabMisc.toggles[7].ChangeWithoutNotify(S.BOldCrosshair);
		tabMisc.toggles[8].ChangeWithoutNotify(S.BShowFps);
        tabMisc.toggles[9].ChangeWithoutNotify(S.BAlwaysShowHP);
        tabMisc.toggles[10].ChangeWithoutNotify(S.BAlwaysShowFood);
        tabMisc.toggles[11].ChangeWithoutNotify(S.BAlwaysShowWater);
        tabMisc.toggles[12].ChangeWithoutNotify(S.BAlwaysShowPiss);
        tabMisc.toggles[13].ChangeWithoutNotify(S.BAlwaysShowShit);
		tabMisc.toggles[14].ChangeWithoutNotify(S.BGrayscale);
		tabMisc.toggles[15].ChangeWithoutNotify(S.BOldHeatHaze);
		tabMisc.toggles[16].ChangeWithoutNotify(S.BCustomRadio);
		tabMisc.toggles[17].ChangeWithoutNotify(S.BReducedGibs);
		tabMisc.toggles[18].ChangeWithoutNotify(S.BDevMode);
		tabMisc.toggles[19].ChangeWithoutNotify(S.BVR);
		IFCustomRadioPath.SetTextWithoutNotify(S.SCustomRadioPath);

		// Steering wheel
		tabSteeringWheel.toggles[0].ChangeWithoutNotify(S.CBHShifter);
		tabSteeringWheel.toggles[1].ChangeWithoutNotify(S.CBShowAxesInGame);
		tabSteeringWheel.toggles[2].ChangeWithoutNotify(S.CBenableSteer);
		tabSteeringWheel.toggles[3].ChangeWithoutNotify(S.CBinvertSteer);
		tabSteeringWheel.sliders[0].ChangeWithoutNotify(S.CFSteerMiddle);
		tabSteeringWheel.sliders[1].ChangeWithoutNotify(S.CFSteerDead);
		tabSteeringWheel.sliders[2].ChangeWithoutNotify(S.CFSteerSens);
		tabSteeringWheel.sliders[3].ChangeWithoutNotify(S.CFSteerMax);
		tabSteeringWheel.toggles[4].ChangeWithoutNotify(S.CBenableGas);
		tabSteeringWheel.toggles[5].ChangeWithoutNotify(S.CBinvertGas);
		tabSteeringWheel.sliders[4].ChangeWithoutNotify(S.CFGasDead);
		tabSteeringWheel.sliders[5].ChangeWithoutNotify(S.CFGasSens);
		tabSteeringWheel.sliders[6].ChangeWithoutNotify(S.CFGasMax);
		tabSteeringWheel.toggles[6].ChangeWithoutNotify(S.CBenableBrake);
		tabSteeringWheel.toggles[7].ChangeWithoutNotify(S.CBinvertBrake);
		tabSteeringWheel.sliders[7].ChangeWithoutNotify(S.CFBrakeDead);
		tabSteeringWheel.sliders[8].ChangeWithoutNotify(S.CFBrakeSens);
		tabSteeringWheel.sliders[9].ChangeWithoutNotify(S.CFBrakeMax);
		tabSteeringWheel.toggles[8].ChangeWithoutNotify(S.CBenableClutch);
		tabSteeringWheel.toggles[9].ChangeWithoutNotify(S.CBinvertClutch);
		tabSteeringWheel.sliders[10].ChangeWithoutNotify(S.CFClutchDead);
		tabSteeringWheel.sliders[11].ChangeWithoutNotify(S.CFClutchSens);
		tabSteeringWheel.sliders[12].ChangeWithoutNotify(S.CFClutchMax);
		tabSteeringWheel.toggles[10].ChangeWithoutNotify(S.CBenableHandBrake);
		tabSteeringWheel.toggles[11].ChangeWithoutNotify(S.CBinvertHandBrake);
		tabSteeringWheel.sliders[13].ChangeWithoutNotify(S.CFHandBrakeDead);
		tabSteeringWheel.sliders[14].ChangeWithoutNotify(S.CFHandBrakeSens);
		tabSteeringWheel.sliders[15].ChangeWithoutNotify(S.CFHandBrakeMax);
	}

	/// <summary>
	/// The order matters. `s` is set first for other scripts. The controls panel's base height is
	/// captured before `UpdControlsScreen` grows it. `InitDefault` must precede `LoadSettings`,
	/// because a reset copies from `defaultInput`. The widgets are filled before settings are
	/// applied with a forced resolution change.
	/// </summary>
	public void FStart() {
		Debug.Log("settingsscript FStart");
		s = this;
		controlsTabRectSize = controlsTabRect.sizeDelta.y;
		InitDefault();
		LoadSettings();
		RefreshMenu();
		RefreshInMain(true);
	}

    /// <summary>
    /// Previews the wheel axes each frame. Steering example with middle 0, dead zone 0.1 and raw
    /// 0.55: the value is above 0, so `InverseLerp(0.1, 1, 0.55)` = 0.5 and `Lerp(0, 1, 0.5)` =
    /// 0.5. The result is clamped to -1..1 and multiplied by the sensitivity. Pedals are handled
    /// separately from steering.
    /// </summary>
    void Update() {
		float _steer, _gas, _brake, _clutch, _hand;
		// The middle offset is added before inversion, so with invert on, the offset changes sign
		// as well.
		_steer = (Input.GetAxis(S.CSSteer) + S.CFSteerMiddle) * (S.CBinvertSteer ? -1f : 1f);
		_gas = Input.GetAxis(S.CSGas) * (S.CBinvertGas ? -1f : 1f);
		_brake = Input.GetAxis(S.CSBrake) * (S.CBinvertBrake ? -1f : 1f);
		_clutch = Input.GetAxis(S.CSClutch) * (S.CBinvertClutch ? -1f : 1f);
		_hand = Input.GetAxis(S.CSHandBrake) * (S.CBinvertHandBrake ? -1f : 1f);

		if (_steer>S.CFSteerMiddle) {
			_steer = Mathf.Lerp(S.CFSteerMiddle, 1+S.CFSteerMiddle, Mathf.InverseLerp(S.CFSteerDead+S.CFSteerMiddle, 1+S.CFSteerMiddle, _steer));
		} else {
			_steer = Mathf.Lerp(S.CFSteerMiddle, -1+S.CFSteerMiddle, Mathf.InverseLerp(-S.CFSteerDead+S.CFSteerMiddle, -1+S.CFSteerMiddle, _steer));
		}

		// Deflection from the middle after the dead zone, kept before clamping and sensitivity for
		// the max check below.
		float steerMax = _steer-S.CFSteerMiddle;


		_steer = Mathf.Clamp(_steer, -1f, 1f);
		// The pedal max checks use these raw values, taken after inversion but before the dead
		// zone.
		float gasMax = _gas;
		float brakeMax = _brake;
		float clutchMax = _clutch;
		float handMax = _hand;


		// Maps the range from dead-1 to 1 onto -1..1, with values below the start clamped to -1.
		// Example with dead 0.2: raw -0.8 gives -1, and raw 0.1 gives `InverseLerp(-0.8, 1, 0.1)`
		// = 0.5, which becomes 0.
		_gas = Mathf.Lerp(-1, 1, Mathf.InverseLerp(S.CFGasDead-1f, 1f, _gas));
		_brake = Mathf.Lerp(-1, 1, Mathf.InverseLerp(S.CFBrakeDead-1f, 1f, _brake));
      _clutch = Mathf.Lerp(-1, 1, Mathf.InverseLerp(S.CFClutchDead-1f, 1f, _clutch));
		_hand = Mathf.Lerp(-1, 1, Mathf.InverseLerp(S.CFHandBrakeDead-1f, 1f, _hand));


		_steer *= S.CFSteerSens;
		// Sensitivity scales the distance from -1 and is not clamped; for example, `_gas` 0 with
		// sensitivity 1.5 gives (0+1)*1.5-1 = 0.5.
		_gas = (_gas + 1f) * S.CFGasSens - 1f;
		_brake = (_brake + 1f) * S.CFBrakeSens - 1f;
		_clutch = (_clutch + 1f) * S.CFClutchSens - 1f;
		_hand = (_hand + 1f) * S.CFHandBrakeSens - 1f;

		// A deflection beyond the max snaps the output to full in that direction, overriding the
		// sensitivity result; pedals snap only upward to 1.
		if (steerMax>S.CFSteerMax) {
			_steer = 1f;
		} else if (steerMax<-S.CFSteerMax) {
			_steer = -1f;
		}
		if (gasMax>S.CFGasMax) {
			_gas = 1f;
		}
		if (brakeMax>S.CFBrakeMax) {
			_brake = 1f;
		}
		if (clutchMax>S.CFClutchMax) {
			_clutch = 1f;
		}
		if (handMax>S.CFHandBrakeMax) {
			_hand = 1f;
		}


		for (int i=0; i<SteerShow.Length; i++) {
			SteerShow[i].SetValueWithoutNotify(_steer);
		}
		for (int i=0; i<GasShow.Length; i++) {
			GasShow[i].SetValueWithoutNotify(_gas);
		}
		for (int i=0; i<BrakeShow.Length; i++) {
			BrakeShow[i].SetValueWithoutNotify(_brake);
		}
		for (int i=0; i<ClutchShow.Length; i++) {
			ClutchShow[i].SetValueWithoutNotify(_clutch);
		}
		for (int i=0; i<HandbrakeShow.Length; i++) {
			HandbrakeShow[i].SetValueWithoutNotify(_hand);
		}

		for (int i=0; i<SteerEnabled.Length; i++) {
			SteerEnabled[i].color = (S.CBenableSteer ? AxisEnabledColor : AxisDisabledColor);
		}
		for (int i=0; i<GasEnabled.Length; i++) {
			GasEnabled[i].color = (S.CBenableGas ? AxisEnabledColor : AxisDisabledColor);
		}
		for (int i=0; i<BrakeEnabled.Length; i++) {
			BrakeEnabled[i].color = (S.CBenableBrake  ? AxisEnabledColor : AxisDisabledColor);
		}
		for (int i=0; i<ClutchEnabled.Length; i++) {
			ClutchEnabled[i].color = (S.CBenableClutch  ? AxisEnabledColor : AxisDisabledColor);
		}
		for (int i=0; i<HandbrakeEnabled.Length; i++) {
			HandbrakeEnabled[i].color = (S.CBenableHandBrake  ? AxisEnabledColor : AxisDisabledColor);
		}

		for (int i=0; i<SteerValue.Length; i++) {
			SteerValue[i].text=""+string.Format("{0:0.00}",_steer);
		}
		for (int i=0; i<GasValue.Length; i++) {
			GasValue[i].text=""+string.Format("{0:0.00}",_gas);
		}
		for (int i=0; i<BrakeValue.Length; i++) {
			BrakeValue[i].text=""+string.Format("{0:0.00}",_brake);
		}
		for (int i=0; i<ClutchValue.Length; i++) {
			ClutchValue[i].text=""+string.Format("{0:0.00}",_clutch);
		}
		for (int i=0; i<HandbrakeValue.Length; i++) {
			HandbrakeValue[i].text=""+string.Format("{0:0.00}",_hand);
		}

		// Wheel-axis capture. On the first frame after a `Set*` call, every "JoyN" axis is
		// snapshot and `changed` is set. On later frames, the control's localized name is shown
		// and `GetUsedAxisName` is polled until one axis moves more than `changeValue` from its
		// snapshot. That axis name is then stored and capture ends.
		if (change) {
			if (changed) {
				string _name = "";
				switch (axis) {
					case 0: {
						_name = ls.l.g(ls.w.swsteer);
						break;
					}
					case 1: {
						_name = ls.l.g(ls.w.swthrottle);
						break;
					}
					case 2: {
						_name = ls.l.g(ls.w.swbrake);
						break;
					}
					case 3: {
						_name = ls.l.g(ls.w.swclutch);
						break;
					}
					case 4: {
						_name = ls.l.g(ls.w.swhandbrake);
						break;
					}
				}
				TSettingWheel.text = _name;
				string ax = GetUsedAxisName();
				if (ax!="") {
					change = false;
					changed = false;
					switch (axis) {
						case 0: {
							S.CSSteer = ax;
							break;
						}
						case 1: {
							S.CSGas = ax;
							break;
						}
						case 2: {
							S.CSBrake = ax;
							break;
						}
						case 3: {
							S.CSClutch = ax;
							break;
						}
						case 4: {
							S.CSHandBrake = ax;
							break;
						}
						default: {
							break;
						}
					}
				}
			} else {
				lastValues = new float[joyNum];
				for (int jj = 0; jj<joyNum; jj++) {
					lastValues[jj] = Input.GetAxis("Joy"+(jj+1));
				}
				changed = true;
			}
		}
		// The capture prompt is visible exactly while `change` is true.
		GSettingWheel.SetActive(change);

		// Key rebinding is polled every frame until `ScanControls` finds an input.
		if (waitingForInput) {
			ScanControls();
		}
	}

	public void ButtonsDeselect() {
		EventSystem.current.SetSelectedGameObject(null);
	}

	/// <summary>
	/// Capture state: `change` requests capture, `changed` marks that the snapshot was taken, and
	/// `axis` selects the target (0 steer, 1 gas, 2 brake, 3 clutch, 4 handbrake).
	/// </summary>
	public bool change = false;
	public bool changed = false;
	public int axis = 0;

	/// <summary>
	/// Snapshot of "Joy1" to "Joy28" used by `GetUsedAxisName`; it is filled in `Update` before
	/// `changed` becomes true.
	/// </summary>
	public float[] lastValues;
	/// <summary>
	/// Baseline for `ScanControls`: slots 0 to 2 hold the three mouse axes, and joystick j, axis a
	/// sits at 3+(j-1)*maxAxis+(a-1). This layout needs `inputscript.mouseAxiss` to hold three
	/// entries.
	/// </summary>
	public float[] axiss;
	
	/// <summary>
	/// Which action and which of its key slots the next detected input will be written to.
	/// </summary>
	public int waitingInputAction = 0;
	public int waitingInputKey = 0;
	public bool waitingForInput = false;

	/// <summary>
	/// Keys are checked first. Any held or pressed key except Escape, `None` and the generic
	/// `JoystickButton0` to `JoystickButton19` codes (330–349) is bound at once and ends the wait.
	/// Otherwise, the axis with the largest change from the baseline above `inputscript.axisMove`
	/// is bound. If nothing qualifies, waiting continues to the next frame.
	/// </summary>
	public void ScanControls() {
  		if (Input.anyKey) {
			foreach(KeyCode _code in Enum.GetValues(typeof(KeyCode))) {
				if (((int)_code<330 || (int)_code>349) && _code != KeyCode.Escape && _code != 0) {
					if (Input.GetKey(_code) || Input.GetKeyDown(_code)) {
						Debug.Log("Key Pressed: "+_code.ToString());
						waitingForInput = false;
						S.inputs[waitingInputAction].keys[waitingInputKey].Set(_code);
						UpdControlsScreen();
						return;
					}
				}
			}
		}

		float axx;
		float axx2;
		int d = -1;
		float dif = 0;
		string difS = "Some_Error";
		float lastV = -1000;
		float nowV = -1000;

		int difJ = -1;
		int difA = -1;

		//mouse
		int i = 3;
		for (int ii=0; ii<inputscript.mouseAxiss.Length; ii++) {
			// The first two mouse axes are scaled by 0.2 and the third by 10 before comparison;
			// for example, a scroll reading of 0.1 from a baseline of 0 counts as a change of 1.0.
			axx = Input.GetAxis(inputscript.mouseAxiss[ii])*((ii<2)?0.2f:10f);
			axx2 = Mathf.Abs(axx - axiss[ii]);
			if (axx2 > inputscript.axisMove && axx2 > dif) {
				d = ii;
				dif = axx2;
				difS = inputscript.mouseAxiss[ii];
				lastV = axiss[ii];
				nowV = axx;
			}
		}
		//gamepads
		for (int jj=1; jj<=inputscript.maxJoy; jj++) {
			for (int aa=1; aa<=inputscript.maxAxis; aa++) {
				axx = Input.GetAxis(jj+"_"+aa);
				axx2 = Mathf.Abs(axx - axiss[i]);
				if (axx2 > inputscript.axisMove && axx2 > dif) {
					d = i;
					dif = axx2;
					difS = jj+"_"+aa;
					lastV = axiss[i];
					nowV = axx;
					difJ = jj;
					difA = aa;
				}
				i++;
			}
		}

		// The direction flag is true when the axis moved downward from its baseline; indexes below
		// the mouse count bind a mouse axis, the rest bind a joystick number and axis number.
		if (d!=-1) {
				Debug.Log("CLOG Axis Moved: "+difS+" from: "+lastV+" to: "+nowV+" , dif: "+dif+" , needed: >"+inputscript.axisMove+" , selectedAxis: "+d);
				waitingForInput = false;
				if (d<inputscript.mouseAxiss.Length) {
					S.inputs[waitingInputAction].keys[waitingInputKey].Set(inputscript.mouseAxiss[d], (nowV<lastV));
				} else {
					S.inputs[waitingInputAction].keys[waitingInputKey].Set(difJ, difA, (nowV<lastV));
				}
				UpdControlsScreen();
		}
	}

	/// <summary>
	/// Ignored while another capture is pending. Otherwise it records the target action and slot,
	/// keeps the button selected, and snapshots every mouse and joystick axis as the baseline for
	/// `ScanControls`.
	/// </summary>
	public void PressedControl(int _action, int _key, Button _button) {
		if (waitingForInput)
			return;

		Debug.Log("Action: "+(inputscript.IN)_action+" ("+_action+"), key: "+_key);
		EventSystem.current.SetSelectedGameObject(_button.gameObject);
		waitingForInput = true;
		waitingInputAction = _action;
		waitingInputKey = _key;

		axiss = new float[inputscript.maxJoy*inputscript.maxAxis+inputscript.mouseAxiss.Length];
		int i=3;
		axiss[0] = Input.GetAxis("Mouse X");
		axiss[1] = Input.GetAxis("Mouse Y");
		axiss[2] = Input.GetAxis("Mouse ScrollWheel");
		for (int jj=1; jj<=inputscript.maxJoy; jj++) {
			for (int aa=1; aa<=inputscript.maxAxis; aa++) {
				axiss[i] = Input.GetAxis(jj+"_"+aa);
				i++;
			}
		}
	}

	/// <summary>
	/// Clears every key slot of the action, leaving it unbound, then redraws the rows.
	/// </summary>
	public void PressedNone(int _action) {
		for (int i=0; i<S.inputs[_action].keys.Length; i++)
			S.inputs[_action].keys[i].UnSet();
		UpdControlsScreen();
	}

	/// <summary>
	/// Row objects currently shown in the controls tab; they are destroyed and recreated on every
	/// `UpdControlsScreen`.
	/// </summary>
	public List<controlsKey> keys = new List<controlsKey>();
	public RectTransform controlsTabRect;
	public float controlsTabRectSize;
	public controlsKey keyPrefab;

	/// <summary>
	/// Destroys the old rows, then clones the hidden prefab once per `inputscript.IN` value and
	/// stacks the clones downward. From row 49 on, each row is placed one extra row lower, leaving
	/// a blank row; for example, i=48 sits 48 rows down and i=49 sits 50 rows down. This is why the
	/// panel height adds n+1 rows to the base height.
	/// </summary>
	public void UpdControlsScreen() {
		keyPrefab.gameObject.SetActive(false);
		while (keys.Count>0) {
			if (keys[0] != null)
				Destroy(keys[0].gameObject);
			keys.RemoveAt(0);
		}

		int n = Enum.GetValues(typeof(inputscript.IN)).Length;
		controlsTabRect.sizeDelta = new Vector2(controlsTabRect.sizeDelta.x, controlsTabRectSize+(n+1)*keyPrefab.rect.sizeDelta.y);
		for (int i = 0; i<n; i++) {
			controlsKey c = Instantiate(keyPrefab.gameObject, keyPrefab.transform.position, keyPrefab.transform.rotation, keyPrefab.transform.parent).GetComponent<controlsKey>();
			c.gameObject.SetActive(true);
			c.actionId = i;
			c.rect.anchoredPosition += new Vector2(0, -keyPrefab.rect.sizeDelta.y*((i<49)?i:(i+1)));
			c.UpdText();
			keys.Add(c);
		}
	}

	/// <summary>
	/// Starts wheel-axis capture for one control; `Update` takes the snapshot and completes the
	/// capture on later frames.
	/// </summary>
	public void SetSteer() {
		axis = 0;
		change = true;
	}
	public void SetGas() {
		axis = 1;
		change = true;
	}
	public void SetBrake() {
		axis = 2;
		change = true;
	}
	public void SetClutch() {
		axis = 3;
		change = true;
	}
	public void SetHandBrake() {
		axis = 4;
		change = true;
	}

	/// <summary>
	/// Compares each "Joy" axis with its snapshot; if several moved more than `changeValue`, the
	/// highest-numbered one wins because later matches overwrite `s`. An empty string means nothing
	/// moved enough.
	/// </summary>
	public string GetUsedAxisName() {
		string s = "";
		for (int i=1; i<=joyNum; i++) {
			if (Mathf.Abs(lastValues[i-1] - Input.GetAxis("Joy"+i))>changeValue)
				s = "Joy"+i;
		}
		return s;
	}

	/// <summary>
	/// Restores the default axis name and returns the enable and invert toggles of this control to
	/// their defaults.
	/// </summary>
	public void RCSteer() {
		S.CSSteer = defS.CSSteer;
		tabSteeringWheel.toggles[2].ResetToDefault();
		tabSteeringWheel.toggles[3].ResetToDefault();
		tabSteeringWheel.sliders[0].GetValue();
		tabSteeringWheel.sliders[1].GetValue();
		tabSteeringWheel.sliders[2].GetValue();
		tabSteeringWheel.sliders[3].GetValue();
	}
	public void RCGas() {
		S.CSGas = defS.CSGas;
		tabSteeringWheel.toggles[4].ResetToDefault();
		tabSteeringWheel.toggles[5].ResetToDefault();
		tabSteeringWheel.sliders[4].GetValue();
		tabSteeringWheel.sliders[5].GetValue();
		tabSteeringWheel.sliders[6].GetValue();
	}
	public void RCBrake() {
		S.CSBrake = defS.CSBrake;
		tabSteeringWheel.toggles[6].ResetToDefault();
		tabSteeringWheel.toggles[7].ResetToDefault();
		tabSteeringWheel.sliders[5].GetValue();
		tabSteeringWheel.sliders[6].GetValue();
		tabSteeringWheel.sliders[7].GetValue();
	}
	public void RCClutch() {
		S.CSClutch = defS.CSClutch;
		tabSteeringWheel.toggles[8].ResetToDefault();
		tabSteeringWheel.toggles[9].ResetToDefault();
		tabSteeringWheel.sliders[8].GetValue();
		tabSteeringWheel.sliders[9].GetValue();
		tabSteeringWheel.sliders[10].GetValue();
	}
	public void RCHandBrake() {
		S.CSHandBrake = defS.CSHandBrake;
		tabSteeringWheel.toggles[10].ResetToDefault();
		tabSteeringWheel.toggles[11].ResetToDefault();
		tabSteeringWheel.sliders[9].GetValue();
		tabSteeringWheel.sliders[10].GetValue();
		tabSteeringWheel.sliders[11].GetValue();
	}

	/// <summary>
	/// Sets the default radio folder, updates the field without firing its callback, then rereads
	/// and reapplies all settings.
	/// </summary>
	public void ResetCustomRadioPath() {
		S.SCustomRadioPath = pathscript.path() + "/" + pathscript.customRadioFolder;
		IFCustomRadioPath.SetTextWithoutNotify(S.SCustomRadioPath);
		OnChangedAnything();
	}

	/// <summary>
	/// Callback for the radio path field; empty text falls back to the default folder in the same
	/// way as `RefreshSettings`.
	/// </summary>
	public void ChangedCustomRadioPath() {
		if(IFCustomRadioPath.text == "")
			ResetCustomRadioPath();
		else
			S.SCustomRadioPath = IFCustomRadioPath.text;
		OnChangedAnything();
	}
}
