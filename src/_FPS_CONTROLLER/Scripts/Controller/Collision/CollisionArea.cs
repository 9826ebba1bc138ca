/*
 * Marks which kinds of area a mesh triangle belongs to, stored as an asset created from the editor
 * menu. Each query turns an area kind into a slot number and passes it to Contain with the
 * triangle index. The climb, pull-up and damage queries also pass a ReserveArea flag. Trigger and
 * camera queries instead offset their index past the reserved slots.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "TalneRex/Create CollisionArea")]
public partial class CollisionArea : ScriptableObject
{
    /// <summary>
    /// Each reserved kind is a single bit. ClimbingWall and DamageArea reuse the values of Climb
    /// and Damage, so they are aliases and compare equal to them.
    /// </summary>
    [Flags]
    public enum ReserveArea
    {
        Null        = 0,
        Climb       = 1 << 0,
        PullUp      = 1 << 1,
        HookShot    = 1 << 2,
        Damage      = 1 << 3,
        Trigger     = 1 << 4,
        CameraArea  = 1 << 5,
        ClimbingWall = Climb,
        DamageArea  = Damage
    }
    
    /// <summary>
    /// Slot numbers for the reserved kinds; slots 0 to 7 are reserved because ReserveAreaCount is
    /// 8.
    /// </summary>
    public const int ClimbArea    = 0;
    public const int PullUpArea   = 1;
    public const int HookShotArea = 2;
    public const int DamageArea   = 3;
    public const int ReserveAreaCount = 8;
    
    /// <summary>
    /// ClimbArea and DamageArea match the ClimbArea and DamageArea slot constants above.
    /// </summary>
    public enum AreaType
    {
        ClimbArea = 0,
        DamageArea = 3,
        TriggerArea= 8,
        CameraArea = 63,
    }
    
    /// <summary>
    /// Twenty single-bit values, one per trigger, matching TriggerAreaCount.
    /// </summary>
    [Flags]
    public enum TriggerArea
    {
        Trigger0  = 1 << 0,
        Trigger1  = 1 << 1,
        Trigger2  = 1 << 2,
        Trigger3  = 1 << 3,
        Trigger4  = 1 << 4,
        Trigger5  = 1 << 5,
        Trigger6  = 1 << 6,
        Trigger7  = 1 << 7,
        Trigger8  = 1 << 8,
        Trigger9  = 1 << 9,
        Trigger10 = 1 << 10,
        Trigger11 = 1 << 11,
        Trigger12 = 1 << 12,
        Trigger13 = 1 << 13,
        Trigger14 = 1 << 14,
        Trigger15 = 1 << 15,
        Trigger16 = 1 << 16,
        Trigger17 = 1 << 17,
        Trigger18 = 1 << 18,
        Trigger19 = 1 << 19,
    }
    
    [Flags]
    public enum CameraArea
    {
        Camera0  = 1 << 0,
        Camera1  = 1 << 1,
        Camera2  = 1 << 2,
        Camera3  = 1 << 3,
        Camera4  = 1 << 4,
        Camera5  = 1 << 5,
        Camera6  = 1 << 6,
        Camera7  = 1 << 7,
        Camera8  = 1 << 8,
        Camera9  = 1 << 9,
        Camera10 = 1 << 10,
        Camera11 = 1 << 11,
        Camera12 = 1 << 12,
        Camera13 = 1 << 13,
        Camera14 = 1 << 14,
        Camera15 = 1 << 15,
        Camera16 = 1 << 16,
        Camera17 = 1 << 17,
        Camera18 = 1 << 18,
        Camera19 = 1 << 19,
    }
    
    /// <summary>
    /// The two colors differ only in alpha, 0 versus 1.
    /// </summary>
    public static readonly Color32 NoneColor = new Color32(255, 255, 255, (byte) 0);
    public static readonly Color32 PaintedColor = new Color32(255, 255, 255, (byte) 1);
    
    public const int TriggerAreaCount = 20;
    public const int CameraAreaCount = 20;
    
    public string[] triggerAreaName;
    public string[] cameraAreaName;

    public ulong[] areas;

    public bool IsClimbArea(int inTriangleIndex) 
        => Contain(inTriangleIndex, (int) AreaType.ClimbArea, ReserveArea.Climb);
    
    /// <summary>
    /// Pull-up is checked in the same slot as climbing, with the PullUp flag instead of Climb.
    /// </summary>
    public bool IsPullUpArea(int inTriangleIndex) 
        => Contain(inTriangleIndex, (int) AreaType.ClimbArea, ReserveArea.PullUp);

    public bool IsDamageArea(int inTriangleIndex) 
        => Contain(inTriangleIndex, (int) AreaType.DamageArea, ReserveArea.Damage);

    /// <summary>
    /// Triggers follow the 8 reserved slots, so trigger 3 maps to slot 8 + 3 = 11 and triggers fill
    /// slots 8 to 27.
    /// </summary>
    public bool IsTriggerArea(int inTriangleIndex, int inTriggerIndex) 
        => Contain(inTriangleIndex, ReserveAreaCount + inTriggerIndex);
    
    /// <summary>
    /// Cameras follow the reserved and trigger slots, so camera 2 maps to slot 8 + 20 + 2 = 30 and
    /// cameras fill slots 28 to 47.
    /// </summary>
    public bool IsCameraArea(int inTriangleIndex, int inCameraIndex) 
        => Contain(inTriangleIndex, ReserveAreaCount + TriggerAreaCount + inCameraIndex);
}
