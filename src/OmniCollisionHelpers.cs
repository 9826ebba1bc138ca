using Unity.Collections;
using UnityEngine;

// Set-up checks of the collision components, reported to the log with the object at fault.
public static class Hacker
{
    public static void PrintError(string inMessage, Object inContext) { Debug.LogError(inMessage, inContext); }
    public static void LogError(string inMessage) { Debug.LogError(inMessage); }
}

// The batched raycasts of one collision object: one result per cast.
public static class ContextRaycastCommand
{
    public const int DefaultCount = 8;

    public static void EnsureNativeArray<T>(ref NativeArray<T> ioArray, int inCount = DefaultCount) where T : struct
    {
        if (!ioArray.IsCreated)
            ioArray = new NativeArray<T>(inCount, Allocator.Persistent);
    }
}

public static class GlobalSpeed
{
    // One fixed step, for moves that are applied once instead of per frame.
    public static float OneFrameFixedDeltaTime { get { return Time.fixedDeltaTime; } }
}

// Editor-only helper of an OmniCollision set-up; removed when the game runs.
public class OmniCollisionEdit : MonoBehaviour
{
}
