// Stand-in for UnityEngine: PlayerPrefs, JsonUtility, Resources, ResourceRequest.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

    // Kept in memory; Save (and quitting) writes PlayerPrefs.json under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        sealed class FileData { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, float> floats { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                try
                {
                    if (!File.Exists(FilePath)) return values;
                    var d = JsonSerializer.Deserialize<FileData>(File.ReadAllText(FilePath), new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals });
                    foreach (var kv in d.ints ?? new()) values[kv.Key] = kv.Value;
                    foreach (var kv in d.floats ?? new()) values[kv.Key] = kv.Value;
                    foreach (var kv in d.strings ?? new()) values[kv.Key] = kv.Value;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                return values;
            }
        }
        static T Get<T>(string key, T def) => Values.TryGetValue(key, out var v) && v is T t ? t : def;

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save()
        {
            var d = new FileData();
            foreach (var kv in Values)
                switch (kv.Value) { case int i: d.ints[kv.Key] = i; break; case float f: d.floats[kv.Key] = f; break; case string s: d.strings[kv.Key] = s; break; }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals }));
        }
        // Stand-in only: drops the values in memory and reads the file again on next use (as a fresh start of the game).
        public static void Reload() => values = null;
        internal static void SaveIfLoaded() { if (values != null) try { Save(); } catch (IOException e) { Debug.LogWarning("PlayerPrefs not saved: " + e.Message); } }
        internal static void ClearMemory() => values = new Dictionary<string, object>();
    }

    // Unity's JSON rules on System.Text.Json: public fields and [SerializeField] fields, nested [Serializable] types,
    // arrays and lists, enums as numbers, Object references as {"instanceID":n}; properties and dictionaries are skipped.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Compact = Make(false), Pretty = Make(true);
        static JsonSerializerOptions Make(bool indent)
        {
            var o = new JsonSerializerOptions { WriteIndented = indent, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals, MaxDepth = 64 };
            o.Converters.Add(new FieldConverterFactory());
            return o;
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? Pretty : Compact);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            // Any JSON that System.Text.Json can read into the type is accepted here, top-level
            // arrays included, and malformed text throws JsonException. Unity accepts only a JSON
            // object at the top level and reports parse errors as ArgumentException.
            return JsonSerializer.Deserialize(json, type, Compact);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            // Malformed JSON makes JsonDocument.Parse throw JsonException here, where Unity raises
            // ArgumentException for a JSON parse error.
            using var doc = JsonDocument.Parse(json);
            FieldConverter.Populate(doc.RootElement, objectToOverwrite, Compact);
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference))) && IsSerializableType(f.FieldType);

        // What Unity's serializer gives a new component or asset of the game: null serialized arrays, lists, strings and
        // [Serializable] class fields become empty ones (nested up to Unity's depth).
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            if (target == null || depth > 7) return;
            for (var t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    var ft = f.FieldType; var v = f.GetValue(target);
                    if (v == null)
                    {
                        if (ft == typeof(string)) v = "";
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                        else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                            v = Activator.CreateInstance(ft, true);
                        else continue;
                        f.SetValue(target, v);
                    }
                    if (ft.IsClass && ft != typeof(string) && !ft.IsArray && !typeof(Object).IsAssignableFrom(ft) && !(v is IEnumerable)) FillSerializedDefaults(v, depth + 1);
                }
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition || t.IsPointer || t.IsInterface) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        sealed class FieldConverterFactory : JsonConverterFactory
        {
            public override bool CanConvert(Type t) => !t.IsPrimitive && !t.IsEnum && !t.IsArray && t != typeof(string) && !t.IsInterface && !t.IsAbstract
                && t.Assembly != typeof(object).Assembly && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && Nullable.GetUnderlyingType(t) == null;
            public override JsonConverter CreateConverter(Type t, JsonSerializerOptions o) => (JsonConverter)Activator.CreateInstance(typeof(FieldConverter<>).MakeGenericType(t));
        }

        internal static class FieldConverter
        {
            static readonly Dictionary<Type, FieldInfo[]> Cache = new Dictionary<Type, FieldInfo[]>();
            internal static FieldInfo[] Fields(Type t)
            {
                lock (Cache)
                {
                    if (Cache.TryGetValue(t, out var f)) return f;
                    var chain = new List<Type>();
                    for (var x = t; x != null && x != typeof(object) && x != typeof(Object) && x != typeof(ValueType); x = x.BaseType) chain.Insert(0, x);
                    return Cache[t] = chain.SelectMany(x => x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        .Where(fi => IsSerialized(fi) && (fi.DeclaringType.Assembly != typeof(Object).Assembly || fi.IsPublic || fi.IsDefined(typeof(SerializeField)))).ToArray();
                }
            }
            internal static object Populate(JsonElement e, object target, JsonSerializerOptions o)
            {
                if (e.ValueKind != JsonValueKind.Object) return target;
                foreach (var f in Fields(target.GetType()))
                    if (e.TryGetProperty(f.Name, out var v))
                    {
                        try { f.SetValue(target, ReadValue(v, f.FieldType, o)); }
                        catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException || ex is FormatException) { }
                    }
                return target;
            }
            static object ReadValue(JsonElement v, Type t, JsonSerializerOptions o)
            {
                if (typeof(Object).IsAssignableFrom(t))
                    return v.ValueKind == JsonValueKind.Object && v.TryGetProperty("instanceID", out var id) && Object.Live.TryGetValue(id.GetInt32(), out var obj) && t.IsInstanceOfType(obj) ? obj : null;
                if (v.ValueKind == JsonValueKind.Null && t.IsValueType) return Activator.CreateInstance(t);
                if (t.IsArray && v.ValueKind == JsonValueKind.Array)
                {
                    var items = v.EnumerateArray().Select(x => ReadValue(x, t.GetElementType(), o)).ToArray();
                    var a = Array.CreateInstance(t.GetElementType(), items.Length); Array.Copy(items, a, items.Length); return a;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v.ValueKind == JsonValueKind.Array)
                {
                    var l = (IList)Activator.CreateInstance(t);
                    foreach (var x in v.EnumerateArray()) l.Add(ReadValue(x, t.GetGenericArguments()[0], o));
                    return l;
                }
                return v.Deserialize(t, o);
            }
            internal static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            internal static void Write(Utf8JsonWriter w, object value, JsonSerializerOptions o)
            {
                w.WriteStartObject();
                foreach (var f in Fields(value.GetType())) { w.WritePropertyName(f.Name); WriteValue(w, f.FieldType, f.GetValue(value), o); }
                w.WriteEndObject();
            }
            static void WriteValue(Utf8JsonWriter w, Type t, object v, JsonSerializerOptions o)
            {
                var et = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object uo && uo ? uo.GetInstanceID() : 0); w.WriteEndObject(); }
                else if (et != null) { w.WriteStartArray(); if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, et, x, o); w.WriteEndArray(); }
                else if (v == null) { if (t == typeof(string)) w.WriteStringValue(""); else w.WriteNullValue(); }
                else JsonSerializer.Serialize(w, v, t == typeof(object) ? v.GetType() : t, o);
            }
        }

        sealed class FieldConverter<T> : JsonConverter<T>
        {
            public override T Read(ref Utf8JsonReader reader, Type t, JsonSerializerOptions o)
            {
                if (reader.TokenType == JsonTokenType.Null) return default;
                using var doc = JsonDocument.ParseValue(ref reader);
                return (T)FieldConverter.Populate(doc.RootElement, FieldConverter.New(t), o);
            }
            public override void Write(Utf8JsonWriter w, T value, JsonSerializerOptions o) => FieldConverter.Write(w, value, o);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }

    // Answers from a registry that the start or a test fills with Resources.Register (stand-in only).
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string Norm(string p) => (p ?? "").Replace('\\', '/').Trim('/');

        public static void Register(string path, Object asset) => assets[Norm(path)] = asset;
        public static void Unregister(string path) => assets.Remove(Norm(path));
        internal static void Clear() => assets.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => assets.TryGetValue(Norm(path), out var a) && a && systemTypeInstance.IsInstanceOfType(a) ? a : null;
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var p = Norm(path);
            return assets.Where(kv => (p.Length == 0 || kv.Key.Equals(p, StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith(p + "/", StringComparison.OrdinalIgnoreCase)) && kv.Value && systemTypeInstance.IsInstanceOfType(kv.Value)).Select(kv => kv.Value).ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The request is already finished when returned, with its asset set. In Unity a
            // ResourceRequest loads over later frames and is awaited by yielding it.
            var r = new ResourceRequest { m_asset = Load(path, type) };
            r.Complete();
            return r;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Query(typeof(T), true).Cast<T>().ToArray();
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.Query(type, true).ToArray();
        /// <summary>
        /// Empty body, so nothing is freed, whereas Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Returns an operation that is already complete and frees nothing, while in Unity the
        /// unloading runs asynchronously and the operation finishes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}
