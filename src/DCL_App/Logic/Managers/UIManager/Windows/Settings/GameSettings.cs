/*
 * Keeps the player's settings in one instance that is created on first access, reads the controls
 * text and the language from PlayerPrefs, and loads that language's static data. Save writes both
 * back and flushes PlayerPrefs.
 */
using System;
using TalneRex.Data;
using UnityEngine;

// The player's settings: language (this is the game's localization table), control bindings and logging; kept in PlayerPrefs.
public class GameSettings : SDLocalization
{
    public const string prefsControls = "Settings_Controls";
    public const string prefsLanguage = "Language_Id";

    [Serializable]
    public class Logging
    {
        public bool triggerSolver;
    }

    public static GameSettings _instance;

    public static GameSettings Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateInstance<GameSettings>();
                // Load runs once, right after creation, so the first caller already sees the
                // stored language and controls.
                _instance.Load();
            }
            return _instance;
        }
    }

    public string Controls = "";
    public Logging logging = new Logging();

    public event Action<SDLocalization> LanguageChangeCallback
    {
        add { onLanguageChange += value; }
        remove { onLanguageChange -= value; }
    }

    public void Load()
    {
        Controls = PlayerPrefs.GetString(prefsControls, "");
        // With no stored value, the language falls back to English.
        _language = (Language)PlayerPrefs.GetInt(prefsLanguage, (int)Language.English);
        LoadStaticData(_language);
    }

    public void Save()
    {
        // A null Controls is stored as the empty string, which Load reads back the same as no
        // stored value.
        PlayerPrefs.SetString(prefsControls, Controls ?? "");
        PlayerPrefs.SetInt(prefsLanguage, (int)Language);
        PlayerPrefs.Save();
    }
}
