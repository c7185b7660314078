/*
 * Runs the save and load screen: it lists the saves found in one folder, shows details of the
 * selected one, and writes, loads or deletes saves. Each save is up to three files sharing a name
 * between a prefix and an extension: data, properties and a JPG thumbnail. The file named
 * autosaveName is kept apart from the paged list. Open resolves the folder, rereads the files into
 * savereference entries and redraws. Each user action changes CurrentTopLeft, CurrentSelected or
 * selected and ends in RefreshScreen, which rebuilds the buttons from that state. Data and
 * properties go through one BinaryFormatter whose SaveBinder limits which types a file may name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using TMPro;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using static ls;
using UnityEngine.UI;

public class newSaveScreenScript: MonoBehaviour {
	/// <summary>
	/// Save files live in this subfolder of pathscript.path(). RefreshPath falls back to
	/// pathscript.path() itself when the folder can't be made.
	/// </summary>
	string savefoldername = "Saves";
	
	/// <summary>
	/// A save is found by these prefix/extension pairs: the text between a data file's prefix and
	/// extension is the save's name, and its properties and thumbnail files are looked up by that
	/// same name.
	/// </summary>
	string saveDataPreName = "TLDsaveData_";
	string saveDataFormat = ".tlds";
	
	string savePropertiesPreName = "TLDsaveProp_";
	string savePropertiesFormat = ".tldsp";
	
	string thumbnailPreName = "TLDsaveThumb_";
	string thumbnailFormat = ".jpg";
	/// <summary>
	/// A data file with exactly this name goes to AutoSaveReference instead of the paged list.
	/// </summary>
	[HideInInspector] public string autosaveName = "autosave";
	
	public int lastRandomCantSaveText = -1;
	
	public TextMeshProUGUI TextMapName;
	
	public TextMeshProUGUI TextCantSave;
	public bool cantSave;
	
	public TMP_InputField TextScreenshotPath;
	
	/// <summary>
	/// ReadFiles cuts each thumbnail sprite at this fixed size from the loaded image, so the sprite
	/// rect assumes the stored JPG is at least 320 by 180.
	/// </summary>
	public const int saveThumbnailWidth = 320;
	public const int saveThumbnailHeight = 180;
	public Sprite spriteNoImage;
	
	public GameObject GSaved;
	
	public GameObject[] ButtonGameObjects;
	public Image[] ButtonImages;
	public Image[] ButtonSelections;
	public TextMeshProUGUI[] ButtonNameTexts;
	
	public GameObject ButtonAutoSaveGameObject;
	public Image ButtonAutoSaveImage;
	public Image ButtonAutoSaveSelection;
	public TextMeshProUGUI ButtonAutoSaveText;
	
	public GameObject ButtonSave;
	public GameObject ButtonSaveYesNo;
	
	public GameObject ButtonLoad;
	public GameObject ButtonLoadYesNo;
	
	public GameObject ButtonDelete;
	public GameObject ButtonDeleteYesNo;
	
	public GameObject ButtonLoadLast;
	public GameObject ButtonLoadLastYesNo;

	public GameObject ButtonUp;
	public GameObject ButtonDown;
	
	public GameObject ButtonUpFast;
	public GameObject ButtonDownFast;
	
	public GameObject ButtonUpJump;
	public GameObject ButtonDownJump;
	
	public TextMeshProUGUI TextPage;
	public TextMeshProUGUI TextCount;
	
	public GameObject TextInfoObj;
	public TMP_InputField TextInfoName;
	public TMP_InputField TextInfoDate;
	public TMP_InputField TextInfoSeed;
	public TMP_InputField TextInfoDriven;
	public TMP_InputField TextInfoVersion;
	
	public Color ColorUnSelected;
	public Color ColorSelected;
	public Color ColorDefSaveName;
	public Color ColorLastSaveName;
	
	[Serializable]
	public class savereference {
		public string name;
		public Sprite sprite;
		public bool lastSave;
		public savereference(string _name, Sprite _sprite, bool _lastSave) {
			name = _name;
			sprite = _sprite;
			lastSave = _lastSave;
		}
	}
	
	public GameObject InputFieldSaveNameObj;
	public TMP_InputField InputFieldSaveName;
	public TextMeshProUGUI TextSaveNameInput;
	
	/// <summary>
	/// Scrolling moves CurrentTopLeft by scrollStep, and ClampCurrentTopLeft rounds it down to a
	/// multiple of scrollStep. savePerPage sets the page count and the fast-scroll distance.
	/// </summary>
	int scrollStep = 2;
	int savePerPage = 6;
	
	public List<savereference> LSaveReferences = new List<savereference>();
	
	/// <summary>
	/// Saving, loading and reading properties all share this formatter, and its binder decides
	/// which types a file may ask for.
	/// </summary>
	BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new SaveBinder() };
	
	string path;
	string currentDate;
	
	/// <summary>
	/// CurrentTopLeft is the index into LSaveReferences of the first visible slot, so slot i maps
	/// to CurrentTopLeft+i. CurrentSelected is an absolute index into the same list.
	/// </summary>
	int CurrentTopLeft = 0;
	int CurrentSelected = 0;
	/// <summary>
	/// True when the autosave button, not a list slot, is the selection. Load and delete then use
	/// AutoSaveReference.
	/// </summary>
	bool BautoSaveSelected = false;
	
	float scrollWheel = 0;
	
	public bool selected = false;
	
	bool hasAutoSave;
	
	/// <summary>
	/// Counts listed saves without the autosave. ReadFiles sets it, and paging and slot visibility
	/// use it.
	/// </summary>
	public int saveCount = 0;
	int savePageCount;
	
	bool inMainMenu;
	
	/// <summary>
	/// SelectSlot sets this so that the next name-field check, caused by filling the field from
	/// code, doesn't clear the selection.
	/// </summary>
	bool inputNoChange;
	
	public savereference AutoSaveReference;
	
	private int lastInputNameLength = 0;
	
	void Start() {
		lastRandomCantSaveText = -1;
	}
	
	/// <summary>
	/// Sets path with a trailing slash, since every file name here is appended straight to it. If
	/// the Saves folder is missing and can't be created, saves go directly into pathscript.path().
	/// </summary>
	public void RefreshPath() {
		Debug.Log("newsavescreenscript Refresh Path()");
		path = pathscript.path()+"/"+savefoldername+"/";
		if(!Directory.Exists(path)) {
			Debug.Log("CLOG Save Folder Doesn't Exist, Trying To Create");
			try {
				Directory.CreateDirectory(path);
				Debug.Log("CLOG Save Folder Created");
			}
			catch {
				path = pathscript.path()+"/";
				Debug.Log("CLOG Failed To Create Save Folder");
			}
		}
		else {
			Debug.Log("CLOG Save Folder Exists");
		}
		Debug.Log("CLOG Save Path: "+path);
	}
	
	/// <summary>
	/// Must run before the screen is used. It sets path and inMainMenu, fills the name field with a
	/// yy_MM_dd_HHmm timestamp as the default name, and rereads the folder.
	/// </summary>
	public void Open() {
		RefreshPath();
		TextScreenshotPath.text = l.g(w.m3dscreenshot)+":\n"+pathscript.path()+"/Screenshots";
		this.gameObject.SetActive(true);
		selected = false;
		inMainMenu = DataFromMenuScript.s.mainmenu;
		currentDate = System.DateTime.Now.ToString("yy_MM_dd_HHmm");
		InputFieldSaveName.text = currentDate;
		
		BautoSaveSelected = false;
		
		ReadFiles();
		RefreshScreen();
	}
	
	void Update() {
		scrollWheel = Input.GetAxis("Mouse ScrollWheel");
		if (scrollWheel > 0) {
			Scroll(true);
		}
		else if (scrollWheel < 0) {
			Scroll(false);
		}
		
		// Cancel first drops a selection and clears the name field. Only a Cancel with nothing
		// selected closes the screen.
		if (Input.GetButtonDown("Cancel")) {
			if (selected) {
				selected = false;
				InputFieldSaveName.text = "";
				RefreshScreen();
			}
			else {
				PressedBack();
			}
		}
		
		// The name field is checked on any frame where its length changed or it has focus. Typing
		// a new name therefore clears the selection through OnRefreshSaveNameInput.
		if (InputFieldSaveName.text.Length != lastInputNameLength || InputFieldSaveName.isFocused) {
			OnRefreshSaveNameInput();
		}
		lastInputNameLength = InputFieldSaveName.text.Length;
	}
	
	/// <summary>
	/// Moves by scrollStep only while the matching CanScroll check holds, and RefreshScreen clamps
	/// the result afterwards.
	/// </summary>
	public void Scroll(bool up) {
		if (up) {
			if (CanScrollUp()) {
				CurrentTopLeft += (-scrollStep);
			}
		}
		else {
			if (CanScrollDown()) {
				CurrentTopLeft += scrollStep;
			}
		}
		RefreshScreen();
	}
	/// <summary>
	/// Jumping down sets CurrentTopLeft past the end and lets ClampCurrentTopLeft pull it back.
	/// With 11 saves it becomes 11, then 11-5=6, which is already a multiple of 2.
	/// </summary>
	public void ScrollJump(bool up) {
		if (up) {
			CurrentTopLeft = 0;
		}
		else {
			CurrentTopLeft = saveCount;
		}
		RefreshScreen();
	}
	/// <summary>
	/// Moves one page rounded down to whole scroll steps, (6/2)*2 = 6 with the current sizes.
	/// RefreshScreen clamps results below zero or past the end.
	/// </summary>
	public void ScrollFast(bool up) {
		if (up) {
			CurrentTopLeft += (-(savePerPage/scrollStep)*scrollStep);
		}
		else {
			CurrentTopLeft += ((savePerPage/scrollStep)*scrollStep);
		}
		RefreshScreen();
	}
	
	/// <summary>
	/// A negative i selects the autosave; otherwise i is a visible slot and becomes an absolute
	/// index. The name field is filled with the save's name, inputNoChange swallows the change this
	/// makes, and the properties are read for the info panel before the redraw.
	/// </summary>
	public void SelectSlot(int i) {
		selected = true;
		if (i < 0) {
			BautoSaveSelected = true;
			InputFieldSaveName.text = AutoSaveReference.name;
		}
		else {
			BautoSaveSelected = false;
			CurrentSelected = CurrentTopLeft+i;
			InputFieldSaveName.text = LSaveReferences[CurrentSelected].name;
		}
		
		inputNoChange = true;
		ReadSaveProperties(InputFieldSaveName.text);
		RefreshScreen();
	}
	
	public saveproperties tempProperties;
	public savepropertiesdisplay tempPropertiesDisplay;
	
	/// <summary>
	/// Fills tempPropertiesDisplay with text for the info panel. Any exception on the way, such as
	/// a missing file, a type the binder refuses or an unset map, leaves every field as "-"
	/// instead.
	/// </summary>
	public void ReadSaveProperties(string _name) {
		tempProperties = null;
		try {
			fileStream = new FileStream(path+savePropertiesPreName+_name+savePropertiesFormat, FileMode.Open);
			tempProperties = (saveproperties)binaryFormatter.Deserialize(fileStream);
			fileStream.Close();

			tempPropertiesDisplay.date = tempProperties.date;
			tempPropertiesDisplay.seed = tempProperties.seed.ToString() ?? "";
			// The distance is padded to four digits: 57 becomes "0057 km".
			tempPropertiesDisplay.driven = string.Format("{0:0000} km", tempProperties.driven);
			tempPropertiesDisplay.startCar = tempProperties.startCar.ToString() ?? "";
			tempPropertiesDisplay.currentCar = tempProperties.currentCar.ToString() ?? "";
			tempPropertiesDisplay.version = "v"+tempProperties.version;
			tempPropertiesDisplay.mapName = tempProperties.map.map.mapName;
		}
		catch {
			tempPropertiesDisplay.date = "-";
			tempPropertiesDisplay.seed = "-";
			tempPropertiesDisplay.driven = "-";
			tempPropertiesDisplay.startCar = "-";
			tempPropertiesDisplay.currentCar = "-";
			tempPropertiesDisplay.version = "-";
			tempPropertiesDisplay.mapName = "-";
		}
	}
	
	/// <summary>
	/// From the main menu, loading needs no confirmation. In game, this closes the other
	/// confirmations and shows the load yes/no pair.
	/// </summary>
	public void PressedLoad() {
		if (inMainMenu) {
			PressedLoadYes();
		}
		else {
			PressedDeleteNo();
			PressedSaveNo();
			PressedLoadLastNo();
			
			ButtonLoad.SetActive(false);
			ButtonLoadYesNo.SetActive(true);
		}
	}
	/// <summary>
	/// Takes a full file path, not a save name, and doesn't read the file here. It records the path
	/// and the load flag in DataFromMenuScript and starts the scene load. A connected client
	/// disconnects first; a host stays connected.
	/// </summary>
	public void Load(string _name) {
		if (File.Exists(_name)) {
			Debug.Log("CLOG Load: "+_name);
			if (!syncScript.IsHost() && syncScript.IsConnected()) {
				syncScript.Disconnect();
			}
			DataFromMenuScript.s.ResetStuff();
			DataFromMenuScript.s.SetLoad(true);
			DataFromMenuScript.s.savefilename = _name;
			
			menuhandler.s.LoadScene();
		}
		else {
			Debug.Log("CLOG Load Failed (File Doesn't Exist): "+_name);
		}
	}
	
	/// <summary>
	/// Deserializes a data file into savedatascript.s.data. Because of the as cast, a root object
	/// that isn't savedata leaves data null, and FixLoadStuff still runs.
	/// </summary>
	public void ReadSave(string _name) {
		if (File.Exists(_name)) {
			Debug.Log("CLOG ReadSave: "+_name);
			fileStream = new FileStream(_name, FileMode.Open);
			savedatascript.s.data = binaryFormatter.Deserialize(fileStream) as savedata;
			fileStream.Close();
			savedatascript.s.FixLoadStuff();
		}
		else {
			Debug.Log("CLOG ReadSave Failed (File Doesn't Exist): "+_name);
		}
	}
	/// <summary>
	/// Keeps letters, digits, punctuation, separators, symbols and whitespace, and drops control
	/// characters. Characters in other categories, such as the surrogate halves of an emoji, are
	/// removed, so the file name can differ from what was typed.
	/// </summary>
	public static string UnFuckStringBecauseItIsFuckedByDefault(string _input) {
		return new string(_input.Where(c => !char.IsControl(c) && (char.IsLetterOrDigit(c) || char.IsPunctuation(c) || char.IsSeparator(c) || char.IsSymbol(c) || char.IsWhiteSpace(c))).ToArray());
	}
	
	/// <summary>
	/// If a data file with the filtered name already exists, the save button becomes a yes/no
	/// overwrite prompt; otherwise the save happens at once. Filtering the prefix together with the
	/// name leaves the prefix as it is, since letters and the underscore pass the filter.
	/// </summary>
	public void PressedSave() {
		PressedDeleteNo();
		PressedLoadNo();
		PressedLoadLastNo();
		
		string fuckedString = UnFuckStringBecauseItIsFuckedByDefault(saveDataPreName+TextSaveNameInput.text);
		tempString = path+fuckedString+saveDataFormat;
		if (File.Exists(tempString)) {
			ButtonSave.SetActive(false);
			ButtonSaveYesNo.SetActive(true);
		}
		else {
			SaveAndRefresh();
		}
	}
	
	/// <summary>
	/// After writing, this rereads the folder and finds the new save by savedName, the filtered
	/// name that Save stored.
	/// </summary>
	public void SaveAndRefresh() {
		Debug.Log("CLOG PressedSave");
		Save(mainscript.s.menuBackGroundSaveSprite, TextSaveNameInput.text);
		
		ReadFiles();
		
		selected = false;
		for (int i = 0; i < LSaveReferences.Count; i++) {
			if (LSaveReferences[i].name == savedName) {
				// Selects in place when the save is among the first savePerPage-1 visible slots.
				// Otherwise it becomes the top-left slot, which RefreshScreen may still round
				// down, while CurrentSelected keeps the absolute index.
				if (i >= CurrentTopLeft && i < CurrentTopLeft+(savePerPage-1)) {
					SelectSlot(i-CurrentTopLeft);
				}
				else {
					CurrentTopLeft = i;
					SelectSlot(0);
				}
				break;
			}
		}
		// RefreshScreen hides GSaved and sets the save button, so showing the notice and hiding
		// the save button must come after it.
		RefreshScreen();
		GSaved.SetActive(true);
		ButtonSave.SetActive(false);
	}
	
	public void PressedLoadNo() {
		ButtonLoad.SetActive(true);
		ButtonLoadYesNo.SetActive(false);
		RefreshScreen();
	}
	public void PressedLoadYes() {
		if (BautoSaveSelected) {
			Load(path+saveDataPreName+AutoSaveReference.name+saveDataFormat);
		}
		else {
			Load(path+saveDataPreName+LSaveReferences[CurrentSelected].name+saveDataFormat);
		}
	}
	
	public void PressedSaveNo() {
		ButtonSave.SetActive(true);
		ButtonSaveYesNo.SetActive(false);
		RefreshScreen();
	}
	
	public void PressedSaveYes() {
		SaveAndRefresh();
	}
	
	public void PressedDeleteNo() {
		ButtonDelete.SetActive(true);
		ButtonDeleteYesNo.SetActive(false);
		RefreshScreen();
	}
	/// <summary>
	/// Deletes whichever of the three files exist for the selection. It then clears the name field
	/// and rereads the folder, so the list and count match the disk.
	/// </summary>
	public void PressedDeleteYes() {
		ButtonDelete.SetActive(true);
		ButtonDeleteYesNo.SetActive(false);
		selected = false;
		if (BautoSaveSelected) {
			tempStringThumb = path+thumbnailPreName+AutoSaveReference.name+thumbnailFormat;
			tempStringProperties = path+savePropertiesPreName+AutoSaveReference.name+savePropertiesFormat;
			tempStringData = path+saveDataPreName+AutoSaveReference.name+saveDataFormat;
		}
		else {
			tempStringThumb = path+thumbnailPreName+LSaveReferences[CurrentSelected].name+thumbnailFormat;
			tempStringProperties = path+savePropertiesPreName+LSaveReferences[CurrentSelected].name+savePropertiesFormat;
			tempStringData = path+saveDataPreName+LSaveReferences[CurrentSelected].name+saveDataFormat;
		}
		
		if (File.Exists(tempStringThumb)) {
			File.Delete(tempStringThumb);
		}
		if (File.Exists(tempStringProperties)) {
			File.Delete(tempStringProperties);
		}
		if (File.Exists(tempStringData)) {
			File.Delete(tempStringData);
		}
		InputFieldSaveName.text = "";
		Refresh();
	}
	
	public void PressedDelete() {
		PressedLoadNo();
		PressedSaveNo();
		PressedLoadLastNo();
		
		ButtonDelete.SetActive(false);
		ButtonDeleteYesNo.SetActive(true);
	}
	
	/// <summary>
	/// Closing resets the scroll and the selection, so the next Open starts at the top.
	/// </summary>
	public void PressedBack() {
		this.gameObject.SetActive(false);
		
		selected = false;
		CurrentTopLeft = 0;
	}
	
	/// <summary>
	/// Redraws the whole screen from the current fields. CurrentTopLeft is clamped first because
	/// the slot mapping and scroll buttons depend on it. Every confirmation pair is hidden, so a
	/// prompt shown before a redraw disappears with it.
	/// </summary>
	public void RefreshScreen() {
		ClampCurrentTopLeft();
		
		ButtonSaveYesNo.SetActive(false);
		ButtonLoadYesNo.SetActive(false);
		ButtonDeleteYesNo.SetActive(false);
		ButtonLoadLastYesNo.SetActive(false);
		
		TextCantSave.gameObject.SetActive(false);
		cantSave = false;
		
		// Saving is blocked while a player exists and is sleeping. The message itself appears only
		// in the save branch at the end.
		if (mainscript.s != null) {
			if (mainscript.s.player != null) {
				if (mainscript.s.sleeping) {
					cantSave = true;
					TextCantSave.text = l.g(w.cantSave) + "\n" + l.g(w.whileSleeping);
				}
			}
		}

		ButtonLoadLast.SetActive(CanContinue());
		
		GSaved.SetActive(false);
		
		// Only slots that map to a save are filled. The others keep their old content and are
		// hidden further down by the saveCount check.
		for (int i = 0; i < ButtonImages.Length; i++) {
			if (CurrentTopLeft+i < LSaveReferences.Count) {
				ButtonImages[i].sprite = LSaveReferences[CurrentTopLeft+i].sprite;
				ButtonNameTexts[i].text = LSaveReferences[CurrentTopLeft+i].name;
				ButtonNameTexts[i].color = (LSaveReferences[CurrentTopLeft+i].lastSave ? ColorLastSaveName : ColorDefSaveName);
			}
		}
		
		if (AutoSaveReference == null) {
			ButtonAutoSaveGameObject.SetActive(false);
		}
		else {
			ButtonAutoSaveGameObject.SetActive(true);
			ButtonAutoSaveImage.sprite = AutoSaveReference.sprite;
			ButtonAutoSaveText.text = AutoSaveReference.name;
			ButtonAutoSaveText.color = (AutoSaveReference.lastSave ? ColorLastSaveName : ColorDefSaveName);
		}
		
		// Pages round up, and the current page is the top-left index divided by savePerPage. For
		// example, 11 saves give 11/6=1 plus 1 for the remainder, so 2 pages, and top-left 6 shows
		// page 2.
		savePageCount = (saveCount/savePerPage);
		if ((saveCount % savePerPage) != 0) { savePageCount++; }
		TextPage.text = l.g(w.mpage)+": "+((CurrentTopLeft / savePerPage) + 1).ToString()+"/"+(savePageCount).ToString();
		
		
		if (selected) {
			TextInfoObj.gameObject.SetActive(true);
			ButtonLoad.SetActive(true);
			ButtonDelete.SetActive(true);
			
			if (BautoSaveSelected) {
				TextInfoName.text = l.g(w.mname)+": "+AutoSaveReference.name;
				TextInfoDate.text = l.g(w.mdate)+": "+tempPropertiesDisplay.date;
				TextInfoSeed.text = l.g(w.mseed)+": "+tempPropertiesDisplay.seed;
				TextInfoDriven.text = l.g(w.mdriven)+": "+tempPropertiesDisplay.driven;
				TextInfoVersion.text = l.g(w.mversion)+": "+tempPropertiesDisplay.version;
				TextMapName.text = tempPropertiesDisplay.mapName;
				
				ButtonAutoSaveSelection.color = ColorSelected;
				for (int i = 0; i < ButtonSelections.Length; i++) {
					ButtonSelections[i].color = ColorUnSelected;
				}
			}
			else {
				TextInfoName.text = l.g(w.mname)+": "+LSaveReferences[CurrentSelected].name;
				TextInfoDate.text = l.g(w.mdate)+": "+tempPropertiesDisplay.date;
				TextInfoSeed.text = l.g(w.mseed)+": "+tempPropertiesDisplay.seed;
				TextInfoDriven.text = l.g(w.mdriven)+": "+tempPropertiesDisplay.driven;
				TextInfoVersion.text = l.g(w.mversion)+": "+tempPropertiesDisplay.version;
				TextMapName.text = tempPropertiesDisplay.mapName;
				
				ButtonAutoSaveSelection.color = ColorUnSelected;
				for (int i = 0; i < ButtonSelections.Length; i++) {
					ButtonSelections[i].color = (i == CurrentSelected - CurrentTopLeft ? ColorSelected : ColorUnSelected);
				}
			}
		}
		else {
			ButtonLoad.SetActive(false);
			ButtonDelete.SetActive(false);
			
			TextInfoObj.gameObject.SetActive(false);
			
			ButtonAutoSaveSelection.color = ColorUnSelected;
			for (int i = 0; i < ButtonSelections.Length; i++) {
				ButtonSelections[i].color = ColorUnSelected;
			}
		}
		
		if (CanScrollUp()) {
			ButtonUp.SetActive(true);
			ButtonUpFast.SetActive(true);
			ButtonUpJump.SetActive(true);
		}
		else {
			ButtonUp.SetActive(false);
			ButtonUpFast.SetActive(false);
			ButtonUpJump.SetActive(false);
		}
		if (CanScrollDown()) {
			ButtonDown.SetActive(true);
			ButtonDownFast.SetActive(true);
			ButtonDownJump.SetActive(true);
		}
		else {
			ButtonDown.SetActive(false);
			ButtonDownFast.SetActive(false);
			ButtonDownJump.SetActive(false);
		}
		for (int i = 0; i < ButtonGameObjects.Length; i++) {
			ButtonGameObjects[i].SetActive(CurrentTopLeft+i < saveCount);
		}
		
		// && binds tighter than ||, so the save controls hide in the main menu, when mainscript.s
		// reports died, or whenever the autosave is selected.
		if (inMainMenu || (mainscript.s != null && mainscript.s.died || BautoSaveSelected)) {
			ButtonSave.SetActive(false);
			InputFieldSaveNameObj.SetActive(false);
		}
		else {
			if (cantSave) {
				ButtonSave.SetActive(false);
				TextCantSave.gameObject.SetActive(true);
			}
			else {
				ButtonSave.SetActive(CanSave());
				InputFieldSaveNameObj.gameObject.SetActive(true);
			}
		}
	}
	
	public bool CanScrollUp() {
		return CurrentTopLeft > 0;
	}
	/// <summary>
	/// True while saves lie past the visible page. With 11 saves, top-left 4 gives 10&lt;11 (true)
	/// and top-left 6 gives 12&lt;11 (false).
	/// </summary>
	public bool CanScrollDown() {
		return CurrentTopLeft+savePerPage < saveCount;
	}

	public bool CanSave() {
		return (TextSaveNameInput.text.Length > 0);
	}
	/// <summary>
	/// The flag is reset on the skip, so exactly one call after SelectSlot is ignored.
	/// </summary>
	public void OnRefreshSaveNameInput() {
		if (inputNoChange) {
			inputNoChange = false;
			return;
		}
		RefreshScreen();
		selected = false;
	}
	
	/// <summary>
	/// First destroys the old thumbnail sprites, except the shared spriteNoImage, then drops the
	/// references. It then rebuilds the list from path in the order Directory.GetFiles returns.
	/// </summary>
	public void ReadFiles() {
		while(LSaveReferences.Count > 0) {
			if (LSaveReferences[0].sprite != spriteNoImage) {
				Destroy(LSaveReferences[0].sprite);
			}
			LSaveReferences.RemoveAt(0);
		}
		if (AutoSaveReference != null && AutoSaveReference.sprite != null) {
			Destroy(AutoSaveReference.sprite);
		}
		AutoSaveReference = null;
		LSaveReferences.Clear();
		
		string[] files = Directory.GetFiles(path);
		foreach(string file in files) {
			// Any file whose path contains both the data prefix and the data extension counts as a
			// save.
			if (file.Contains(saveDataPreName) && file.Contains(saveDataFormat)) {
				// Cuts out the name between prefix and extension, assuming the returned path
				// starts with path. For path+"TLDsaveData_abc.tlds" it starts at path.Length+12
				// and drops 5 characters of extension, leaving "abc".
				tempStringName = file.Substring(path.Length+saveDataPreName.Length, file.Length-saveDataFormat.Length-path.Length-saveDataPreName.Length);
				
				tempPath = path+thumbnailPreName+tempStringName+thumbnailFormat;
				
				if (File.Exists(tempPath)) {
					var bytes = File.ReadAllBytes(tempPath);
					// LoadImage resizes the empty texture to the JPG's own size before the
					// fixed-size sprite is cut from it.
					Texture2D tex = new Texture2D(0, 0);
					tex.LoadImage(bytes);
					tempSprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, saveThumbnailWidth, saveThumbnailHeight), new Vector2(0.5f, 0.5f));
				}
				else {
					tempSprite = null;
				}
				
				if (tempStringName == autosaveName) {
					// The autosave stays out of LSaveReferences, so saveCount and paging ignore
					// it.
					AutoSaveReference = new savereference(tempStringName, tempSprite != null ? tempSprite : spriteNoImage, tempStringName == mainscript.GetLastSaveName());
				}
				else {
					LSaveReferences.Add(new savereference(tempStringName, tempSprite != null ? tempSprite : spriteNoImage, tempStringName == mainscript.GetLastSaveName()));
				}
			}
		}
		saveCount = LSaveReferences.Count;
		TextCount.text = l.g(w.mcount)+": "+saveCount.ToString();
	}
	
	string savedName;
	/// <summary>
	/// Writes the properties file, then the data file, then the thumbnail, all under the filtered
	/// name. RefreshProperties runs before the properties are serialized and SaveToData before the
	/// data is. The last-save path, version and name are recorded before the thumbnail, so a
	/// thumbnail failure, which is only logged, leaves them in place.
	/// </summary>
	public void Save(Texture2D _thumbnail, string _text) {
		RefreshPath();
		savedName = UnFuckStringBecauseItIsFuckedByDefault(_text);
		
		savedatascript.s.RefreshProperties();
		fileStream = new FileStream(path+savePropertiesPreName+savedName+savePropertiesFormat, FileMode.Create);
		binaryFormatter.Serialize(fileStream, savedatascript.s.properties);
		fileStream.Close();
		
		savedatascript.s.SaveToData();
		
		fileStream = new FileStream(path+saveDataPreName+savedName+saveDataFormat, FileMode.Create);
		binaryFormatter.Serialize(fileStream, savedatascript.s.data);
		fileStream.Close();
		
		mainscript.SetLastSavePath(path+saveDataPreName+savedName+saveDataFormat, Application.version);
		mainscript.SetLastSaveName(savedName);
		savedatascript.s.PostSave();

		try {
			File.WriteAllBytes(path+thumbnailPreName+savedName+thumbnailFormat, _thumbnail.EncodeToJPG());
		  Debug.Log("CLOG Screenshot saved: "+path+thumbnailPreName+savedName+thumbnailFormat);
		}
		catch {
			Debug.Log("CLOG Failed To Save Screenshot: "+path+thumbnailPreName+savedName+thumbnailFormat);
		}
	}
	
	/// <summary>
	/// Caps the top-left at saveCount-(savePerPage-1), rounds it down to a multiple of scrollStep,
	/// then floors it at 0. With 10 saves, 9 becomes 5 then 4; with 3 saves, the cap gives -2,
	/// which stays -2 after rounding and becomes 0.
	/// </summary>
	public void ClampCurrentTopLeft() {
		if (CurrentTopLeft > saveCount-(savePerPage-1)) {
			CurrentTopLeft = saveCount-(savePerPage-1);
		}
		CurrentTopLeft = (CurrentTopLeft/scrollStep)*scrollStep;
		if (CurrentTopLeft < 0) {
			CurrentTopLeft = 0;
		}
	}
	
	public void Refresh() {
		ReadFiles();
		RefreshScreen();
	}
	
	/// <summary>
	/// Continue needs the recorded last save to come from the running Application.version and its
	/// file to still exist.
	/// </summary>
	public bool CanContinue() {
		return (mainscript.GetLastSaveVersion() == Application.version && File.Exists(mainscript.GetLastSavePath()));
	}
	/// <summary>
	/// In game, the confirmation appears only if CanContinue still holds. PressedLoadLastNo
	/// re-shows the button first, and the next line hides it again.
	/// </summary>
	public void PressedLoadLast() {
		if (inMainMenu) {
			PressedLoadLastYes();
		}
		else {
			PressedDeleteNo();
			PressedLoadNo();
			PressedLoadLastNo();
			
			ButtonLoadLast.SetActive(false);
			ButtonLoadLastYesNo.SetActive(CanContinue());
		}
	}
	public void PressedLoadLastNo() {
		ButtonLoadLast.SetActive(CanContinue());
		ButtonLoadLastYesNo.SetActive(false);
	}
	
	public void PressedLoadLastYes() {
		if (CanContinue()) {
			Load(mainscript.GetLastSavePath());
		}
	}
	
	string tempString;
	string tempStringThumb;
	string tempStringProperties;
	string tempStringData;
	string tempStringName;
	public Sprite tempSprite;
	public string tempPath;
	FileStream fileStream;
}

// A save file names the types to make: only the game's own, and the numbers and dictionaries that hold them.
class SaveBinder : SerializationBinder {
	/// <summary>
	/// These are the generic definitions a save may use: Dictionary, its KeyValuePair entries, and
	/// the generic type behind the default int comparer, which a serialized Dictionary can carry.
	/// </summary>
	static readonly Type[] collections = { typeof(Dictionary<,>), typeof(KeyValuePair<,>), EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition() };
	/// <summary>
	/// Resolves the name in the named assembly. Unknown or disallowed types throw
	/// SerializationException, which aborts the whole deserialization.
	/// </summary>
	public override Type BindToType(string assemblyName, string typeName) {
		Type type = Type.GetType(typeName+", "+assemblyName);
		if (type == null || !Allowed(type)) {
			throw new SerializationException("A save can't hold "+typeName);
		}
		return type;
	}
	/// <summary>
	/// Checks recursively. Arrays are judged by their element type, generics pass only when the
	/// definition is listed and every type argument passes, and other types only if primitive or
	/// from savedata's assembly. So Dictionary&lt;int, T[]&gt; with T from that assembly passes,
	/// while List&lt;int&gt; fails because List&lt;&gt; isn't listed.
	/// </summary>
	static bool Allowed(Type type) {
		if (type.IsArray) {
			return Allowed(type.GetElementType());
		}
		if (type.IsGenericType) {
			return collections.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(Allowed);
		}
		return type.Assembly == typeof(savedata).Assembly || type.IsPrimitive;
	}
}
