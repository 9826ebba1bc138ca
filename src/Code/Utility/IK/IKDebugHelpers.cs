/*
 * Shared statics for the IK code: Const holds colours, directions and cast masks; UnityLayer gives
 * layer indices. LogHelper writes only while debugLogging is set, and every DebugColor overload
 * goes through DebugLog without the colour. MutableDebug draws a transform-aligned cross. Tuning
 * keeps a stack of saved poses per transform for later restoring.
 */
using System.Collections.Generic;
using UnityEngine;

// Values the effector casts share: the debug colours, the climb directions and the collision masks.
public static class Const
{
    public static readonly Color RedColor = Color.red, IntenseRedColor = new Color(1f, 0f, 0f, 1f), GreenColor = Color.green,
        BlueColor = Color.blue, CyanColor = Color.cyan, YellowColor = Color.yellow;
    public static readonly Vector3 UpVector = Vector3.up, DownVector = Vector3.down;
    /// <summary>
    /// Physics.DefaultRaycastLayers covers every layer except Ignore Raycast.
    /// </summary>
    public static readonly int Collision_Mask = Physics.DefaultRaycastLayers;
    public static readonly int DefaultMovementMask = Physics.DefaultRaycastLayers;
    /// <summary>
    /// Clears bit 9 (value 512) so character colliders are skipped.
    /// </summary>
    public static readonly int CollisionWithoutMaskCharacter = Physics.DefaultRaycastLayers & ~(1 << (int)UnityLayer.Character);
}

/// <summary>
/// Values are layer indices, used as shift counts as in CollisionWithoutMaskCharacter.
/// </summary>
public enum UnityLayer
{
    Default = 0,
    TransparentFX = 1,
    IgnoreRaycast = 2,
    Water = 4,
    UI = 5,
    Ground = 8,
    Character = 9
}

// Debug logs of the effector code, written only while debug logging is on.
public static class LogHelper
{
    /// <summary>
    /// Off by default, so nothing is logged until it is set.
    /// </summary>
    public static bool debugLogging;

    public static void DebugLog(string inMessage, params object[] inArgs)
    {
        if (debugLogging)
            Debug.Log(inArgs.Length > 0 ? inMessage + " " + string.Join(", ", inArgs) : inMessage);
    }

    public static void DebugColor(string inColor, string inMessage) { DebugLog(inMessage); }
    public static void DebugColor(string inMessage) { DebugLog(inMessage); }
    public static void DebugColor(string inMessage, Color inColor, object[] inArgs) { DebugLog(inMessage, inArgs); }
    public static void DebugColor2(string inMessage, Color inColor) { DebugLog(inMessage); }
}

public static class MutableDebug
{
    /// <summary>
    /// Three lines centred on the transform along its local axes, each spanning its full size;
    /// nothing is drawn for a null transform.
    /// </summary>
    public static void DrawWireCube(Transform inCenter, Color inColor, float inX, float inY, float inZ)
    {
        if (inCenter == null)
            return;
        Vector3 c = inCenter.position;
        Debug.DrawLine(c - inCenter.right * inX * 0.5f, c + inCenter.right * inX * 0.5f, inColor);
        Debug.DrawLine(c - inCenter.up * inY * 0.5f, c + inCenter.up * inY * 0.5f, inColor);
        Debug.DrawLine(c - inCenter.forward * inZ * 0.5f, c + inCenter.forward * inZ * 0.5f, inColor);
    }
}

// Keeps a transform's pose to put it back later (world or local), and turns a transform for an interaction.
public static class Tuning
{
    public const int StoreLocalType = 0, StoreWorldType = 1;
    /// <summary>
    /// A stack per transform lets nested store and restore pairs unwind in reverse order; it is
    /// static, so all callers share it.
    /// </summary>
    static readonly Dictionary<Transform, Stack<(Vector3 position, Quaternion rotation)>> _stored = new Dictionary<Transform, Stack<(Vector3 position, Quaternion rotation)>>();

    public static void StoreTransform(Transform inTransform, int inType = StoreLocalType)
    {
        if (!_stored.TryGetValue(inTransform, out var poses))
            _stored[inTransform] = poses = new Stack<(Vector3 position, Quaternion rotation)>();
        // The stack does not record whether a pose is world or local, so a restore must pass the
        // same type used to store it.
        poses.Push(inType == StoreWorldType ? (inTransform.position, inTransform.rotation) : (inTransform.localPosition, inTransform.localRotation));
    }

    public static void RestoreTransform(Transform inTransform, int inType = StoreLocalType)
    {
        // Restoring with nothing stored does nothing.
        if (!_stored.TryGetValue(inTransform, out var poses) || poses.Count == 0)
            return;
        var pose = poses.Pop();
        if (inType == StoreWorldType)
            inTransform.SetPositionAndRotation(pose.position, pose.rotation);
        else
        {
            inTransform.localPosition = pose.position;
            inTransform.localRotation = pose.rotation;
        }
        // Removes the emptied entry, so the dictionary holds only transforms with a pending pose.
        if (poses.Count == 0)
            _stored.Remove(inTransform);
    }

    public static void InteractionInvertTransform(Transform inTransform, Quaternion inRotation)
    {
        // The rotation is applied on the left, that is about world axes: 90 degrees about up turns
        // the transform about world up.
        inTransform.rotation = inRotation * inTransform.rotation;
    }
}
