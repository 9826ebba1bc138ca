/*
 * Drives a camera radial blur from an animation curve, starting a new playback each time the
 * component is enabled and switching itself off when playback ends. OnEnable caches
 * CameraEffectsManager.Inst, zeroes the blur weight and reads the curve's length from its last
 * key. Update then advances elapsed time and writes a curve-derived weight into minBlur each
 * frame.
 */
using UnityEngine;

public class RadialBlurBasedOnCurve : MonoBehaviour
{
    [Tooltip("X Axis = length of effect, Y Axis = strength of effect")]
    public AnimationCurve onReleaseRadialBlur;
    public float _radialBlurTime;
    public float _radialBlurTotalTime;
    public CameraEffectsManager _cameraEffectsMgr;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        if (CameraEffectsManager.Inst != null)
        {
            _cameraEffectsMgr = CameraEffectsManager.Inst;
            _cameraEffectsMgr.minBlur.weight = 0;
            _radialBlurTotalTime = 0;
            // The duration is the time of the last key. With an empty curve it stays 0, and Update
            // disables the component on its first frame.
            if (onReleaseRadialBlur.length > 0)
                _radialBlurTotalTime = onReleaseRadialBlur[onReleaseRadialBlur.length - 1].time;
        }
        _radialBlurTime = 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (onReleaseRadialBlur.length > 0 && _cameraEffectsMgr != null)
        {
            float newTime = _radialBlurTime * Time.deltaTime;
            _radialBlurTime += Time.deltaTime;
            // Once elapsed time reaches the last key's time, the time is clamped, the blur weight
            // is reset to 0 and the component disables itself, so the effect plays once per
            // enable.
            if (_radialBlurTotalTime <= _radialBlurTime)
            {
                _radialBlurTime = _radialBlurTotalTime;
                _cameraEffectsMgr.minBlur.weight = 0;
                enabled = false;
            }
            else
            {
                _cameraEffectsMgr.minBlur.weight = (onReleaseRadialBlur.Evaluate(_radialBlurTime) - onReleaseRadialBlur.Evaluate(newTime)) * CameraEffectsManager.Inst._maxBlurWeight;
            }
        }
        else
            enabled = false;
    }
}
