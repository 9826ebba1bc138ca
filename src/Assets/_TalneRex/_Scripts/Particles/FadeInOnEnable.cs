/*
 * Fades in the tint of a child mesh's materials each time the object is enabled. Awake records
 * each material's starting _TintColor. The FadeIn coroutine that OnEnable starts multiplies that
 * stored colour by the curve's value each frame until the timer passes the curve's last key.
 */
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
    private Dictionary<Material, Color> _baseColors = new Dictionary<Material, Color>();

    public void Awake()
    {
        // The fade lasts as long as the curve's last key time, so a last key at 1.5 gives a
        // 1.5-second fade; the curve needs at least one key.
        _totalFadeTime = fadeInCurve.keys[fadeInCurve.length - 1].time;
        foreach (Material m in GetComponentInChildren<MeshRenderer>().materials)
        {
            if (m.HasProperty("_TintColor"))
                _baseColors[m] = m.GetColor("_TintColor");
        }
        _lastTime = 0;
    }

    public void OnEnable()
    {
        _fadeInTimer = 0;
        _lastTime = 0;
        StartCoroutine(FadeIn());
    }

    public IEnumerator FadeIn()
    {
        while (_fadeInTimer < _totalFadeTime)
        {
            _fadeInTimer += Time.deltaTime;

            foreach(Material m in GetComponentInChildren<MeshRenderer>().materials)
            {
                Color baseColor;
                if(m.HasProperty("_TintColor") && _baseColors.TryGetValue(m, out baseColor))
                    m.SetColor("_TintColor", baseColor * fadeInCurve.Evaluate(_fadeInTimer));
            }

            _lastTime = fadeInCurve.Evaluate(_fadeInTimer);

            yield return null;
        }

        this.enabled = true;

        yield return null;
    }
}
