/*
 * Fades a set of ghost renderers in and out through a float shader property, switching
 * rootGOToggle on before fading in and off after fading out. Entering resets a timer; while it
 * stays under maxEnabledTime, Update fades the ghosts up to an intensity of 0.65, except in the
 * daytime too-close case, where it lowers each renderer's intensity per frame instead. Past
 * maxEnabledTime, or on exit or disable, Fade(false) tweens them to zero.
 */
using DG.Tweening;
using UnityEngine;

public class TriggerShowGhosts : TriggerOnlyByPlayer
{
    public GameObject rootGOToggle;

    public Renderer[] ghostRenderers;
    public string intensityProperty;
    public float fadeDuration;
    public float maxEnabledTime;
    public float fadeOutTooCloseDistance;
    public float distanceFadeSpeed;

    public const float nightTimeStart = 22.5f;
    public const float nightTimeEnd   = 1.4f;

    public Tweener[] _tweeners;
    public float _timeSinceEnter;
    public bool  _isOn;
    public bool  _fadedOut;
    
    public float[] _intensity;
    public bool _distanceFadedOut;
    public Transform _playerTransform;
    
    public override void Awake()
    {
        base.Awake();
        _tweeners = new Tweener[ghostRenderers.Length];
        _intensity = new float[ghostRenderers.Length];
        _fadedOut = true;
        for (int i = 0; i < ghostRenderers.Length; ++i)
        {
            _intensity[i] = 0;
            ghostRenderers[i].material.SetFloat(intensityProperty, 0);
        }
        rootGOToggle.SetActive(false);
    }

    public override void EnterTriggerAction()
    {
        _timeSinceEnter = 0;
        Update();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        _playerTransform = null;
        ExitTriggerAction();
    }

    public void Fade(bool inOn)
    {
        // Fade returns at once when already heading to the requested state, so calling it every
        // frame doesn't restart the tweens.
        if (_fadedOut != inOn) return;
        _fadedOut = !inOn;
        if (inOn) rootGOToggle.SetActive(true);
        for (int i = 0; i < ghostRenderers.Length; ++i)
        {
            var ghostRenderer = ghostRenderers[i];
            _tweeners[i]?.Kill();
            float curIntensity = ghostRenderer.material.GetFloat(intensityProperty);
            // Tween length scales with the distance left: fading in from 0.325 with a fadeDuration
            // of 2 takes (0.65 - 0.325) / 0.65 * 2 = 1 second.
            if (inOn)
                _tweeners[i] = DOVirtual.Float(curIntensity, 0.65f,
                    Mathf.Lerp(0, fadeDuration, (0.65f - curIntensity) / 0.65f),
                    (value) => { ghostRenderer.material.SetFloat(intensityProperty, value); });
            else
                _tweeners[i] = DOVirtual.Float(curIntensity, 0,
                    Mathf.Lerp(0, fadeDuration, curIntensity / 0.65f),
                    (value) => { ghostRenderer.material.SetFloat(intensityProperty, value); }).OnComplete(
                    () => { if (_fadedOut) OnFadeReachesZero();});
        }
    }

    public void OnFadeReachesZero()
    {
        rootGOToggle.SetActive(false);
    }

    public override void ExitTriggerAction()
    {
        Fade(false);
    }

    public override void Update()
    {
        base.Update();

        _timeSinceEnter += Time.deltaTime;
        if (_timeSinceEnter <= maxEnabledTime)
        {
            bool isNight = GameMaster.IsNightTime(nightTimeStart, nightTimeEnd);
            float SqrMagnitude;
            if (_playerTransform == null)
                SqrMagnitude = (Player.Local.transform.position - transform.position).sqrMagnitude;
            else
                SqrMagnitude = (_playerTransform.position - transform.position).sqrMagnitude;
            // _distanceFadedOut is refreshed only when no player transform is cached, and is true
            // when the player is within fadeOutTooCloseDistance.
            if (isNight || _distanceFadedOut == false)
            {  
                
                if (_playerTransform == null)
                    if (SqrMagnitude > fadeOutTooCloseDistance * fadeOutTooCloseDistance)
                        _distanceFadedOut = false;
                    else
                        _distanceFadedOut = true;
            }

            bool isDistanceEnabled = false;
            // By day with the flag set and the player farther than 2 m, this manual fade replaces
            // Fade(true); within 2 m the flag stays set and the normal fade-in runs.
            if (isNight == false && _distanceFadedOut)
            {
                //  Player is too close, fade out faster
                if (SqrMagnitude > 4)
                {
                    isDistanceEnabled = true;
                    float moveSpeed = Player.Local.GetComponent<CharacterController>().velocity.sqrMagnitude;
                    rootGOToggle.SetActive(true);
                    for (int i = 0; i < ghostRenderers.Length; ++i)
                    {
                        // Each frame drops intensity by (deltaTime + clamp01(squared speed *
                        // distanceFadeSpeed)) / fadeDuration * 0.65: deltaTime 0.02, a clamped
                        // term of 0.5 and fadeDuration 2 give 0.169, then it is clamped to 0 to
                        // 0.65.
                        _intensity[i] = ghostRenderers[i].material.GetFloat(intensityProperty) - (Time.deltaTime + Mathf.Clamp01(moveSpeed * distanceFadeSpeed)) / fadeDuration * 0.65f;
                        _intensity[i] = Mathf.Clamp(_intensity[i], 0, 0.65f);
                        ghostRenderers[i].material.SetFloat(intensityProperty, _intensity[i]);
                    }

                    if (SqrMagnitude > fadeOutTooCloseDistance * fadeOutTooCloseDistance)
                    {
                        _distanceFadedOut = false;
                    }
                }
                else
                {
                    _distanceFadedOut = true;
                }   
            }
            
            if (isDistanceEnabled == false)
            {
                Fade(true);
            }
        }
        else
            Fade(false);
    }
}
