/*
 * Feeds a callback a value in equal steps, one per tick after an optional wait, until the total
 * timer runs out. A stop after the base timer has expired passes the whole change.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class ValueOverTime : BaseUpdater
{
    public float multiplier = 1;
    
    public float _initWaitTimer;
    public float _totalTime;
    public float _totalTimer;
    public float _valueChange;
    public float _valueSegment;

    public Action<float> _onChangeCallback;

    public ValueOverTime(Action<float> onChangeCallback)
    {
        _onChangeCallback = onChangeCallback;
    }

    public void Start(float totalTime, float valueChange, bool continuous = false, float initWaitTime = 0)
    {
        _totalTime = totalTime;
        // The total timer starts at zero, and UpdateTotal only subtracts from it. StartTotalTimer
        // must therefore be called after Start, or the first step stops the run.
        _totalTimer = 0;
        _valueChange = valueChange;
        // Example: a change of 10 over 1 second with a fixed step of 0.02 gives 50 steps of 0.2.
        _valueSegment = _valueChange / (totalTime / Time.fixedDeltaTime);

        _initWaitTimer = initWaitTime;

        StartTimer();
    }
    
    public void StartTotalTimer()
    {
        _totalTimer = _totalTime;
    }

    public void UpdateTotal()
    {
        _totalTimer -= GetDeltaTime();
    }

    public override void Stop()
    {
        if (_timer <= 0)
            _onChangeCallback(_valueChange);

        base.Stop();
    }

    public void OnKill()
    {
        _onChangeCallback = null;
    }

    public override void Update()
    {
        if (_initWaitTimer > 0)
        {
            _initWaitTimer -= GetDeltaTime();

            return;
        }

        if (UpdateTimer())
        {
            _onChangeCallback(_valueSegment * multiplier);
            UpdateTotal();
            
            if(_totalTimer <= 0)
                Stop();
            
        }
        else
        {
            Stop();
        }

    }
}
