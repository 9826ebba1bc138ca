/// <summary>
/// Kinds of ground under a character, plus None and All.
/// </summary>
public enum GroundSurfaceType
{
    None,
    Rock,
    Snow,
    InWater,
    All
}
