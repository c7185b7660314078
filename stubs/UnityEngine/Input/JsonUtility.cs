// Stand-in for UnityEngine.JsonUtility (Unity engine): Unity's serializer rules (public and [SerializeField] fields, [Serializable] nested types, arrays, List<T>, enums as numbers, Object references as instanceID) over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly Assembly s_Stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null || (obj is Object uo && uo == null)) return "";
            Type t = obj.GetType();
            if (IsPrimitive(t) || t.IsArray || ElementType(t) != null || typeof(Delegate).IsAssignableFrom(t)) return "{}";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, NewLine = "\n", Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true }))
                WriteObject(w, obj, t, 0);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            object o = FromJson(json, typeof(T));
            return o == null ? default : (T)o;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type.IsAbstract || typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Create(type);
            return ReadRoot(json, target, type);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null || (objectToOverwrite is Object uo && uo == null)) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (objectToOverwrite.GetType().IsValueType) throw new ArgumentException("Cannot overwrite a boxed value type; use FromJson.");
            ReadRoot(json, objectToOverwrite, objectToOverwrite.GetType());
        }

        // ---- which fields and types Unity serializes ----
        static FieldInfo[] Fields(Type t)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(t, out var cached)) return cached;
                var chain = new List<Type>();
                for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
                {
                    if (typeof(Object).IsAssignableFrom(c) && c.Assembly == s_Stubs) break;
                    chain.Insert(0, c);
                }
                var list = new List<FieldInfo>();
                foreach (var c in chain)
                    foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!IsSerializable(f.FieldType, true)) continue;
                        list.Add(f);
                    }
                return s_Fields[t] = list.ToArray();
            }
        }

        static bool IsPrimitive(Type t) => t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr) || t == typeof(string) || t.IsEnum;

        static bool IsComposite(Type t)
        {
            if (IsPrimitive(t) || t.IsArray || t.IsPointer || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0 || (t.IsValueType && t.Assembly == s_Stubs);
        }

        static Type ElementType(Type t) =>
            t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() :
            t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (IsPrimitive(t) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = ElementType(t);
            if (e != null) return allowCollection && IsSerializable(e, false);
            return IsComposite(t);
        }

        static object Create(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- writing ----
        static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
                foreach (var f in Fields(t))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t == typeof(float)) { WriteReal(w, (float)v, ((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { WriteReal(w, (double)v, ((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (t == typeof(char)) { w.WriteNumberValue((int)(char)v); return; }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
                return;
            }
            Type e = ElementType(t);
            if (e != null)
            {
                w.WriteStartArray();
                if (v is IList list) foreach (var item in list) WriteValue(w, item, e, depth);
                w.WriteEndArray();
                return;
            }
            // Past the depth limit of 10, this stub silently writes an empty object, while Unity's
            // serializer also logs a depth-limit warning.
            if (depth > MaxDepth) { w.WriteStartObject(); w.WriteEndObject(); return; }
            WriteObject(w, v ?? Create(t), t, depth);
        }

        static void WriteReal(Utf8JsonWriter w, double d, string text)
        {
            if (double.IsFinite(d)) w.WriteRawValue(text, true);
            else w.WriteStringValue(text);
        }

        // ---- reading ----
        static object ReadRoot(string json, object target, Type type)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                return ReadObject(doc.RootElement, target, type, 0);
            }
        }

        static object ReadObject(JsonElement e, object target, Type t, int depth)
        {
            if (depth > MaxDepth) return target;
            foreach (var f in Fields(t))
                if (e.TryGetProperty(f.Name, out var v))
                    f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target), depth + 1));
            return target;
        }

        static object ReadValue(JsonElement e, Type t, object existing, int depth)
        {
            var inv = CultureInfo.InvariantCulture;
            try
            {
                if (t == typeof(string))
                    return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Number ? e.GetRawText() : existing ?? "";
                if (t == typeof(bool))
                    return e.ValueKind == JsonValueKind.True ? true : e.ValueKind == JsonValueKind.False ? false : e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : existing;
                if (t == typeof(float) || t == typeof(double))
                {
                    double d = e.ValueKind == JsonValueKind.Number ? e.GetDouble() : e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), NumberStyles.Float, inv) : Convert.ToDouble(existing, inv);
                    return t == typeof(float) ? (object)(float)d : d;
                }
                if (t.IsEnum || t.IsPrimitive)
                {
                    Type u = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
                    object n;
                    if (e.ValueKind == JsonValueKind.Number)
                        n = u == typeof(ulong) ? e.GetUInt64() : e.TryGetInt64(out long l) ? l : (long)e.GetDouble();
                    else if (e.ValueKind == JsonValueKind.String && t.IsEnum && !long.TryParse(e.GetString(), out _))
                        return Enum.Parse(t, e.GetString(), true);
                    else if (e.ValueKind == JsonValueKind.String) n = long.Parse(e.GetString(), inv);
                    else return existing;
                    if (u == typeof(char)) return Convert.ToChar(Convert.ToUInt16(n, inv));
                    object c = Convert.ChangeType(n, u, inv);
                    return t.IsEnum ? Enum.ToObject(t, c) : c;
                }
                if (typeof(Object).IsAssignableFrom(t)) return existing;
                Type et = ElementType(t);
                if (et != null)
                {
                    var items = new List<object>();
                    if (e.ValueKind == JsonValueKind.Array)
                        foreach (var item in e.EnumerateArray()) items.Add(ReadValue(item, et, IsComposite(et) ? Create(et) : et.IsValueType ? Activator.CreateInstance(et) : null, depth));
                    if (t.IsArray)
                    {
                        var arr = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                        return arr;
                    }
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var item in items) list.Add(item);
                    return list;
                }
                if (e.ValueKind != JsonValueKind.Object) return existing;
                return ReadObject(e, existing ?? Create(t), t, depth);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidOperationException)
            {
                return existing;
            }
        }
    }
}
