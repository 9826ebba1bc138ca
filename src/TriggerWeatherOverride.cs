/*
 * While the player is inside, overrides the blizzard timer range and raises the shared cold
 * multiplier. On exit the multiplier tweens back to 1 and the blizzard timer resets, after which
 * UpdateSnowEffects sends the snow override index together with Acted.
 */
using DG.Tweening;
using TalneRex.UI;
using UnityEngine;
using UnityEngine.Serialization;

public class TriggerWeatherOverride : TriggerOnlyByPlayer
{
    [Tooltip("The snow level we want to override to. -1 means we don't want to override")]
    public int m_IntensityOverrideIndex;
    public string intensityOverrideIndexDifficulty;
    public bool overrideBlizzardWaitTime;
    public float minBlizzardTimer;
    public string minBlizzardTimerDifficulty;
    public float maxBlizzardTimer;
    public string maxBlizzardTimerDifficulty;
    public bool increaseColdEffect;
    public float coldIncreaseMultiplier;
    public string coldIncreaseMultiplierDifficulty;
    public bool doBlueOverlay;
    public float blueOverlayIntensity;
    public Ease easeType;
    public float duration;

    public CameraEffectsManager _cameraEffectsMgr;
    public Tweener _tweener;
    
    public override void Awake()
    {
        base.Awake();
        _cameraEffectsMgr = FindObjectOfType<CameraEffectsManager>();
    }

    public override void EnterTriggerAction()
    {
        if (overrideBlizzardWaitTime)
        {
            WeatherManager.Inst.ChangeBlizzardTimer(minBlizzardTimer,maxBlizzardTimer);
        }

        if (increaseColdEffect)
        {
            // Two tweens write the same static multiplier: an untracked one from 0 to 1 over a
            // second, and the stored _tweener from its current value to coldIncreaseMultiplier
            // over five seconds; only the stored one can be killed on exit.
            DOVirtual.Float( 0, 1, 1f, (a)=>SyntaxHolder.coldIncreaseMultiplier = a );
            _tweener?.Kill();
            _tweener = DOVirtual.Float(SyntaxHolder.coldIncreaseMultiplier, coldIncreaseMultiplier, 5f, (a)=>SyntaxHolder.coldIncreaseMultiplier = a );
        }

    }
    
    public override void ExitTriggerAction()
    {
        _tweener?.Kill();

        // Eased by easeType over duration, then set to exactly 1 on completion.
        _tweener = DOVirtual.Float(SyntaxHolder.coldIncreaseMultiplier, 1, duration, (a) => SyntaxHolder.coldIncreaseMultiplier = a)
            .OnComplete(OnCompleteFadeOutTweener).SetEase(easeType);
        
        if (WeatherManager.Inst != null)
        {
            WeatherManager.Inst.ResetBlizzardTimerToDefault();
            UpdateSnowEffects();
        }
    }

    // While the player is inside, the weather holds the overriding snow level; outside it goes back.
    public void UpdateSnowEffects()
    {
        if (m_IntensityOverrideIndex != -1)
            WeatherManager.Inst.SetWeatherOverride(m_IntensityOverrideIndex, Acted);
    }

    public void OnCompleteFadeOutTweener()
    {
        SyntaxHolder.coldIncreaseMultiplier  = 1f;
    }

}
