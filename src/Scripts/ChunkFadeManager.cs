/*
 * Ticks every registered die timer once per frame from a single scene-wide instance that Awake
 * publishes. Timers added through AddChunk go to the normal list. Timers in the second list are
 * forced to the insta-sink type before each tick.
 */
using System.Collections.Generic;
using System.Linq;
using UltimateFracturing;
using UnityEngine;
using Object = UnityEngine.Object;

public class ChunkFadeManager : MonoBehaviour
{
    public int maxFadeOutAtOnce;
    [Tooltip("X and Y are the number of chunks, Z and W are the number of chunks to remove collision from")]    
    public Vector4 chunkColRemoveScale;
    
    [Tooltip("X and Y are the number of chunks, Z and W is the amount of time before the chunks fade and remove.")]    
    public Vector4 chunkDelayTime;

    [Tooltip("Under this number the chunk is considered asleep.")]
    public float chunkSqrMagnitudeSleep;

    public float chunkSleepSpeedUp;
    
    public static ChunkFadeManager _instance;

    public static ChunkFadeManager Inst
    {
        get
        {
            
            return _instance;
        }
    }

    public int _destroyedColCount;


    public void Awake()
    {
        _instance = this;
    }

    public List<DieTimer> dieTimers = new List<DieTimer>();
    public List<DieTimer> instaDieTimers = new List<DieTimer>();
    public void Update()
    {
        for (int i = 0; i < dieTimers.Count; i++)
        {
            dieTimers[i].Update();
        }

        for (int i = 0; i < instaDieTimers.Count; i++)
        {
            // The type is reassigned every frame, so any other type set on these timers is
            // overwritten before they update.
            instaDieTimers[i].timerType = TimerType.InstaSink;
            instaDieTimers[i].Update();
        }
    }

    public void AddChunk(DieTimer dieTimer)
    {
        dieTimers.Add(dieTimer);
    }
}
