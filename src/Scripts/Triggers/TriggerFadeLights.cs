/*
 * Awake records each light's authored intensity and switches the light off, and the enter and exit
 * actions only set _inTrigger. Update moves a timer toward lightFadeTime or toward zero, scales
 * each light by the timer's fraction and disables it at zero.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Fade in a light when the player enters this trigger.
/// </summary>
public class TriggerFadeLights : TriggerOnlyByPlayer
{
    public float lightFadeTime = 2f;
    public Light[] lights;

    public float[] _lightIntensity;
    public float _currentLightFadeTime;
    public bool _inTrigger;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
        base.Awake();
        _lightIntensity = new float[lights.Length];
        for (int i = 0; i < lights.Length; i++)
        {
            _lightIntensity[i] = lights[i].intensity;
            lights[i].intensity = 0f;
            lights[i].enabled = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        _inTrigger = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        _inTrigger = false;
    }

    // The lights fade up to their own intensity while the player is inside and back down after.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
        base.Update();
        // The timer moves on from wherever it is, so leaving mid-fade fades out from the current
        // level: with a fade time of 2 and 1.5 seconds in, exit starts at 75% and reaches zero
        // after 1.5 seconds.
        _currentLightFadeTime = Mathf.MoveTowards(_currentLightFadeTime, _inTrigger ? lightFadeTime : 0f, Time.deltaTime);
        float percent = lightFadeTime > 0f ? _currentLightFadeTime / lightFadeTime : (_inTrigger ? 1f : 0f);
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].intensity = _lightIntensity[i] * percent;
            lights[i].enabled = percent > 0f;
        }
    }
}
