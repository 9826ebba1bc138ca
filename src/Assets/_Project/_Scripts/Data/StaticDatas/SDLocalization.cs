/*
 * Loads the string table for one language and looks up text by localization ID. LoadStaticData
 * maps Steam's game language to a Language, falling back to English, and assigns it through the
 * Language property. The setter requests the table at FilePath plus an underscore and the language
 * name, then calls the onLanguageChange listeners. The records change only when DataLoaded
 * receives the asset, which replaces the dictionary and sets the initialized flag.
 */
using Sirenix.OdinInspector;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDLocalization : StaticData
    {
        public const string FilePath = "StaticData/Localization";
        public const string PrefixID = "LID_";

        /// <summary>
        /// Listeners run from the setter right after the load is requested, not from DataLoaded.
        /// </summary>
        public Action<SDLocalization> onLanguageChange;
        public Language _language = Language.Invalid;
        public Language Language
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _language;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _language = value;
                LoadStaticData(_language);

                if (onLanguageChange != null)
                    onLanguageChange(this);
            }
        }

        [ShowInInspector, ReadOnly]
        public Dictionary<string, string> _allRecords = new Dictionary<string, string>();

        /// <summary>
        /// Maps Steam's lowercase language names to Language. Any other name, including one in
        /// different case, gives Invalid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Language ConvetSteamLanguage(string inSteamLanguage)
        {
            switch (inSteamLanguage)
            {
                case "english":     return Language.English;
                case "french":      return Language.French;
                case "italian":     return Language.Italian;
                case "german":      return Language.German;
                case "spanish":     return Language.Spanish;
                case "schinese":    return Language.Schinese;
                case "tchinese":    return Language.Tchinese;
                case "russian":     return Language.Russian;
                case "swedish":     return Language.Swedish;
                case "polish":      return Language.Polish;
                case "portuguese":  return Language.Portuguese;
                case "japanese":    return Language.Japanese;
                default:            return Language.Invalid;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            Language language = ConvetSteamLanguage(SteamApps.GameLanguage);

            // Invalid falls back to English, so the startup load always targets a real table.
            if (language == Language.Invalid)
                language = Language.English;

            Language = language;

            // Returns true without checking the load request's result.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LoadStaticData(Language inLanguage)
        {
            // The enum name forms the address, so French becomes StaticData/Localization_French.
            string path = FilePath + "_" + inLanguage;
            return AddressableCache.Instance.LoadAsset<SDLocalization>(path, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetLocalization(string inLID, bool inLogError = true)
        {
            if (_allRecords.ContainsKey(inLID))
                return _allRecords[inLID];

            // A missing ID gives an empty string and is logged as an error unless inLogError is
            // false.
            if(inLogError) Debug.LogError("The LID: " + inLID + " does not exist in _allRecords");
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(UnityEngine.Object inAsset)
        {
            SDLocalization data = inAsset as SDLocalization;
            if (data == null)
            {
                Debug.LogError("Localization is missing");
                return;
            }

            _allRecords = data._allRecords;

            // The flag is never cleared on a language change, so it stays true while a new table
            // loads.
            _initialized = true;
        }
    }
}
