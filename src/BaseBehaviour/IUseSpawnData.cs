using UnityEngine;

// A component of a spawned object that takes the data of what spawned it, and the transform it was spawned from.
public interface IUseSpawnData
{
    void OnSpawn(ScriptableObject inData, Transform inSpawnedFrom);
}
