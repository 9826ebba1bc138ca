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

// The run's statistics as the game's data keeps them (the platform's own stats are not signed in here); a figure that the
// data doesn't keep stays 0.
public class SteamStatManager
{
    public static readonly SteamStatManager Instance = new SteamStatManager();
    public ResultHolderRun ResultsHolder = new ResultHolderRun();

    public static void LoadData()
    {
        PlayerData data = TalneRex.Manager.DataManager.Instance.PlayerData;
        Instance.ResultsHolder = new ResultHolderRun
        {
            TimePlayed = TimeSpan.FromSeconds(TalneRex.Manager.DataManager.Instance.PlayTime + Time.unscaledTime - TalneRex.Manager.DataManager.Instance._playTimeMark),
            Difficulty = data.Difficulty.ToString(),
            TotemsCollected = data.TotemAmount,
            TreesChoppedDown = data.TreeChopCount,
            MinionsDefeated = data.UndeadKillCount,
            ChampionsDefeated = data.ChampionKillCount,
            PiecesOfFoodCooked = data.CookCount,
            AnimalsKilled = data.AnimalKillCount,
            NumberOfItemsCrafted = data.CraftCount
        };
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
