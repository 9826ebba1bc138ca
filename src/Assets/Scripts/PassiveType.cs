/// <summary>
/// Names ten passive kinds, numbered zero to nine in declaration order.
/// </summary>
public enum PassiveType
{
    OnFire,
    AdeptFighter,
    SwordMaster,
    WayOfTheAxe,
    BuiltLikeARockWall,
    SpearHead,
    RangeMaster,
    MoreMeatThanBone,
    NimbleFeet,
    StaminaCore
}
