/// <summary>
/// Describes a piece of ground: its surface type and whether it is water.
/// </summary>
[System.Serializable]
public class GroundSurfaceInfo
{
    public GroundSurfaceType surfaceType;
    public bool isWater;
}
