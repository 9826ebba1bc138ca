/*
 * The setters only write plain fields: the frost overload that takes a coverage can turn frost on
 * but not off, the vignette setter zeroes the amount when disabled, and a flash records its kind
 * and the time it fired.
 */
using UnityEngine;

// The screen effects of the player's survival state (cold frost, low health vignette and colour, hit flashes); values are kept as set.
public partial class CameraEffectsManager
{
    public enum flashEffects
    {
        healthReaction,
        coldReaction,
        hungerReaction
    }

    public bool _frostEnabled;
    public float _frostCoverage;
    public float _vignette;
    public bool _lowHealthVignette;
    public bool _playerPhysicalEffects = true;
    public bool _playerDisplacementEffects = true;
    public bool _playerStatEffects = true;
    public float _motionBlur;
    public bool _cgLow;
    /// <summary>
    /// Null until the first flash; only the latest flash is kept, with its Time.time in
    /// _lastFlashTime.
    /// </summary>
    public flashEffects? _lastFlash;
    public float _lastFlashTime;

    public bool IsFrostEnabled() { return _frostEnabled; }

    public void ModifyFrostRendering(bool inEnable) { _frostEnabled = inEnable; }

    public void ModifyFrostRendering(float inCoverage, bool inEnable)
    {
        _frostCoverage = inCoverage;
        // Passing false keeps the current frost state, so only ModifyFrostRendering(bool) can
        // switch frost off.
        _frostEnabled = inEnable || _frostEnabled;
    }

    public void SetFrostRendering(float inCoverage) { _frostCoverage = inCoverage; }

    public void ModifyVignetteRendering(float inAmount, bool inEnable) { _vignette = inEnable ? inAmount : 0f; }

    public void EnableLowHealthVignette() { _lowHealthVignette = true; }

    public void SetMotionBlurEffectValue(float inValue) { _motionBlur = inValue; }

    public void ApplyCGLow() { _cgLow = true; }

    public void RemoveCGLow() { _cgLow = false; }

    public void TriggerFlash(flashEffects inEffect)
    {
        _lastFlash = inEffect;
        _lastFlashTime = Time.time;
    }
}
