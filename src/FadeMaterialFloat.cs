/*
 * Animates one float or colour property on a renderer's own material instance. Forward or Reverse
 * arm a timed play that Update advances each frame through InternalUpdate. FadeTo instead runs a
 * coroutine from the material's current float. The material is cached in ForwardOnEnableWait or
 * FadeTo, so one of them must run before a play starts; OnDisable stops any pending coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FadeMaterialFloat : MonoBehaviour
{
    public bool ignoreTimeScale;
    public bool playForwardOnEnable;
    public Renderer target;
    public string targetSceneReference;
    public float forwardOnEnableWaitTime;
    public float time;
    [Tooltip("If set to a number other than -1 the time will randomize between time and timeMax")]
    public float timeMax;
    public string propName;
    [Tooltip("Disable this component when it finishes.")]
    public bool disableOnFinish;
    [Header("Float")]
    public float startValue;
    public float endValue;

    [Header("Color")]
    public bool isColor;
    [ColorUsage(true, true, 0.0f, 8f,
        0.125f, 3f)] public Color startColorValue;
    [ColorUsage(true, true, 0.0f, 8f,
        0.125f, 3f)] public Color endColorValue;

    public float _curTime;
    public bool _reverse;
    public bool _finished;
    public bool _play;
    public float _time;

    public bool Play
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _play;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => _play = value;
    }

    public Material _currentMaterial;
    public string _targetMaterialName;

    public string TargetMaterialName
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _targetMaterialName;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        StartCoroutine(ForwardOnEnableWait());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        StopAllCoroutines();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator ForwardOnEnableWait()
    {
        // Any running play stops while the wait lasts, so Forward starts fresh after the delay.
        if (playForwardOnEnable) Play = false;
        if (forwardOnEnableWaitTime > 0)
            yield return new WaitForSeconds(forwardOnEnableWaitTime);
        // Renderer.material returns this renderer's own instance, so the changes do not reach the
        // shared material.
        _currentMaterial = target.material;
        _targetMaterialName = _currentMaterial.name;
        if (playForwardOnEnable) Forward();
    }

    #region Public Methods

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Forward()
    {
        _finished = false;
        
        // The random duration is picked only here; Reverse replays whatever _time the last Forward
        // chose.
        if (timeMax >= 0)
            _time = UnityEngine.Random.Range(time, timeMax);
        else
            _time = time;

        _reverse = false;
        _curTime = 0.0f;
        _play = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reverse()
    {
        _finished = false;
        _reverse = true;
        _curTime = _time;
        _play = true;
    }

    // Fades the float from where it is now to inValue over inTime, then calls inOnFinish.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FadeTo(float inValue, float inTime, Action inOnFinish)
    {
        // The Update-driven play stops so it does not fight the coroutine over the same property.
        _play = false;
        _currentMaterial = target.material;
        StartCoroutine(FadeToRoutine(_currentMaterial.GetFloat(propName), inValue, inTime, inOnFinish));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator FadeToRoutine(float inFrom, float inTo, float inTime, Action inOnFinish)
    {
        for (float elapsed = 0f; elapsed < inTime; elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
        {
            _currentMaterial.SetFloat(propName, Mathf.Lerp(inFrom, inTo, elapsed / inTime));
            yield return null;
        }
        // The loop exits before elapsed reaches inTime, so this sets the exact target. With inTime
        // zero or less, the loop never runs and only this line applies.
        _currentMaterial.SetFloat(propName, inTo);
        inOnFinish?.Invoke();
    }
    #endregion

    #region Internal

    // A fade that plays moves its time on, forward or back, each frame and sets the float; at the end it stops.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (!_play)
            return;
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        // Clamping to 0.._time makes the last step land exactly on an end, so the final
        // InternalUpdate writes the end value.
        _curTime = Mathf.Clamp(_curTime + (_reverse ? -delta : delta), 0f, _time);
        InternalUpdate();
        // Forward finishes when _curTime reaches _time; reverse finishes when it reaches 0.
        if (_reverse ? _curTime > 0f : _curTime < _time)
            return;
        _play = false;
        _finished = true;
        if (disableOnFinish)
            enabled = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InternalUpdate()
    {
        float t = _curTime / _time;

        // The square root eases out: at half the time t becomes about 0.71, so most of the change
        // happens early.
        t = Mathf.Sqrt(t);

        if (isColor)
        {
            // Color converts to Vector4 and back, so all four channels lerp together.
            Vector4 lerpRes =
                Vector4.Lerp(startColorValue, endColorValue, t);
            _currentMaterial.SetColor(propName, lerpRes);
        }
        else
        {
            float lerpRes =
                Mathf.Lerp(startValue, endValue, t);
            _currentMaterial.SetFloat(propName, lerpRes);
        }
    }
    #endregion
}
