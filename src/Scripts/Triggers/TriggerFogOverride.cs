/*
 * Tweens the scene fog toward override values while the player is inside and back to the captured
 * values on exit. It can also set a weather manager's fog mask override and switch off its medium
 * fog ring. Each fade starts from the current render settings, so a fade cut short by the next
 * enter or exit carries on from where it stopped.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public class TriggerFogOverride : TriggerOnlyByPlayer
{
    [Header("Fog Amount")]
    public bool overrideFogAmount;
    public float fogStartClamp;
    public float fogEndClamp;

    [Header("Fog Color")]
    public bool overrideFogColor;
    public Color fogColor;

    [Header("Fog Sky Mask")]
    public bool overrideFogMask;
    [Range(0f, 1f)]
    public float fogMask;

    [Header("Fog Particle Layers")]
    public bool overrideFogParticleLayers;
    public bool useFogParticleLayers;
    public bool turnOffMediumFogRing;
    public bool _turnedOffMediumFogRing;

    [Header("Fade Time")]
    public float overrideTime;

    public AzureSky_Controller _skyControl;
    public WeatherManager _weatherManager;

    public float _fogStart;
    public float _fogEnd;
    public Color _fogColor;
    public Tweener _fade;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        if (_weatherManager == null)
        {
            _weatherManager = WeatherManager.inst;
        }
        // The baseline fog is captured only when no fade is running, so entering during the exit
        // fade keeps the original values instead of half-faded ones.
        if (_fade == null || !_fade.IsActive())
        {
            _fogStart = RenderSettings.fogStartDistance;
            _fogEnd = RenderSettings.fogEndDistance;
            _fogColor = RenderSettings.fogColor;
        }
        // The clamps only lower the distances: a fog start of 100 with a clamp of 40 gives 40,
        // while a clamp of 150 leaves 100.
        float start = overrideFogAmount ? Mathf.Min(_fogStart, fogStartClamp) : _fogStart;
        float end = overrideFogAmount ? Mathf.Min(_fogEnd, fogEndClamp) : _fogEnd;
        Color color = overrideFogColor ? fogColor : _fogColor;
        FadeTo(start, end, color);
        if (_weatherManager != null)
        {
            if (overrideFogMask)
            {
                _weatherManager.overrideFogMask = true;
                _weatherManager.fogMaskOverrideValue = fogMask;
                _weatherManager.fogMaskOverrideTime = overrideTime;
            }
            if (overrideFogParticleLayers && turnOffMediumFogRing && _weatherManager.ToggleMediumFogRing)
            {
                _weatherManager.ToggleMediumFogRing = false;
                // Records that this trigger turned the ring off, so exit turns it back on only in
                // that case and leaves alone a ring that was already off.
                _turnedOffMediumFogRing = true;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        FadeTo(_fogStart, _fogEnd, _fogColor);
        if (_weatherManager != null)
        {
            if (overrideFogMask)
            {
                _weatherManager.overrideFogMask = false;
            }
            if (_turnedOffMediumFogRing)
            {
                _weatherManager.ToggleMediumFogRing = true;
                _turnedOffMediumFogRing = false;
            }
        }
    }

    // Fades the scene's fog from where it is to the given values over overrideTime.
    public void FadeTo(float inStart, float inEnd, Color inColor)
    {
        // Killing the previous tween keeps two fades from writing the render settings at once.
        _fade?.Kill();
        float fromStart = RenderSettings.fogStartDistance, fromEnd = RenderSettings.fogEndDistance;
        Color fromColor = RenderSettings.fogColor;
        _fade = DOVirtual.Float(0f, 1f, overrideTime, t =>
        {
            RenderSettings.fogStartDistance = Mathf.Lerp(fromStart, inStart, t);
            RenderSettings.fogEndDistance = Mathf.Lerp(fromEnd, inEnd, t);
            RenderSettings.fogColor = Color.Lerp(fromColor, inColor, t);
        });
    }
}
