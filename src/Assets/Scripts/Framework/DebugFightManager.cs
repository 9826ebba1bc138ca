// Debug switches for fights, read by characters.
public class DebugFightManager
{
    public static readonly DebugFightManager instance = new DebugFightManager();

    public bool stay;
    public bool customDebugEnabled;
    public bool surfaceSoundOverride;
    public GroundSurfaceType debugSurfaceType;
}
