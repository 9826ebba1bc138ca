using PathologicalGames;
using UnityEngine;

// Runs an effect's sequence over the frames, and steps effects that run for a time until they finish.
public partial class EffectController
{
    [Tooltip("How long an effect that runs over time lasts, in seconds")]
    public float time;
    public bool _started;
    public float _elapsedTime;

    // The effect runs over time from the next frame: its ExecuteEvent is called each frame until it reports it is done.
    public void StartEffect()
    {
        _started = true;
        _elapsedTime = 0f;
    }

    public void ResetFunctions()
    {
        _elapsedTime = 0f;
        _despawned = false;
    }

    // Events run in order within a frame; a wait, a stop or the end of the sequence ends the run.
    public void Update()
    {
        if (_started)
        {
            if (ExecuteEvent())
                _started = false;
            return;
        }

        if (!playing || sequence == null)
            return;

        for (int run = 0; playing && curIdx < sequence.Count && run < sequence.Count; run++)
        {
            if (_skipAmount > 0)
            {
                _skipAmount--;
                curIdx++;
                continue;
            }

            PreEventCheck();
            if (curIdx >= sequence.Count)
                break;

            int index = curIdx;
            SetReturnStatus(ExecuteEvent());
            if (curIdx >= sequence.Count)
                break;
            PostEventCheck();

            if (curIdx == index)
                curIdx++;

            if (stopSequenceAfterIndex)
            {
                stopSequenceAfterIndex = false;
                playing = false;
            }
        }

        if (curIdx >= sequence.Count)
            playing = false;
    }

    // Back to the pool this effect came from; an effect from no pool is switched off.
    public void DespawnToPool(Transform inTransform)
    {
        SpawnPool spawnPool;
        if (PoolManager.Pools.TryGetValue(pool.ToString(), out spawnPool) && spawnPool.IsSpawned(inTransform))
            spawnPool.Despawn(inTransform);
        else
            inTransform.gameObject.SetActive(false);
    }

    // A prefab by name from a pool, at a place.
    public static Transform SpawnFromPool(string inPoolName, string inPrefabName, Vector3 inPosition, Quaternion inRotation)
    {
        SpawnPool spawnPool;
        return PoolManager.Pools.TryGetValue(inPoolName, out spawnPool) ? spawnPool.Spawn(inPrefabName, inPosition, inRotation) : null;
    }
}
