using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class FadeInOnEnable : MonoBehaviour
{
    public AnimationCurve fadeInCurve;

    public ParticleSystem _particleSystem;
    public float _fadeInTimer;
    public float _totalFadeTime;
    public float _lastTime;

    public void Awake()
    {
        _totalFadeTime = fadeInCurve.keys[fadeInCurve.length - 1].time;
        _lastTime = 0;
    }

    public void OnEnable()
    {
        StartCoroutine(FadeIn());
    }

    public IEnumerator FadeIn()
    {
        while (_fadeInTimer < _totalFadeTime)
        {
            _fadeInTimer += Time.deltaTime;

            foreach(Material m in GetComponentInChildren<MeshRenderer>().materials)
            {
                if(m.HasProperty("_TintColor"))
                    m.SetColor("_TintColor", m.GetColor("_TintColor") * (fadeInCurve.Evaluate(_fadeInTimer) - _lastTime));
            }

            _lastTime = fadeInCurve.Evaluate(_fadeInTimer);

            yield return null;
        }

        this.enabled = true;

        yield return null;
    }
}
