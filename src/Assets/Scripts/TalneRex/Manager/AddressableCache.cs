/*
 * LoadAsset looks in _assets first, then asks ReadDataFile for a JSON file under _dataRoot, and
 * last starts an Addressables request whose completion fills the cache and counts _loadingCount
 * down. ReadDataFile builds a fresh ScriptableObject and lets JsonUtility fill its plain fields.
 * It then fills Dictionary fields and a records array by parsing the same text with
 * System.Text.Json. Loads that succeed either way are stored in _assets by address, so a later
 * request for the same address and type returns at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using TalneRex.Data;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Object = UnityEngine.Object;

namespace TalneRex.Manager
{
    /// <summary>
    /// Loads assets by address and keeps them, calling back once an asset is ready (with null when it is missing).
    /// An address with a JSON data file in the shipped data folder (address plus ".json") is read from it at once;
    /// any other goes through Addressables and comes back on a later frame.
    /// </summary>
    public class AddressableCache
    {
        public const string DataFolder = "Data";
        public const string DataExtension = ".json";

        public static AddressableCache _instance;
        public static AddressableCache Instance => _instance ?? (_instance = new AddressableCache());

        /// <summary>
        /// Defaults to a Data folder beside the program's base directory; changing DataRoot affects
        /// only later file reads, not assets already in _assets.
        /// </summary>
        public string _dataRoot = Path.Combine(AppContext.BaseDirectory, DataFolder);
        public Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        /// <summary>
        /// Counts Addressables requests begun but not completed; cache hits and file reads never
        /// touch it.
        /// </summary>
        public int _loadingCount;

        public string DataRoot { get => _dataRoot; set => _dataRoot = value; }
        public bool Loading => _loadingCount > 0;

        public bool LoadAsset<T>(string inPath, Action<Object> inCallback) where T : Object
        {
            // Returns false only for a null or empty address, and the callback is then never
            // called. Every other path returns true, even when the asset turns out to be missing.
            if (string.IsNullOrEmpty(inPath))
                return false;

            // A cached asset of another type is not handed back. For example, an address cached as
            // a Texture2D and asked for as a Sprite falls through to a fresh load, which replaces
            // the entry if it succeeds.
            if (_assets.TryGetValue(inPath, out Object cached) && cached != null && cached is T)
            {
                inCallback?.Invoke(cached);
                return true;
            }

            // The data file is tried before Addressables, so a JSON file wins over an addressable
            // asset at the same address, and the callback runs before LoadAsset returns.
            Object fromFile = ReadDataFile(typeof(T), inPath);
            if (fromFile != null)
            {
                _assets[inPath] = fromFile;
                inCallback?.Invoke(fromFile);
                return true;
            }

            // Counted up before the request so Loading is already true on return; the handler
            // counts it back down on success or failure.
            _loadingCount++;
            AsyncOperationHandle<T> handle = Addressables.LoadAssetAsync<T>(inPath);
            handle.Completed += h =>
            {
                _loadingCount--;
                // A failed load leaves the cache untouched and hands the callback null.
                Object asset = h.Status == AsyncOperationStatus.Succeeded ? h.Result : null;
                if (asset != null)
                    _assets[inPath] = asset;
                inCallback?.Invoke(asset);
            };
            return true;
        }

        public Object ReadDataFile(Type inType, string inPath)
        {
            string file = Path.Combine(_dataRoot, inPath + DataExtension);
            // Only ScriptableObject types can be built from a file. For any other type, or when
            // there is no file, null sends LoadAsset on to Addressables.
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(inType))
                return null;

            string json = File.ReadAllText(file);
            ScriptableObject asset = ScriptableObject.CreateInstance(inType);
            // Named by the last part of the address, e.g. "Items/Swords" gives "Swords".
            asset.name = Path.GetFileName(inPath);
            // JsonUtility leaves Dictionary fields unfilled, so the pass below fills them from the
            // same JSON.
            JsonUtility.FromJsonOverwrite(json, asset);

            // Tables keep their records in dictionaries, and JSON record lists name their record type.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                foreach (FieldInfo field in inType.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    // Only public instance fields of a Dictionary<,> type are set. Such a field
                    // missing from the JSON keeps its current value.
                    if (!field.FieldType.IsGenericType || field.FieldType.GetGenericTypeDefinition() != typeof(Dictionary<,>))
                        continue;
                    if (doc.RootElement.TryGetProperty(field.Name, out JsonElement value))
                        field.SetValue(asset, JsonUtility.FromJson(value.GetRawText(), field.FieldType));
                }

                if (asset is JSONStaticDataRecords list && doc.RootElement.TryGetProperty("records", out JsonElement records))
                {
                    // The record type is looked up by name in StaticRecord's assembly and
                    // namespace. For example, a recordType of "SRChest" becomes StaticRecord's
                    // namespace plus ".SRChest".
                    Type recordType = typeof(StaticRecord).Assembly.GetType(typeof(StaticRecord).Namespace + "." + list.recordType);
                    // An unknown name, or a type that is not a StaticRecord, makes the whole read
                    // return null, so LoadAsset falls back to Addressables.
                    if (recordType == null || !typeof(StaticRecord).IsAssignableFrom(recordType))
                        return null;
                    list.records = (StaticRecord[])JsonUtility.FromJson(records.GetRawText(), recordType.MakeArrayType());
                }
            }

            return asset;
        }
    }
}
