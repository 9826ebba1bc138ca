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
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveDefeatTime()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string TimeFormat(TimeSpan inTimeSpan)
    {
        return default;
    }
}
