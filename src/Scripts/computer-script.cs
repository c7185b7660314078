/*
 * Emulates an in-game text computer whose character grid is filmed by a detached camera into a
 * RenderTexture shown on a connected display. Start claims a free camera spot in the shared
 * mainscript.s.computerPos list and blanks the grid; OnDestroy gives it back. Update blinks the
 * cursor and, once Use has supplied an input that reports usingComputer, routes keys to either the
 * note player or InputRead. Enter hands the current row to HitEnter, which stores numbered program
 * lines or runs list, run and music. All writes pass through CursorLimits and UpdScreenText to
 * keep the cursor inside the grid and refresh the UI text.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class computerscript : MonoBehaviour {
    /// <summary>
    /// Command words; HitEnter matches a whole lowercased line against these names with Enum.Parse.
    /// </summary>
    public enum keywords { run, list, music }
    /// <summary>
    /// Stored program: line number to statement text, kept sorted so list and run walk it in
    /// ascending order.
    /// </summary>
    public SortedDictionary<int, string> program = new SortedDictionary<int, string>();

    /// <summary>
    /// Row index used when picking the offscreen camera position in Start.
    /// </summary>
    public int computerCategory;

    public float resolution;
    public RenderTexture defRenderTexture;

    public Camera cam;
    public Transform Canv;
    public MeshRenderer ScreenQuad;
    /// <summary>
    /// This computer's own render target, built from defRenderTexture's settings and released in
    /// OnDestroy.
    /// </summary>
    public RenderTexture output;

    public displayscript display;
    public bool connected;
    public bool ON;

    /// <summary>
    /// Camera position claimed in mainscript.s.computerPos; the same value is removed again on
    /// destroy.
    /// </summary>
    Vector2 pos;
    public inputscript input;

    public int xSize;
    public int ySize;
    /// <summary>
    /// Screen grid stored row-major: cell (x, y) lives at x + y * xSize.
    /// </summary>
    public char[] screenText;
    public Text ScreenText;
    public Vector2 CursorPos;
    /// <summary>
    /// Pixel offset per character cell, used to place the cursor image.
    /// </summary>
    public Vector2 CursorPosM;
    public GameObject Cursor;
    public RectTransform CursorRect;
    float lastCursorSwitched;

    /// <summary>
    /// Last submitted row, trimmed and lowercased.
    /// </summary>
    public string line;


    public float musicVolume;
    /// <summary>
    /// Probability, 0 to 1, that a held note gets a random detune on a given frame.
    /// </summary>
    public float pitchDifferenceChance;
    public float pitchDifference;
    public AudioClip musicClip;
    public UnityEngine.Audio.AudioMixerGroup musicGroup;

    public bool musicMode;
    /// <summary>
    /// One looping AudioSource per sounding note, keyed by its nominal pitch ratio; replaced with
    /// an empty dictionary on entering music mode.
    /// </summary>
    public Dictionary<float, AudioSource> sounds;
    /// <summary>
    /// Octave 4 plays the clip at its own pitch; octave changes keep it between 0 and 9.
    /// </summary>
    public int musicSelectedOctave;

    void Start() {
        // Each computer renders into a separate texture created from the template, so screens
        // never draw into each other.
        output = new RenderTexture(defRenderTexture);
        output.Create();
        cam.targetTexture = output;
        pos = Vector2.zero;
        int i = 0;
        // Searches for a free spot. (0,0) is tried first, then (i·resolution·0.2,
        // computerCategory·resolution·0.2) for i = 0, 1, 2 and so on. With resolution 100 and
        // category 1 that gives (0,20), (20,20), (40,20).
        while (mainscript.s.computerPos.Contains(pos)) {
            pos = new Vector3(i * resolution * 0.2f, computerCategory * resolution * 0.2f);
            i++;
        }
        // Registering the spot keeps later computers from choosing it.
        mainscript.s.computerPos.Add(pos);
        // Camera and canvas are detached so they stay at that spot with a fixed orientation while
        // the computer object moves.
        cam.transform.parent = null;
        cam.transform.position = pos;
        cam.transform.rotation = Quaternion.Euler(0, 0, 0);
        Canv.parent = null;
        // The canvas stays hidden until Turned shows it.
        Canv.gameObject.SetActive(false);

        // The grid starts as all spaces.
        screenText = new char[xSize * ySize];
        for(int j = 0; j < screenText.Length; j++) {
            screenText[j] = ' ';
        }
    }

    /// <summary>
    /// Camera and canvas are no longer children after Start, so they are destroyed here explicitly,
    /// along with freeing the texture and the position slot.
    /// </summary>
    void OnDestroy() {
        if (mainscript.s.computerPos.Contains(pos))
            mainscript.s.computerPos.Remove(pos);
        if (output != null)
            output.Release();
        if (cam != null)
            Destroy(cam.gameObject);
        if (Canv != null)
            Destroy(Canv.gameObject);
        // Skipped while the scene is unloading.
        if (gameObject.scene.isLoaded && mainscript.s.player != null) {
            mainscript.s.player.s3d.Upd();
        }
    }

    public void Turn() {
        if (ON)
            TurnOff();
        else
            TurnOn();
    }

    /// <summary>
    /// Silences notes, hides canvas and camera and updates the display through Turned, then blanks
    /// the grid and homes the cursor.
    /// </summary>
    public void TurnOff() {
        StopAllNote();
        ON = false;
        Turned();
        for (int i = 0; i < screenText.Length; i++) {
            screenText[i] = ' ';
        }
        CursorPos.x = 0;
        CursorPos.y = 0;
    }

    /// <summary>
    /// musicMode is cleared so each session starts in text mode; "Ready." is written before the
    /// canvas is shown.
    /// </summary>
    public void TurnOn() {
        ON = true;
        musicMode = false;
        WriteLn("Ready.");
        Turned();
    }

    /// <summary>
    /// Reconnects the current display so it receives the render texture when on and null when off.
    /// </summary>
    public void Turned() {
        Canv.gameObject.SetActive(ON);
        cam.enabled = ON;
        Connect(display);
    }

    public void Connect(displayscript _display) {
        // Any earlier display is released first; a null argument leaves the computer disconnected.
        Disconnect();
        if (_display == null)
            return;
        display = _display;
        if (ON)
            display.Connect(this, output);
        else
            display.Connect(this, null);
        connected = true;
    }

    public void Disconnect() {
        // The display is only told to drop its input while that input is this computer's texture;
        // while off it was given null, so this check does not pass then.
        if (display != null && display.input == output)
            display.Disconnect();
        display = null;
        connected = false;
    }

    /// <summary>
    /// Sets who operates the computer; Update reads keys only while this input is set.
    /// </summary>
    public void Use(inputscript _input) {
        input = _input;
    }

    void Update () {
        // Toggles the cursor every 0.35 s; in music mode the blinking stops and the cursor keeps
        // its last state.
        if (Time.time - lastCursorSwitched >= 0.35f && !musicMode) {
            lastCursorSwitched = Time.time;
            Cursor.SetActive(!Cursor.activeSelf);
        }
        // Places the cursor cell by cell, rows running downward: with CursorPosM (10, 20) and
        // CursorPos (3, 2) it sits at (30, -40).
        CursorRect.anchoredPosition = new Vector2(CursorPos.x * CursorPosM.x, -CursorPos.y * CursorPosM.y);
        
        // Keys are read only while a user is set through Use and that input says it is using the
        // computer.
        if (input == null)
            return;
        if (!input.usingComputer)
            return;

        // Letter keys play natural notes and number keys the sharps, laid out like a piano. Each
        // frame every key either starts or sustains its note, or stops it when released. Both y
        // and z play note 9.
        if (musicMode) {
            if (Input.GetKey("q")) {
                PlayNote(0, musicSelectedOctave);
            }else{
                StopNote(0, musicSelectedOctave);
            }
            if (Input.GetKey("2")) {
                PlayNote(1, musicSelectedOctave);
            } else {
                StopNote(1, musicSelectedOctave);
            }
            if (Input.GetKey("w")) {
                PlayNote(2, musicSelectedOctave);
            } else {
                StopNote(2, musicSelectedOctave);
            }
            if (Input.GetKey("3")) {
                PlayNote(3, musicSelectedOctave);
            } else {
                StopNote(3, musicSelectedOctave);
            }
            if (Input.GetKey("e")) {
                PlayNote(4, musicSelectedOctave);
            } else {
                StopNote(4, musicSelectedOctave);
            }
            if (Input.GetKey("r")) {
                PlayNote(5, musicSelectedOctave);
            } else {
                StopNote(5, musicSelectedOctave);
            }
            if (Input.GetKey("5")) {
                PlayNote(6, musicSelectedOctave);
            } else {
                StopNote(6, musicSelectedOctave);
            }
            if (Input.GetKey("t")) {
                PlayNote(7, musicSelectedOctave);
            } else {
                StopNote(7, musicSelectedOctave);
            }
            if (Input.GetKey("6")) {
                PlayNote(8, musicSelectedOctave);
            } else {
                StopNote(8, musicSelectedOctave);
            }
            if (Input.GetKey("y") || Input.GetKey("z")) {
                PlayNote(9, musicSelectedOctave);
            } else {
                StopNote(9, musicSelectedOctave);
            }
            if (Input.GetKey("7")) {
                PlayNote(10, musicSelectedOctave);
            } else {
                StopNote(10, musicSelectedOctave);
            }
            if (Input.GetKey("u")) {
                PlayNote(11, musicSelectedOctave);
            } else {
                StopNote(11, musicSelectedOctave);
            }
            // Keys i, 9, o, 0 and p continue into the next octave, covering its first five
            // semitones.
            if (Input.GetKey("i")) {
                PlayNote(0, musicSelectedOctave + 1);
            } else {
                StopNote(0, musicSelectedOctave + 1);
            }
            if (Input.GetKey("9")) {
                PlayNote(1, musicSelectedOctave + 1);
            } else {
                StopNote(1, musicSelectedOctave + 1);
            }
            if (Input.GetKey("o")) {
                PlayNote(2, musicSelectedOctave + 1);
            } else {
                StopNote(2, musicSelectedOctave + 1);
            }
            if (Input.GetKey("0")) {
                PlayNote(3, musicSelectedOctave + 1);
            } else {
                StopNote(3, musicSelectedOctave + 1);
            }
            if (Input.GetKey("p")) {
                PlayNote(4, musicSelectedOctave + 1);
            } else {
                StopNote(4, musicSelectedOctave + 1);
            }
            // Notes are stopped first because held notes are keyed by pitch in the old octave,
            // which StopNote would no longer compute after the change.
            if (Input.GetKeyDown("a")) {
                StopAllNote();
                // The octave is clamped to the range 0 to 9.
                musicSelectedOctave = Mathf.Clamp(musicSelectedOctave -= 1, 0, 9);
                WriteLn("Octave: " + musicSelectedOctave.ToString());
            }
            if (Input.GetKeyDown("s")) {
                StopAllNote();
                musicSelectedOctave = Mathf.Clamp(musicSelectedOctave += 1, 0, 9);
                WriteLn("Octave: " + musicSelectedOctave.ToString());
            }
            // X returns to text mode and prints the prompt after a blank row.
            if (Input.GetKeyDown("x")) {
                musicMode = false;
                WriteLn2("Ready.");
            }
        }else{
            InputRead();
        }
    }

    /// <summary>
    /// Applies typed characters from Input.inputString to the grid at the cursor, then moves the
    /// cursor for arrow-key flags from the input.
    /// </summary>
    public void InputRead() {
        // On a frame with a new key press, every character typed this frame is applied. While keys
        // are only held, just spaces and backspaces in inputString are applied.
        if (Input.anyKeyDown) {
            for (int i = 0; i < Input.inputString.Length; i++) {
                switch (Input.inputString[i]) {
                    // Backspace steps back and clamps before blanking. At column 0 it wraps to the
                    // last cell of the previous row, or stays at 0 on the top row.
                    case (char)8:
                        CursorPos.x--;
                        CursorLimits();
                        screenText[(int)(CursorPos.x + CursorPos.y * xSize)] = ' ';
                        break;
                    // Carriage return and line feed both submit the current row.
                    case '\r':
                        HitEnter();
                        break;
                    case '\n':
                        HitEnter();
                        break;
                    default:
                        screenText[(int)(CursorPos.x + CursorPos.y * xSize)] = Input.inputString[i];
                        CursorPos.x++;
                        break;
                }
                // Clamping after each character wraps past the last column to the next row and
                // scrolls when passing the bottom row.
                CursorLimits();
            }
            UpdScreenText();
        } else if(Input.anyKey) {
            for (int i = 0; i < Input.inputString.Length; i++) {
                if (Input.inputString[i] == ' ') {
                    screenText[(int)(CursorPos.x + CursorPos.y * xSize)] = Input.inputString[i];
                    CursorPos.x++;
                    CursorLimits();
                }
                if (Input.inputString[i] == (char)8) {
                    CursorPos.x--;
                    CursorLimits();
                    screenText[(int)(CursorPos.x + CursorPos.y * xSize)] = ' ';
                }
            }
            UpdScreenText();
        }
        // Arrow flags move the cursor one cell and show it at once, so the move is visible despite
        // blinking.
        if (input.keyup) {
            CursorPos.y--;
            Cursor.SetActive(true);
        }else if (input.keydown) {
            CursorPos.y++;
            Cursor.SetActive(true);
        }else if (input.keyleft) {
            CursorPos.x--;
            Cursor.SetActive(true);
        }else if (input.keyright) {
            CursorPos.x++;
            Cursor.SetActive(true);
        }
    }

    /// <summary>
    /// Reads the cursor's row as a command and moves to the next row. It then either stores a
    /// numbered program line or runs a keyword; any exception falls back to WriteProgram.
    /// </summary>
    public void HitEnter() {
        // The row is read from its first cell for xSize - 1 characters: with xSize 40 on row 2, i
        // is 80, j is 119, and 39 characters are taken.
        int i = (int)(CursorPos.y * xSize);
        int j = (int)(xSize - 1 + CursorPos.y * xSize);
        line = new string(screenText, i, j - i);
        line = line.Trim(' ');
        line = line.ToLower();
        // The cursor moves to the next row before the command runs, so its output appears under
        // the typed line.
        CursorPos.y++;
        CursorPos.x = 0;
        // Mods are notified of every submitted line, empty ones included, before it is
        // interpreted.
        mainscript.CallModEvent(this, "ComputerHitEnterWithCommand:" + line);
        try {
            if (line.Length > 0) {
                // A leading digit makes the line a program line rather than a command.
                if (isNumber(line[0])) {
                    WriteProgram();
                } else {
                    // Any word that is not a keyword name makes Enum.Parse throw, which lands in
                    // the catch below.
                    keywords key = (keywords)Enum.Parse(typeof(keywords), line);
                    if(key == keywords.list) {
                        StartCoroutine(cmdlist());
                    } else if (key == keywords.run) {
                        StartCoroutine(cmdrun());
                    } else if(key == keywords.music) {
                        // Entering music mode starts with an empty note table and octave 4.
                        sounds = new Dictionary<float, AudioSource>();
                        musicMode = true;
                        musicSelectedOctave = 4;
                        WriteLn("Started music mode");
                        WriteLn("Play: qwerty...");
                        WriteLn("Higher octave: S");
                        WriteLn("Lower octave: A");
                        WriteLn("Exit music mode: X");
                        WriteLn("Octave: " + musicSelectedOctave.ToString());
                    }
                }
            }
        } catch {
            // For an unknown word, WriteProgram finds no leading digits and prints a syntax error.
            WriteProgram();
        }
        // Echoes the interpreted line to the Unity console.
        print(line);
    }

    /// <summary>
    /// Stores, replaces or deletes a numbered program line taken from line.
    /// </summary>
    void WriteProgram() {
        int code;
        int i = 0;
        while (i < line.Length && i < 4 && isNumber(line[i])) {
            i++;
        }
        if (i > 0) { 
            if (int.TryParse(line.Substring(0, i), out code)) {
                if (program.ContainsKey(code))
                    program.Remove(code);
                string text = line.Substring(i);
                if (text.Length > 0)
                    program.Add(code, text.Trim(' '));
            } else {
                WriteLn2("?Syntax  Error");
            }
        } else {
            WriteLn2("?Syntax  Error");
        }
    }
    /// <summary>
    /// Accepts the ASCII digits 0 to 9 only.
    /// </summary>
    bool isNumber(char c) {
        return c == '0' || c == '1' || c == '2' || c == '3' || c == '4' || c == '5' || c == '6' || c == '7' || c == '8' || c == '9';
    }
    /// <summary>
    /// Prints stored lines in ascending line-number order, one every 0.05 s, then "Ready." after a
    /// blank row.
    /// </summary>
    IEnumerator cmdlist() {
        foreach (var i in program) {
            WriteLn(i.Key + " " + i.Value);
            yield return new WaitForSeconds(0.05f);
        }
        WriteLn2("Ready.");
    }


    /// <summary>
    /// Passes each stored statement, in line order and 0.01 s apart, to execute; statements it does
    /// not recognise produce no output.
    /// </summary>
    IEnumerator cmdrun() {
        foreach (var i in program.Keys) {
            execute(program[i]);
            yield return new WaitForSeconds(0.01f);
        }
        WriteLn2("Ready.");
    }

    /// <summary>
    /// Destroys every note source; does nothing while sounds is still null, before music mode has
    /// been entered.
    /// </summary>
    public void StopAllNote() {
        if (sounds != null && sounds.Count > 0) {
            foreach(KeyValuePair<float, AudioSource> s in sounds)
                Destroy(s.Value);
            sounds.Clear();
        }
    }

    void StopNote(int note, int octave) {
        // Equal-tempered ratio relative to note 0 of octave 4: note 9 in octave 4 gives 2^(9/12) ≈
        // 1.68, and note 0 in octave 5 gives 2. PlayNote uses the same formula, so the key matches
        // the source it created.
        float pitch = Mathf.Pow(2, (note + (octave - 4) * 12) / 12f);
        if (sounds.ContainsKey(pitch)) {
            Destroy(sounds[pitch]);
            sounds.Remove(pitch);
        }
    }

    /// <summary>
    /// Creates a looping, fully 3D AudioSource on the first press of a pitch and reuses it while
    /// the key is held.
    /// </summary>
    void PlayNote(int note, int octave) {
        float pitch = Mathf.Pow(2, (note + (octave - 4) * 12) / 12f);
        if (!sounds.ContainsKey(pitch)) {
            AudioSource src = this.gameObject.AddComponent<AudioSource>();
            src.volume = musicVolume;
            src.clip = musicClip;
            src.loop = true;
            src.spatialBlend = 1;
            src.outputAudioMixerGroup = musicGroup;
            sounds.Add(pitch, src);
        }
        // Each frame a held key re-rolls its detune. With probability pitchDifferenceChance the
        // pitch is offset by a uniform amount within ±pitchDifference/2; otherwise it is exact.
        sounds[pitch].pitch = pitch + (UnityEngine.Random.Range(0.0f, 1.0f) < pitchDifferenceChance ? UnityEngine.Random.Range(-pitchDifference * 0.5f, pitchDifference * 0.5f) : 0.0f);
        if (!sounds[pitch].isPlaying)
            sounds[pitch].Play();
    }

    /// <summary>
    /// Any statement containing "print" outputs everything from its sixth character on, so "print
    /// hi" writes " hi". The return value tells whether the statement was handled.
    /// </summary>
    public bool execute(string lin) {
        if (lin.Contains("print")) {
            WriteLn(lin.Substring(5));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves down a row before writing, so after a WriteLn, which already ended its line, one empty
    /// row is left above the text.
    /// </summary>
    public void WriteLn2(string _text) {
        CursorPos.x = 0;
        CursorPos.y++;
        CursorLimits();
        WriteLn(_text);
    }

    /// <summary>
    /// Leaves the cursor at the start of the next row without clamping; if that row is past the
    /// bottom, the scroll happens on the next write or refresh.
    /// </summary>
    public void WriteLn(string _text) {
        Write(_text);
        CursorPos.x = 0;
        CursorPos.y++;
    }

    public void Write(string _text) {
        for (int i = 0; i < _text.Length; i++) {
            // Clamping before each character wraps and scrolls just before a cell is written, so
            // text longer than a row continues on the next one.
            CursorLimits();
            screenText[(int)CursorPos.x + (int)CursorPos.y * xSize] = _text[i];
            CursorPos.x++;
        }
        UpdScreenText();
        // Mods are told about every written string after the screen has been refreshed.
        mainscript.CallModEvent(this, "ComputerPostWrite:" + _text);
    }

    /// <summary>
    /// If the column goes below 0, it wraps to the end of the previous row, or stops at 0 on the
    /// top row. If it passes the last column, it wraps to the start of the next row. A row past the
    /// bottom clamps to the last row and scrolls once; a negative row clamps to 0.
    /// </summary>
    public void CursorLimits() {
        if(CursorPos.x < 0) {
            if (CursorPos.y > 0) {
                CursorPos.x = xSize - 1;
                CursorPos.y--;
            } else {
                CursorPos.x = 0;
            }
        } else if (CursorPos.x > xSize - 1) {
            CursorPos.x = 0;
            CursorPos.y++;
        }
        if(CursorPos.y > ySize - 1) {
            CursorPos.y = ySize - 1;
            ScrollDown();
        } else if (CursorPos.y < 0) {
            CursorPos.y = 0;
        }
    }

    /// <summary>
    /// Clamps the cursor, then rebuilds the whole UI string from the grid, one row of xSize
    /// characters per line.
    /// </summary>
    public void UpdScreenText() {
        CursorLimits();
        ScreenText.text = "";
        for (int i = 0; i < ySize; i++) {
            for(int j = 0; j < xSize; j++) {
                ScreenText.text += screenText[j + i * xSize].ToString();
            }
            ScreenText.text += "\n";
        }
    }

    /// <summary>
    /// Shifts every row up by one, dropping the top row and blanking the bottom one; the cursor is
    /// not moved.
    /// </summary>
    public void ScrollDown() {
        for(int i = 0; i < ySize - 1; i++) {
            for (int j = 0; j < xSize; j++) {
                screenText[j + i * xSize] = screenText[j + (i + 1) * xSize];
            }
        }
        for (int j = 0; j < xSize; j++) {
            screenText[j + (ySize - 1) * xSize] = ' ';
        }
    }
}
