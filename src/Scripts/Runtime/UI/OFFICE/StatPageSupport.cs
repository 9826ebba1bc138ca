using System;
using System.Collections.Generic;
using TalneRex.Data;
using UnityEngine;
using UnityEngine.UI;

// The bosses in the order of the stats page's boss rows.
public enum BossType
{
    MiniBoar,
    Boar,
    Satyr,
    Devourer,
    Crogon,
    Thrall,
    Aldrnari,
    Yeti
}

public enum GlobalBool
{
    NormalMode,
    HardMode
}

// The totals of the current run as the stats page shows them.
[Serializable]
public class ResultHolderRun
{
    public TimeSpan TimePlayed;
    public string Difficulty = "";
    public GlobalBool ModeOfPlay;
    public int TotemsCollected, TreesChoppedDown, MinionsDefeated, ChampionsDefeated, LoreNotesFound, PiecesOfFoodCooked, AnimalsKilled, NumberOfItemsCrafted;
}

// The run's statistics, kept in the player's prefs (the platform's own stats are not signed in here).
public class SteamStatManager
{
    public static readonly SteamStatManager Instance = new SteamStatManager();
    public ResultHolderRun ResultsHolder = new ResultHolderRun();

    public static void LoadData()
    {
        ResultHolderRun r = Instance.ResultsHolder;
        r.TimePlayed = TimeSpan.FromSeconds(PlayerPrefs.GetFloat("Stat_TimePlayed", 0f));
        r.Difficulty = PlayerPrefs.GetString("Stat_Difficulty", r.Difficulty);
        r.ModeOfPlay = (GlobalBool)PlayerPrefs.GetInt("Stat_ModeOfPlay", 0);
        r.TotemsCollected = PlayerPrefs.GetInt("Stat_TotemsCollected", 0);
        r.TreesChoppedDown = PlayerPrefs.GetInt("Stat_TreesChoppedDown", 0);
        r.MinionsDefeated = PlayerPrefs.GetInt("Stat_MinionsDefeated", 0);
        r.ChampionsDefeated = PlayerPrefs.GetInt("Stat_ChampionsDefeated", 0);
        r.LoreNotesFound = PlayerPrefs.GetInt("Stat_LoreNotesFound", 0);
        r.PiecesOfFoodCooked = PlayerPrefs.GetInt("Stat_PiecesOfFoodCooked", 0);
        r.AnimalsKilled = PlayerPrefs.GetInt("Stat_AnimalsKilled", 0);
        r.NumberOfItemsCrafted = PlayerPrefs.GetInt("Stat_NumberOfItemsCrafted", 0);
    }
}

// Named switches of the game's data, off until something sets them.
public static class LinkManager
{
    static readonly Dictionary<string, LinkBool> _links = new Dictionary<string, LinkBool>();

    public static LinkBool GetLink(string inName)
    {
        if (!_links.TryGetValue(inName, out LinkBool link))
            _links[inName] = link = new LinkBool { _fieldName = inName };
        return link;
    }
}

// Small helpers of the UI: texts and objects shown or hidden.
public static class Generic_Functions
{
    public static void SetText(Text inText, string inValue)
    {
        if (inText != null)
            inText.text = inValue;
    }

    public static int FromStringToInt(string inValue)
    {
        int.TryParse(inValue, out int result);
        return result;
    }

    public static void TurnOn(GameObject inGameObject) { if (inGameObject != null) inGameObject.SetActive(true); }
    public static void TurnOff(GameObject inGameObject) { if (inGameObject != null) inGameObject.SetActive(false); }
}

namespace TalneRex.Manager
{
    public partial class SaveManager
    {
        // A save slot's counts that the stats page shows.
        public class SaveSlot
        {
            public int[] BossAttempts = new int[Enum.GetValues(typeof(BossType)).Length];
        }

        static readonly Dictionary<int, SaveSlot> _slots = new Dictionary<int, SaveSlot>();
        public static int GetSaveCurrentlyLoaded;

        public static SaveSlot GetSave(int inSlot)
        {
            if (!_slots.TryGetValue(inSlot, out SaveSlot slot))
                _slots[inSlot] = slot = new SaveSlot();
            return slot;
        }
    }
}
