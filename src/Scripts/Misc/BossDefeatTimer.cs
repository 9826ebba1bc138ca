 /*
  * Times how long the player takes to beat one boss and stores the result in the saved boss data.
  * OnEnable resets the clock and, unless this boss already has a saved time, subscribes to the
  * death event; Update adds frame time while enabled. A matching death calls SaveDefeatTime, which
  * writes the time and disables the component, and OnDisable unsubscribes. DefeatedTime returns a
  * reference to the field for the chosen boss, so the same switch serves both the check and the
  * write.
  */
 using System;
using UnityEngine;
using TalneRex.Data;
using System.Runtime.CompilerServices;

/// <summary>
/// Handles tracking how long it took the player to defeat bosses
/// </summary>
public class BossDefeatTimer : MonoBehaviour
{
    public enum Boss
    {
        Satyr,
        Devourer,
        Boar,
        Dreki,
        Yeti,
        Crogon,
        Castle,
        Serpent02,
    }

    public Boss boss;

    public float _time;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        _time = 0f;
        BossData data = Data;
        // A boss defeated before (its time is in the save) is not timed again.
        if (data != null && DefeatedTime(data) > 0f)
        {
            enabled = false;
            return;
        }
        Actor.onDeathEvent += OnCharacterDeath;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        Actor.onDeathEvent -= OnCharacterDeath;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveDefeatTime()
    {
        BossData data = Data;
        if (data == null || DefeatedTime(data) > 0f)
            return;
        // At least one frame's delta is stored, so a kill on the first frame still saves a value
        // above zero and later checks treat the boss as done.
        DefeatedTime(data) = Mathf.Max(_time, Time.deltaTime);
        Debug.Log(boss + " defeated in " + TimeFormat(TimeSpan.FromSeconds(_time)));
        enabled = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        _time += Time.deltaTime;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string TimeFormat(TimeSpan inTimeSpan)
    {
        // Hours are total hours, so 90061.5 seconds prints as 25:01:01.500 instead of wrapping at
        // a day.
        return string.Format("{0:00}:{1:00}:{2:00}.{3:000}", (int)inTimeSpan.TotalHours, inTimeSpan.Minutes, inTimeSpan.Seconds, inTimeSpan.Milliseconds);
    }

    public BossData Data
    {
        get { return TalneRex.Manager.DataManager.Instance != null ? TalneRex.Manager.DataManager.Instance.BossData : null; }
    }

    // The boss on this object (or above it) died.
    public void OnCharacterDeath(Character inCharacter)
    {
        if (inCharacter != null && transform.IsChildOf(inCharacter.transform))
            SaveDefeatTime();
    }

    public ref float DefeatedTime(BossData inData)
    {
        switch (boss)
        {
            case Boss.Satyr: return ref inData.tutorialBossDefeatedTime;
            case Boss.Devourer: return ref inData.parasiteBossDefeatedTime;
            case Boss.Boar: return ref inData.boarBossDefeatedTime;
            case Boss.Dreki: return ref inData.phoenixDefeatedTime;
            case Boss.Yeti: return ref inData.yetiDefeatedTime;
            case Boss.Crogon: return ref inData.serpentBossDefeatedTime;
            case Boss.Castle: return ref inData.castleBossDefeatedTime;
            // Serpent02 and any value outside the listed cases land here.
            default: return ref inData.serpent02BossDefeatedTime;
        }
    }
}
