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
        if (!ignoreTimeScale)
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
        if (playForwardOnEnable) Play = false;
        if (forwardOnEnableWaitTime > 0)
            yield return new WaitForSeconds(forwardOnEnableWaitTime);
        _currentMaterial = target.material;
        _targetMaterialName = _currentMaterial.name;
        if (playForwardOnEnable) Forward();
    }

    #region Public Methods

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Forward()
    {
        _finished = false;
        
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
    #endregion

    #region Internal

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InternalUpdate()
    {
        float t = _curTime / _time;

        t = Mathf.Sqrt(t);

        if (isColor)
        {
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
