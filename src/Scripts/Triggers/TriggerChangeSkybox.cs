/*
 * Switches the render skybox to a given material while the player is inside and back to the
 * previous one on exit. With fadeBlendCubemaps, the material's _Blend float is driven from 0 to 1
 * after entry and from 1 to 0 after exit, by time or by blendCurve. In that mode the old skybox
 * returns only when the exit blend completes; otherwise the swap back is immediate. OnDisable puts
 * the old skybox back if a switch was in effect.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class TriggerChangeSkybox : TriggerOnlyByPlayer
{
    public Material skybox;
    [Tooltip("When entering the trigger the blend will go from 0 to 1, and reverse on exit.")]
    public bool                 fadeBlendCubemaps;
    public float blendTime;
    public bool blendBasedOnCurve;
    [Tooltip("X = time, Y = amount 0-1")]
    public AnimationCurve       blendCurve;

    public Material             _oldSkybox;

    public float _currentBlendTime = 0;
    public bool _entered;
    public bool _exited;

    public const string BlendProperty = "_Blend";

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
        base.Awake();
        _oldSkybox = RenderSettings.skybox;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        ForceEnter();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        ForceExit();
    }

    /// <summary>
    /// Force an enter
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceEnter()
    {
        // The previous skybox is recorded only on a fresh enter and only when it differs, so
        // re-entering during an exit fade does not record this material as the one to return to.
        if (!_entered && RenderSettings.skybox != skybox)
            _oldSkybox = RenderSettings.skybox;
        _entered = true;
        _exited = false;
        _currentBlendTime = 0f;
        RenderSettings.skybox = skybox;
        if (fadeBlendCubemaps && skybox != null)
            skybox.SetFloat(BlendProperty, 0f);
    }

    /// <summary>
    /// Force an exit
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceExit()
    {
        _entered = false;
        _exited = true;
        _currentBlendTime = 0f;
        if (!fadeBlendCubemaps || skybox == null)
        {
            RenderSettings.skybox = _oldSkybox;
            _exited = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
        base.Update();
        if (!fadeBlendCubemaps || skybox == null || (!_entered && !_exited))
            return;
        _currentBlendTime += Time.deltaTime;
        float percent = blendTime > 0f ? Mathf.Clamp01(_currentBlendTime / blendTime) : 1f;
        // The curve is evaluated at elapsed seconds, not at the 0 to 1 percent, while the end of
        // an exit still waits for the percent to reach 1.
        float amount = blendBasedOnCurve && blendCurve != null ? Mathf.Clamp01(blendCurve.Evaluate(_currentBlendTime)) : percent;
        skybox.SetFloat(BlendProperty, _entered ? amount : 1f - amount);
        if (_exited && percent >= 1f)
        {
            RenderSettings.skybox = _oldSkybox;
            _exited = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDisable()
    {
        base.OnDisable();
        if (_entered || _exited)
            RenderSettings.skybox = _oldSkybox;
        _entered = _exited = false;
    }
}
