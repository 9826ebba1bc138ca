/*
 * Holds an energy pool that starts at initEnergy and refills at energyRefillRate per second up to
 * maxEnergy. Init must run first to load the start value, then Update runs once per frame. The
 * CurrentEnergy setter enforces the upper bound, so every write through it stays at or below
 * maxEnergy.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class Energy
{
    [Tooltip("The initial energy")]
	public float initEnergy;
    [Tooltip("Maximum energy this spawn area can have")]
    public float maxEnergy;
    [Tooltip("The energy refill rate in second")] 
    public float energyRefillRate;
    [Tooltip("Once the current energy less than threshold or can not spawn any monster/item, it will start refilling the energy")] 
    public float refillThreshold;
    
    public bool _refilling;

    public bool Refilling
    {

    [MethodImpl(MethodImplOptions.NoInlining)]
    get
        {
            return _refilling;
        }

    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
        _refilling = value;
    }
    }

    public float _currentEnergy;

    public float CurrentEnergy
    {

    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
        return _currentEnergy;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
        set
    {
        _currentEnergy = value;
        // Only the upper bound is enforced; a negative value is stored as is.
        if (_currentEnergy >= maxEnergy)
            _currentEnergy = maxEnergy;
    }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init()
    {
        CurrentEnergy = initEnergy;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Example: rate 2, max 10, current 9.9, frame 0.1 s: 9.9 + 0.2 = 10.1, clamped to 10.
        if (CurrentEnergy < maxEnergy)
            CurrentEnergy += energyRefillRate * Time.deltaTime;
    }
}
