// Stand-in for UnityEngine.Input (Unity engine): keys, buttons, axes, mouse and typed text come from the start's commands (Hold, HoldButton, SetAxis, SetMousePosition, TypeString), turned into each frame's answers by BeginFrame.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Replays scripted input instead of reading devices. Hold, HoldButton and SetAxis queue a
    /// value for a count of frames, with int.MaxValue keeping it until cleared, and TypeString
    /// queues text. Each BeginFrame turns these queues into that frame's key, button, axis and
    /// inputString answers, keeping the previous frame's sets for the Down and Up queries; for
    /// example, Hold(key, 3) reads as down for exactly the next three BeginFrame calls.
    /// </summary>
    public static class Input
    {
        static readonly object s_Lock = new object();
        static readonly Dictionary<KeyCode, int> s_HoldKeys = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, int> s_HoldButtons = new Dictionary<string, int>();
        static readonly Dictionary<string, (float value, int frames)> s_SetAxes = new Dictionary<string, (float, int)>();
        static readonly StringBuilder s_Typed = new StringBuilder();
        static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_PrevKeys = new HashSet<KeyCode>();
        static HashSet<string> s_Buttons = new HashSet<string>(), s_PrevButtons = new HashSet<string>();
        static HashSet<string> s_HeldButtons = new HashSet<string>(), s_PrevHeldButtons = new HashSet<string>();
        static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static string s_InputString = "";
        static Vector3 s_MousePosition;

        // Unity's Input Manager: virtual buttons/axes and their keys (negative, positive).
        static readonly Dictionary<string, (KeyCode[] neg, KeyCode[] pos)> s_Virtual = new Dictionary<string, (KeyCode[], KeyCode[])>
        {
            ["Horizontal"] = (new[] { KeyCode.A, KeyCode.LeftArrow }, new[] { KeyCode.D, KeyCode.RightArrow }),
            ["Vertical"] = (new[] { KeyCode.S, KeyCode.DownArrow }, new[] { KeyCode.W, KeyCode.UpArrow }),
            ["Fire1"] = (new KeyCode[0], new[] { KeyCode.LeftControl, KeyCode.Mouse0 }),
            ["Fire2"] = (new KeyCode[0], new[] { KeyCode.LeftAlt, KeyCode.Mouse1 }),
            ["Fire3"] = (new KeyCode[0], new[] { KeyCode.LeftShift, KeyCode.Mouse2 }),
            ["Jump"] = (new KeyCode[0], new[] { KeyCode.Space }),
            ["Submit"] = (new KeyCode[0], new[] { KeyCode.Return, KeyCode.KeypadEnter }),
            ["Cancel"] = (new KeyCode[0], new[] { KeyCode.Escape }),
            ["ArrowUp"] = (new KeyCode[0], new[] { KeyCode.UpArrow }),
            ["ArrowDown"] = (new KeyCode[0], new[] { KeyCode.DownArrow }),
            ["ArrowLeft"] = (new KeyCode[0], new[] { KeyCode.LeftArrow }),
            ["ArrowRight"] = (new KeyCode[0], new[] { KeyCode.RightArrow }),
            ["forward"] = (new KeyCode[0], new[] { KeyCode.W }),
            ["backward"] = (new KeyCode[0], new[] { KeyCode.S }),
            ["left"] = (new KeyCode[0], new[] { KeyCode.A }),
            ["right"] = (new KeyCode[0], new[] { KeyCode.D }),
            ["jump"] = (new KeyCode[0], new[] { KeyCode.Space }),
        };

        // ---- hooks for the frame loop and the start program ----
        public static void BeginFrame()
        {
            lock (s_Lock)
            {
                (s_PrevKeys, s_Keys) = (s_Keys, s_PrevKeys); s_Keys.Clear();
                foreach (var k in new List<KeyCode>(s_HoldKeys.Keys))
                {
                    int n = s_HoldKeys[k];
                    if (n > 0) s_Keys.Add(k);
                    if (n <= 1) s_HoldKeys.Remove(k); else if (n != int.MaxValue) s_HoldKeys[k] = n - 1;
                }
                (s_PrevHeldButtons, s_HeldButtons) = (s_HeldButtons, s_PrevHeldButtons); s_HeldButtons.Clear();
                foreach (var b in new List<string>(s_HoldButtons.Keys))
                {
                    int n = s_HoldButtons[b];
                    if (n > 0) s_HeldButtons.Add(b);
                    if (n <= 1) s_HoldButtons.Remove(b); else if (n != int.MaxValue) s_HoldButtons[b] = n - 1;
                }
                (s_PrevButtons, s_Buttons) = (s_Buttons, s_PrevButtons); s_Buttons.Clear();
                s_Buttons.UnionWith(s_HeldButtons);
                foreach (var kv in s_Virtual)
                    if (AnyHeld(kv.Value.neg) || AnyHeld(kv.Value.pos)) s_Buttons.Add(kv.Key);
                s_Axes = new Dictionary<string, float>();
                foreach (var a in new List<string>(s_SetAxes.Keys))
                {
                    var (v, n) = s_SetAxes[a];
                    if (n > 0) s_Axes[a] = v;
                    if (n <= 1) s_SetAxes.Remove(a); else if (n != int.MaxValue) s_SetAxes[a] = (v, n - 1);
                }
                s_InputString = s_Typed.ToString();
                s_Typed.Clear();
            }
        }

        public static void Hold(KeyCode key, int frames = 1) { lock (s_Lock) { if (frames > 0) s_HoldKeys[key] = frames; else s_HoldKeys.Remove(key); } }
        public static void HoldButton(string name, int frames = 1) { lock (s_Lock) { if (frames > 0) s_HoldButtons[name] = frames; else s_HoldButtons.Remove(name); } }
        public static void SetAxis(string name, float value, int frames = 1) { lock (s_Lock) { if (frames > 0) s_SetAxes[name] = (value, frames); else s_SetAxes.Remove(name); } }
        public static void SetMousePosition(Vector3 position) { lock (s_Lock) s_MousePosition = position; }
        public static void TypeString(string text) { lock (s_Lock) s_Typed.Append(text); }
        public static void EngineReset()
        {
            lock (s_Lock)
            {
                s_HoldKeys.Clear(); s_HoldButtons.Clear(); s_SetAxes.Clear(); s_Typed.Clear();
                s_Keys.Clear(); s_PrevKeys.Clear(); s_Buttons.Clear(); s_PrevButtons.Clear(); s_HeldButtons.Clear(); s_PrevHeldButtons.Clear();
                s_Axes = new Dictionary<string, float>(); s_InputString = ""; s_MousePosition = default;
            }
        }

        static bool AnyHeld(KeyCode[] keys) { foreach (var k in keys) if (s_Keys.Contains(k)) return true; return false; }

        // ---- Unity's API ----
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_PrevKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_Keys.Contains(key) && s_PrevKeys.Contains(key);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));

        /// <summary>
        /// Unity throws for a button name that is not set up; here such a name just gives false.
        /// </summary>
        public static bool GetButton(string buttonName) => s_Buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => s_Buttons.Contains(buttonName) && !s_PrevButtons.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !s_Buttons.Contains(buttonName) && s_PrevButtons.Contains(buttonName);

        /// <summary>
        /// Unity smooths Horizontal and Vertical toward their target over time and throws for an
        /// axis that is not set up. Here a virtual axis answers -1, 0 or 1 at once, with both sides
        /// held giving 0, and an unknown name gives 0.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (axisName != null && s_Axes.TryGetValue(axisName, out float v)) return v;
            if (axisName != null && s_Virtual.TryGetValue(axisName, out var m)) return (AnyHeld(m.pos) ? 1f : 0f) - (AnyHeld(m.neg) ? 1f : 0f);
            if (axisName != null && s_HeldButtons.Contains(axisName)) return 1f;
            return 0f;
        }
        /// <summary>
        /// Identical to GetAxis here, whereas in Unity only this form skips smoothing.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        /// <summary>
        /// Unity's ResetInputAxes also reports every key and button as released for a frame; here
        /// only the axes clear, including queued SetAxis values, and held keys stay down.
        /// </summary>
        public static void ResetInputAxes() { lock (s_Lock) { s_Axes = new Dictionary<string, float>(); s_SetAxes.Clear(); } }

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => s_MousePosition;
        /// <summary>
        /// Reads an axis named "Mouse ScrollWheel", so it changes only through SetAxis, never from
        /// a real wheel.
        /// </summary>
        public static Vector2 mouseScrollDelta => new Vector2(0f, GetAxis("Mouse ScrollWheel"));
        /// <summary>
        /// Always true here, whereas Unity reports whether a mouse is detected.
        /// </summary>
        public static bool mousePresent => true;

        public static bool anyKey => s_Keys.Count > 0 || s_HeldButtons.Count > 0;
        public static bool anyKeyDown
        {
            get
            {
                foreach (var k in s_Keys) if (!s_PrevKeys.Contains(k)) return true;
                foreach (var b in s_HeldButtons) if (!s_PrevHeldButtons.Contains(b)) return true;
                return false;
            }
        }
        public static string inputString => s_InputString;

        // Unity's key names for the string forms (Input.GetKey("a"), "left shift", "[1]", "mouse 0", ...).
        static Dictionary<string, KeyCode> s_Names;
        static KeyCode KeyFromName(string name)
        {
            if (s_Names == null)
            {
                var d = new Dictionary<string, KeyCode>();
                for (char c = 'a'; c <= 'z'; c++) d[c.ToString()] = KeyCode.A + (c - 'a');
                for (int i = 0; i <= 9; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d["[" + i + "]"] = KeyCode.Keypad0 + i; }
                for (int i = 1; i <= 15; i++) d["f" + i] = KeyCode.F1 + (i - 1);
                string[] sym = { "!", "\"", "#", "$", "%", "&", "'", "(", ")", "*", "+", ",", "-", ".", "/" };
                for (int i = 0; i < sym.Length; i++) d[sym[i]] = KeyCode.Exclaim + i;
                foreach (var (n, k) in new (string, KeyCode)[] {
                    (":", KeyCode.Colon), (";", KeyCode.Semicolon), ("<", KeyCode.Less), ("=", KeyCode.Equals), (">", KeyCode.Greater), ("?", KeyCode.Question), ("@", KeyCode.At),
                    ("[", KeyCode.LeftBracket), ("\\", KeyCode.Backslash), ("]", KeyCode.RightBracket), ("^", KeyCode.Caret), ("_", KeyCode.Underscore), ("`", KeyCode.BackQuote),
                    ("{", KeyCode.LeftCurlyBracket), ("|", KeyCode.Pipe), ("}", KeyCode.RightCurlyBracket), ("~", KeyCode.Tilde),
                    ("[.]", KeyCode.KeypadPeriod), ("[/]", KeyCode.KeypadDivide), ("[*]", KeyCode.KeypadMultiply), ("[-]", KeyCode.KeypadMinus), ("[+]", KeyCode.KeypadPlus),
                    ("equals", KeyCode.KeypadEquals), ("enter", KeyCode.KeypadEnter), ("up", KeyCode.UpArrow), ("down", KeyCode.DownArrow), ("right", KeyCode.RightArrow), ("left", KeyCode.LeftArrow),
                    ("insert", KeyCode.Insert), ("home", KeyCode.Home), ("end", KeyCode.End), ("page up", KeyCode.PageUp), ("page down", KeyCode.PageDown),
                    ("backspace", KeyCode.Backspace), ("tab", KeyCode.Tab), ("clear", KeyCode.Clear), ("return", KeyCode.Return), ("pause", KeyCode.Pause), ("escape", KeyCode.Escape),
                    ("space", KeyCode.Space), ("delete", KeyCode.Delete), ("numlock", KeyCode.Numlock), ("caps lock", KeyCode.CapsLock), ("scroll lock", KeyCode.ScrollLock),
                    ("right shift", KeyCode.RightShift), ("left shift", KeyCode.LeftShift), ("right ctrl", KeyCode.RightControl), ("left ctrl", KeyCode.LeftControl),
                    ("right alt", KeyCode.RightAlt), ("left alt", KeyCode.LeftAlt), ("right cmd", KeyCode.RightCommand), ("left cmd", KeyCode.LeftCommand),
                    ("left super", KeyCode.LeftWindows), ("right super", KeyCode.RightWindows), ("alt gr", KeyCode.AltGr), ("help", KeyCode.Help), ("print", KeyCode.Print),
                    ("sys req", KeyCode.SysReq), ("break", KeyCode.Break), ("menu", KeyCode.Menu) })
                    d[n] = k;
                for (int i = 0; i <= 6; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
                for (int i = 0; i < 20; i++)
                {
                    d["joystick button " + i] = KeyCode.JoystickButton0 + i;
                    for (int j = 1; j <= 8; j++) d["joystick " + j + " button " + i] = KeyCode.Joystick1Button0 + (j - 1) * 20 + i;
                }
                s_Names = d;
            }
            if (name != null && s_Names.TryGetValue(name, out var key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
