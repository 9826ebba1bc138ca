using UnityEngine;

// Base of plain objects that their owner updates each step while their timer runs.
public abstract class BaseUpdater
{
    public float _timer;
    public bool _running;

    public void StartTimer()
    {
        _timer = 0;
        _running = true;
    }

    public bool UpdateTimer()
    {
        if (!_running)
            return false;
        _timer += GetDeltaTime();
        return true;
    }

    public float GetDeltaTime()
    {
        return Time.deltaTime;
    }

    public virtual void Stop()
    {
        _running = false;
    }

    public virtual void Update()
    {
    }
}
