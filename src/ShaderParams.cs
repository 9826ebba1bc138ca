using UnityEngine;

// Ids of the global shader properties that wind triggers set.
public static class ShaderParams
{
    /// <summary>
    /// Ids are looked up once, when the class loads, so callers avoid a string lookup each time.
    /// </summary>
    public static readonly int ID_WindDirection = Shader.PropertyToID("_WindDirection");
    public static readonly int ID_WindExtremeDir = Shader.PropertyToID("_WindExtremeDir");
    public static readonly int ID_VTMovementIntensity = Shader.PropertyToID("_VTMovementIntensity");
}
