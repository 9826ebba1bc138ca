/*
 * Serializable groups of stamina and ledge flags for the inspector; the three fields create their
 * groups up front, so reading a flag never meets a null group.
 */
using System;
using UnityEngine;

// What the passives make free of stamina: climbing, rolling, hanging on a ledge and jumping.
public partial class Player
{
    [Serializable]
    public class WallRunner
    {
        [Tooltip("Climbing burns no stamina")]
        public bool IsFree;
    }

    [Serializable]
    public class FPMotor
    {
        [Tooltip("Rolling burns no stamina")]
        public bool RollIsFree;
        [Tooltip("Jumping burns no stamina")]
        public bool isJumpFree;
    }

    /// <summary>
    /// This class has its own isJumpFree, separate from the one in FPMotor, so setting one does not
    /// change the other.
    /// </summary>
    [Serializable]
    public class MotorMovement
    {
        [Tooltip("Jumping burns no stamina")]
        public bool isJumpFree;
    }

    [Serializable]
    public class WallLedger
    {
        public bool _correctHangFoot;
        public bool _hasFallenOff;
    }

    public WallRunner wallRunner = new WallRunner();
    public FPMotor fpMotor = new FPMotor();
    public WallLedger wallLedger = new WallLedger();
}
