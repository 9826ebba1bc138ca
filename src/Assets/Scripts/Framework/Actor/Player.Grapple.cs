using System;
using System.Collections.Generic;
using UnityEngine;

// The grappling hook on the player: where it fires from, what it may attach to, and the rope to the character.
public partial class Player
{
    [Serializable]
    public class RigReferences
    {
        [Tooltip("The hips rigidbody of the partial ragdoll")]
        public Rigidbody HipPartial;
    }

    [Header("Grappling Hook")]
    public Controls _controls;
    public List<AttachPoint> AttachPoints = new List<AttachPoint>();
    public AttachPoint ItemAttachPointFollowingID;
    public RigReferences RefAllRigs = new RigReferences();
    [Tooltip("Where the grappling hook leaves the player")]
    public Transform GrapplingHookCenterPos;
    [Tooltip("Where the rope holds the character")]
    public Transform CharacterString;
    public Camera DeficatedCam;
    public bool IsClimbingEdge;
    public bool _justShotGrapplingHook;

    public void SetJustShotGrapplingHook(bool inShot) { _justShotGrapplingHook = inShot; }

    // The item held at the attach point of that name; none when no such point holds one.
    public Item QueryAttachPoints(string inName)
    {
        foreach (AttachPoint point in AttachPoints)
            if (point != null && point.name == inName)
                return point.CurrentItem;
        return null;
    }

    // Turns the player at once, dropping any turn in progress.
    public void InstantRotate(Quaternion inRotation)
    {
        transform.rotation = inRotation;
        RequestTurnStop();
    }

    partial void RequestTurnStop();
}
