/*
 * Fills a stats page with boss results and run totals each time the window is enabled. OnEnable
 * first calls SteamStatManager.LoadData, then walks the bosses and bossDefeatTime arrays by the
 * same index, casting each index to BossType to choose a label and that label's first child Text
 * for the time. A boss not yet defeated shows its attempt count from the currently loaded save. A
 * defeated boss shows "Defeated" and a duration formatted by TimeFormat. Run totals are then
 * copied from the SteamStatManager results holder into their labels.
 */
using DG.Tweening;
using Facepunch.Steamworks;
using TalneRex;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StatPageMenu : UIWindow
{
    public LinkBool[] bosses;
    public LinkFloat[] bossDefeatTime;
    public Text timePlayed;
    public Text difficulty;
    public Text mode;
    public Text satyrDefeated;
    public Text devourerDefeated;
    public Text boarDefeated;
    public Text drekiDefeated;
    public Text yetiDefeated;
    public Text crogonDefeated;
    public Text thrallDefeated;
    public Text aldrnariDefeated;
    public Text totemsCollected;
    public Text treesChoppedDown;
    public Text minionsDefeated;
    public Text championsDefeated;
    public Text loreNotesFound;
    public Text piecesOfFoodCooked;
    public Text animalsKilled;
    public Text numberOfItemsCrafted;

    /// <summary>
    /// Joins non-zero day, hour, minute and second parts, so zero parts are skipped and a zero span
    /// returns an empty string; 125 seconds gives "2m 5s".
    /// </summary>
    public string TimeFormat(TimeSpan inTimeSpan)
    {
        string timeString = "";
        if(inTimeSpan.Days > 0)
        {
            timeString += inTimeSpan.Days + "d";
        }

        if(inTimeSpan.Hours > 0)
        {
            if (timeString.Length > 0)
            {
                timeString += " ";
            }
            else
            {
                // With no day part, hours get three leading spaces instead of one, so 3725 seconds
                // yields "   1h 2m 5s".
                timeString += "   ";
            }
            timeString += inTimeSpan.Hours.ToString("F0") + "h";
        }

        if (inTimeSpan.Minutes > 0)
        {
            if (timeString.Length > 0)
            {
                timeString += " ";
            }
            timeString += inTimeSpan.Minutes.ToString("F0") + "m";
        }

        if (inTimeSpan.Seconds > 0)
        {
            if (timeString.Length > 0)
            {
                timeString += " ";
            }
            timeString += inTimeSpan.Seconds.ToString("F0") + "s";
        }
        return timeString;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        SteamStatManager.LoadData();
        // bossDefeatTime is read with the same index as bosses, so it must be at least as long,
        // and index i must equal that boss's BossType value.
        for (int i = 0; i < bosses.Length;++i)
        {
            LinkBool bossDefeated = bosses[i];
            LinkFloat defeatTime = bossDefeatTime[i];
            Text bossText = null;
            Text bossTimeText = null;
            // anyOrSmall goes before the boss name and changedTo after it in the label.
            string anyOrSmall = "";
            string changedTo = "";
            switch ((BossType)i)
            {
                case BossType.MiniBoar:
                    anyOrSmall = "Small ";
                    // The " -> Aldrnari" suffix is added only when the link named ARES is true.
                    if(LinkManager.GetLink("ARES").Value)
                    {
                        changedTo = " -> Aldrnari";
                    }
                    // MiniBoar is written to boarDefeated, while Boar below is written to
                    // drekiDefeated.
                    bossText = boarDefeated;
                    bossTimeText = boarDefeated.transform.GetChild(0).GetComponent<Text>();
                    break;
                case BossType.Boar:
                    anyOrSmall = "";
                    if (LinkManager.GetLink("ARES").Value)
                    {
                        changedTo = " -> Aldrnari";
                    }
                    bossText = drekiDefeated;
                    bossTimeText = drekiDefeated.transform.GetChild(0).GetComponent<Text>();
                    break;
                case BossType.Satyr:
                    bossText = satyrDefeated;
                    bossTimeText = satyrDefeated.transform.GetChild(0).GetComponent<Text>();
                    break;
                case BossType.Devourer:
                    bossText = devourerDefeated;
                    bossTimeText = devourerDefeated.transform.GetChild(0).GetComponent<Text>();
                    break;
                case BossType.Crogon:
                    if (LinkManager.GetLink("ARES").Value)
                    {
                        changedTo = " -> Aldrnari";
                    }
                    bossText = crogonDefeated;
                    bossTimeText = crogonDefeated.transform.GetChild(0).GetComponent<Text>();
                    break;
                case BossType.Thrall:
                    // Thrall gets the Aldrnari suffix whatever the ARES link holds.
                    changedTo = changedTo = " -> Aldrnari";
                    bossText = thrallDefeated;
                    bossTimeText = thrallDefeated.transform.GetChild(0).GetComponent<Text>();
                    break;
                case BossType.Aldrnari:
                    anyOrSmall = "";
                    bossText = aldrnariDefeated;
                    bossTimeText = aldrnariDefeated.transform.GetChild(0).GetComponent<Text>();
                    break;
                case BossType.Yeti:
                    if (LinkManager.GetLink("ARES").Value)
                    {
                        changedTo = " -> Aldrnari";
                    }
                    bossText = yetiDefeated;
                    bossTimeText = yetiDefeated.transform.GetChild(0).GetComponent<Text>();
                    break;
            }

            // A BossType value with no case leaves bossText null, and that boss is skipped.
            if (bossText != null)
            {
                if (!bossDefeated.Value)
                {
                    // The attempt count comes from BossAttempts at the same index i in the save
                    // that is currently loaded.
                    bossText.text = $"{anyOrSmall}{((BossType)i).ToString()}{changedTo}: {SaveManager.GetSave(SaveManager.GetSaveCurrentlyLoaded).BossAttempts[i]} attempts";
                }
                else
                {
                    bossText.text = $"{anyOrSmall}{((BossType)i).ToString()}{changedTo}: Defeated";
                    // The stored time is treated as seconds and truncated to an int, so 90.7
                    // becomes "1m 30s".
                    TimeSpan timeSpan = new TimeSpan(0, 0, (int)defeatTime.Value);
                    Generic_Functions.SetText(bossTimeText, $"{TimeFormat(timeSpan)}");
                }
            }
        }
            ResultHolderRun result = SteamStatManager.Instance.ResultsHolder;
        timePlayed.text = $"Game Time: {TimeFormat(result.TimePlayed)}";
        difficulty.text = $"Difficulty: <b>{result.Difficulty}</b>";
        // Only GlobalBool.HardMode shows as Nightmare; any other mode shows Normal.
        mode.text = $"Mode: <b>{(result.ModeOfPlay == GlobalBool.HardMode ? "Nightmare" : "Normal")}</b>";
        totemsCollected.text = result.TotemsCollected.ToString();
        treesChoppedDown.text = result.TreesChoppedDown.ToString();
        minionsDefeated.text = result.MinionsDefeated.ToString();
        championsDefeated.text = result.ChampionsDefeated.ToString();
        loreNotesFound.text = result.LoreNotesFound.ToString();
        piecesOfFoodCooked.text = result.PiecesOfFoodCooked.ToString();
        animalsKilled.text = result.AnimalsKilled.ToString();
        numberOfItemsCrafted.text = result.NumberOfItemsCrafted.ToString();
    }
}
