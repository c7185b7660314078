// Stand-in for UnityEngine.PlayerPrefs (Unity engine): int/float/string values kept in a JSON file "prefs.json" under Application.persistentDataPath, written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps values in memory, reloaded whenever Application.persistentDataPath changes, and
    /// rewrites the whole file through a temporary file and a move, where Unity uses the platform's
    /// own storage. Nothing here ever throws PlayerPrefsException.
    /// </summary>
    public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

    public class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Values;
        static string s_Path;

        public static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (s_Values != null && s_Path == path) return s_Values;
                s_Path = path;
                s_Values = new Dictionary<string, object>();
                // A file that cannot be read or parsed only logs a warning and leaves the values
                // empty, so the next change writes over that file.
                try
                {
                    if (File.Exists(path))
                    {
                        using var doc = JsonDocument.Parse(File.ReadAllText(path));
                        foreach (var p in doc.RootElement.EnumerateObject())
                        {
                            foreach (var t in p.Value.EnumerateObject())
                            {
                                if (t.Name == "int") s_Values[p.Name] = t.Value.GetInt32();
                                else if (t.Name == "float") s_Values[p.Name] = t.Value.ValueKind == JsonValueKind.String ? float.Parse(t.Value.GetString(), System.Globalization.CultureInfo.InvariantCulture) : t.Value.GetSingle();
                                else if (t.Name == "string") s_Values[p.Name] = t.Value.GetString() ?? "";
                            }
                        }
                    }
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message); }
                return s_Values;
            }
        }

        static void Write()
        {
            string path = s_Path ?? FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (var kv in s_Values)
                {
                    w.WriteStartObject(kv.Key);
                    switch (kv.Value)
                    {
                        case int i: w.WriteNumber("int", i); break;
                        case float f when float.IsFinite(f): w.WriteNumber("float", f); break;
                        case float f: w.WriteString("float", f.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); break;
                        default: w.WriteString("string", (string)kv.Value); break;
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            string tmp = path + ".tmp";
            File.WriteAllBytes(tmp, ms.ToArray());
            File.Move(tmp, path, true);
        }

        static void Set(string key, object value) { lock (s_Lock) { Values[key ?? ""] = value; Write(); } }
        static T Get<T>(string key, T defaultValue) { lock (s_Lock) return key != null && Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static int GetInt(string key) => Get(key, 0);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static bool HasKey(string key) { lock (s_Lock) return key != null && Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) { if (key != null && Values.Remove(key)) Write(); } }
        public static void DeleteAll() { lock (s_Lock) { Values.Clear(); Write(); } }
        public static void Save() { lock (s_Lock) { _ = Values; Write(); } }
    }
}
