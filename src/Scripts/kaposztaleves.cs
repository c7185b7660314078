/*
 * Lines live in one static buffer capped at maxLines, which any code can append to through
 * WriteToConsole. The text object is rebuilt only when linesChanged is set. FStart wires the input
 * and filter fields, builds the spawn buttons once and pushes the bacon setting. Update toggles
 * the panel, reads typed keys when there is no input field, and refreshes the UI. Commands find
 * their setting by reflection among consoleSettings' public bool fields, so a new bool field
 * becomes a command with no other change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The developer console. openKey (in developer mode) opens and closes it; it lists what was written to it (the
// errors logScript passes on, the answers to commands) and takes typed commands: "<setting> [on|off]" switches or sets
// one of its settings by name, "help" lists them, "clear" empties the list. Typing comes from its input field (whose
// submit calls Command) or, without one, from the keyboard's typed characters while it is open. Its spawn list holds a
// button for each item the save knows (spawnButtonScript); the filter field shows the ones whose name matches, and a
// button spawns its item in front of the player as cheated stuff (which developer mode's X deletes and U buries).
public class kaposztaleves : MonoBehaviour
{
    public static kaposztaleves s;

    /// <summary>
    /// Each public bool field is a command named after the field; fields of other types are ignored
    /// by Settings.
    /// </summary>
    [Serializable]
    public class consoleSettings
    {
        public bool coord;
        public bool stat;
        public bool tanktext;
        public bool kmh;
        public bool visszarakas = true;
        public bool under = true;
        public bool god;
        public bool fly;
        public bool daynight = true;
        public bool bacon;
    }

    public consoleSettings settings = new consoleSettings();
    public bool isOpen;
    public KeyCode openKey = KeyCode.BackQuote;
    public bool onlyInDevMode = true;
    public GameObject consoleObj;
    public Text consoleText;
    public InputField inputField;
    public string typed = "";
    public List<cheatedStuff> cheatedStuffs = new List<cheatedStuff>();
    public List<developerBaconScript> devBacons = new List<developerBaconScript>();
    public spawnButtonScript spawnButtonPrefab;
    public Transform spawnButtonParent;
    public InputField spawnFilter;
    public List<spawnButtonScript> spawnButtons = new List<spawnButtonScript>();

    public const int maxLines = 200;
    /// <summary>
    /// Static and locked on every access, so every writer shares one buffer; linesChanged tells
    /// UpdUI to rebuild the text.
    /// </summary>
    static readonly List<string> lines = new List<string>();
    static bool linesChanged = true;

    void Awake()
    {
        s = this;
    }

    public void FStart()
    {
        isOpen = false;
        typed = "";
        if (inputField != null)
        {
            // Removing before adding keeps a repeated FStart from attaching Command or Filter
            // twice.
            inputField.onSubmit.RemoveListener(Command);
            inputField.onSubmit.AddListener(Command);
        }
        if (spawnFilter != null)
        {
            spawnFilter.onValueChanged.RemoveListener(Filter);
            spawnFilter.onValueChanged.AddListener(Filter);
        }
        MakeSpawnButtons();
        // At start the bacons are shown or hidden, but item outlines are left alone.
        Apply("bacon", false);
        UpdUI();
    }

    void MakeSpawnButtons()
    {
        // Buttons are built only once; without a prefab there is no spawn list.
        if (spawnButtonPrefab == null || spawnButtons.Count > 0) return;
        GameObject[] items = itemdatabase.s.items;
        // Id 0 is skipped, and so are the error item and any prefab with no tosaveitemscript
        // anywhere in it.
        for (int id = 1; id < items.Length; id++)
        {
            if (items[id] == itemdatabase.s.gerror || items[id].GetComponentInChildren<tosaveitemscript>(true) == null) continue;
            spawnButtonScript b = Instantiate(spawnButtonPrefab, spawnButtonParent);
            b.id = id;
            b.text.text = items[id].name;
            b.searchtags.Add(items[id].name);
            // The id cast to itemdatabase.i gives a second search tag, so the filter can match
            // either name.
            b.searchtags.Add(((itemdatabase.i)id).ToString());
            b.button.onClick.AddListener(() => Spawn(b.id));
            spawnButtons.Add(b);
        }
    }

    // What the filter field's change calls: the matching buttons show, with their item's picture.
    public void Filter(string _filter)
    {
        foreach (spawnButtonScript b in spawnButtons)
        {
            bool match = b.MatchFilter(_filter ?? "");
            b.gameObject.SetActive(match);
            // Icons are made only for buttons that show.
            if (match) b.MakeIcon();
        }
    }

    public void Spawn(int _id)
    {
        mainscript.s.Spawn(itemdatabase.s.Item(_id)).AddComponent<cheatedStuff>();
        WriteToConsole("spawned " + itemdatabase.s.Item(_id).name);
    }

    public static void WriteToConsole(string _text)
    {
        lock (lines)
        {
            // Each line of the text becomes its own entry after trailing newlines are trimmed, so
            // "a\nb\n" adds "a" and "b"; null adds one empty line.
            lines.AddRange((_text ?? "").TrimEnd('\n').Split('\n'));
            // The oldest lines go first: with 200 kept and 3 more added, the first 3 are dropped.
            if (lines.Count > maxLines) lines.RemoveRange(0, lines.Count - maxLines);
            linesChanged = true;
        }
    }

    public static string AllText()
    {
        lock (lines)
        {
            return string.Join("\n", lines);
        }
    }

    public bool SomeInputSelected()
    {
        return isOpen || (inputField != null && inputField.isFocused);
    }

    bool CanOpen()
    {
        return !onlyInDevMode || (settingsscript.s != null && settingsscript.s.S.BDevMode);
    }

    void Update()
    {
        // Closing is always allowed and only opening needs CanOpen, so leaving developer mode
        // cannot trap the console open.
        if (Input.GetKeyDown(openKey) && (isOpen || CanOpen()))
        {
            isOpen = !isOpen;
            typed = "";
            if (isOpen && inputField != null) inputField.ActivateInputField();
            // Opening reapplies the current filter, which refreshes the buttons and their icons.
            if (isOpen) Filter(spawnFilter != null ? spawnFilter.text : "");
        }
        else if (isOpen && inputField == null)
        {
            foreach (char c in Input.inputString ?? "")
            {
                if (c == '\b')
                {
                    // Backspace deletes one character and Enter or Return runs the line. The
                    // backquote and other control characters are dropped, so the open key never
                    // lands in the text.
                    if (typed.Length > 0) typed = typed.Substring(0, typed.Length - 1);
                }
                else if (c == '\n' || c == '\r')
                {
                    string line = typed;
                    typed = "";
                    Command(line);
                }
                else if (c != '`' && !char.IsControl(c))
                {
                    typed += c;
                }
            }
        }
        UpdUI();
    }

    void UpdUI()
    {
        if (consoleObj != null && consoleObj.activeSelf != isOpen) consoleObj.SetActive(isOpen);
        if (consoleText != null && linesChanged)
        {
            consoleText.text = AllText();
            linesChanged = false;
        }
    }

    // What the console's submit calls with the typed line.
    public void Command(string _line)
    {
        _line = (_line ?? "").Trim();
        // A blank line does nothing and is not echoed.
        if (_line.Length == 0) return;
        if (inputField != null) inputField.SetTextWithoutNotify("");
        WriteToConsole("> " + _line);
        // The trimmed line is non-empty, so parts has at least one entry.
        string[] parts = _line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        string cmd = parts[0].ToLowerInvariant();
        if (cmd == "help")
        {
            var sb = new System.Text.StringBuilder("commands: help, clear, <setting> [on|off]; settings:");
            foreach (FieldInfo f in Settings()) sb.Append(" " + f.Name + "=" + ((bool)f.GetValue(settings) ? "on" : "off"));
            WriteToConsole(sb.ToString());
            return;
        }
        if (cmd == "clear")
        {
            lock (lines)
            {
                lines.Clear();
                linesChanged = true;
            }
            return;
        }
        FieldInfo field = null;
        foreach (FieldInfo f in Settings())
        {
            // Names compare without case, so "GOD" finds god.
            if (f.Name.Equals(cmd, StringComparison.OrdinalIgnoreCase)) field = f;
        }
        if (field == null)
        {
            WriteToConsole("unknown command: " + parts[0] + " (help lists the commands)");
            return;
        }
        // With no argument the setting flips; on/1/true or off/0/false set it, and anything else
        // is refused with nothing changed. For example, if god is off, "god" turns it on.
        bool value = !(bool)field.GetValue(settings);
        if (parts.Length > 1)
        {
            string a = parts[1].ToLowerInvariant();
            if (a == "on" || a == "1" || a == "true") value = true;
            else if (a == "off" || a == "0" || a == "false") value = false;
            else
            {
                WriteToConsole(field.Name + ": on or off, not " + parts[1]);
                return;
            }
        }
        field.SetValue(settings, value);
        Apply(field.Name, true);
        WriteToConsole(field.Name + " " + (value ? "on" : "off"));
    }

    static List<FieldInfo> Settings()
    {
        var list = new List<FieldInfo>();
        foreach (FieldInfo f in typeof(consoleSettings).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Only bool fields are listed, which keeps the (bool) casts in help and Command valid.
            if (f.FieldType == typeof(bool)) list.Add(f);
        }
        return list;
    }

    // Settings that others read only once: the developer bacons and the items' outlines.
    void Apply(string _setting, bool _items)
    {
        if (_setting != "bacon") return;
        // Destroyed bacons are removed from the list before the others are shown or hidden.
        devBacons.RemoveAll(x => x == null);
        foreach (var b in devBacons) b.Show(settings.bacon);
        if (_items && savedatascript.s != null && savedatascript.s.items != null)
        {
            foreach (var item in savedatascript.s.items.Values)
            {
                if (item != null) item.UpdOutline();
            }
        }
    }
}
