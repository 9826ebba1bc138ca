using UnityEngine.Rendering.PostProcessing;

public partial class CameraEffectsManager
{
    // The volume of the short radial blur that effects pulse, and the weight it reaches at full strength.
    public PostProcessVolume minBlur;
    public float _maxBlurWeight = 1f;
}
