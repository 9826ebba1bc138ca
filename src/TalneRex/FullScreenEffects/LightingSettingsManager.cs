/*
 * LightingSettingsManager plays lighting overrides: CreateLightingSettingsEffect registers an
 * effect, the caller fills it in and sets play, and Update fades it each frame. On an effect's
 * first playing frame the manager takes the live value as its start. It also records the scene's
 * value for that mode if none is stored yet, and stops other started effects of the same mode. Get
 * and Set map each mode to the sun light, the moon light, reflection intensity or the volumetric
 * light renderers, and stopped effects are dropped at the end of Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.FullScreenEffects
{
    // A lighting override: one of the sun, moon, reflections or volumetric light fades to its curve (at the time of day), or back to the scene's own without one.
    public class LightingSettingsEffect
    {
        public enum PlayMode
        {
            SunIntensityCurve,
            MoonIntensityCurve,
            ProbeReflectionIntensityCurve,
            EnableVolumetricLight,
            DisableVolumetricLight
        }

        public AnimationCurve sunLightIntensity;
        public AnimationCurve moonLightIntensity;
        public AnimationCurve probeReflectionIntensity;
        public float fadeOutTime;
        public PlayMode playMode;
        public bool play;

        /// <summary>
        /// Seconds since the effect started, and the live value it fades from, taken on its first
        /// playing frame.
        /// </summary>
        public float _time;
        public float _from;
        public bool _started;
    }

    public class LightingSettingsManager : MonoBehaviour
    {
        [Tooltip("The moon's light; the sun is the scene's sun light")]
        public Light moonLight;

        public List<LightingSettingsEffect> _effects = new List<LightingSettingsEffect>();
        /// <summary>
        /// Filled per mode the first time an effect of that mode starts and never cleared, so later
        /// effects without a curve fade back to that first value.
        /// </summary>
        public Dictionary<LightingSettingsEffect.PlayMode, float> _sceneValues = new Dictionary<LightingSettingsEffect.PlayMode, float>();

        public LightingSettingsEffect CreateLightingSettingsEffect()
        {
            LightingSettingsEffect effect = new LightingSettingsEffect();
            _effects.Add(effect);
            return effect;
        }

        public float Get(LightingSettingsEffect.PlayMode inMode)
        {
            switch (inMode)
            {
                case LightingSettingsEffect.PlayMode.SunIntensityCurve: return RenderSettings.sun != null ? RenderSettings.sun.intensity : 0f;
                case LightingSettingsEffect.PlayMode.MoonIntensityCurve: return moonLight != null ? moonLight.intensity : 0f;
                case LightingSettingsEffect.PlayMode.ProbeReflectionIntensityCurve: return RenderSettings.reflectionIntensity;
                // Both volumetric modes land here and read the same on/off state as 1 or 0.
                default: return VolumetricLightOn ? 1f : 0f;
            }
        }

        public void Set(LightingSettingsEffect.PlayMode inMode, float inValue)
        {
            switch (inMode)
            {
                case LightingSettingsEffect.PlayMode.SunIntensityCurve: if (RenderSettings.sun != null) RenderSettings.sun.intensity = inValue; break;
                case LightingSettingsEffect.PlayMode.MoonIntensityCurve: if (moonLight != null) moonLight.intensity = inValue; break;
                case LightingSettingsEffect.PlayMode.ProbeReflectionIntensityCurve: RenderSettings.reflectionIntensity = inValue; break;
                // Fractional values from a fade are thresholded: fading from 0 to 1 leaves the
                // renderers off until the lerped value passes 0.5.
                default: VolumetricLightOn = inValue > 0.5f; break;
            }
        }

        public bool VolumetricLightOn
        {
            // The true argument includes inactive objects; the getter reads only the first
            // renderer found, while the setter switches every one.
            get { VolumetricLightRenderer renderer = FindObjectOfType<VolumetricLightRenderer>(true); return renderer != null && renderer.enabled; }
            set { foreach (VolumetricLightRenderer renderer in FindObjectsOfType<VolumetricLightRenderer>(true)) renderer.enabled = value; }
        }

        public static AnimationCurve Curve(LightingSettingsEffect inEffect)
        {
            switch (inEffect.playMode)
            {
                case LightingSettingsEffect.PlayMode.SunIntensityCurve: return inEffect.sunLightIntensity;
                case LightingSettingsEffect.PlayMode.MoonIntensityCurve: return inEffect.moonLightIntensity;
                case LightingSettingsEffect.PlayMode.ProbeReflectionIntensityCurve: return inEffect.probeReflectionIntensity;
                default: return null;
            }
        }

        public void Update()
        {
            for (int i = _effects.Count - 1; i >= 0; i--)
            {
                LightingSettingsEffect effect = _effects[i];
                if (!effect.play)
                    continue;
                LightingSettingsEffect.PlayMode mode = effect.playMode;
                if (!effect._started)
                {
                    effect._started = true;
                    if (!_sceneValues.ContainsKey(mode))
                        _sceneValues[mode] = Get(mode);
                    effect._from = Get(mode);
                    // Only one started effect per mode plays; the others are flagged off and
                    // removed by the RemoveAll below.
                    foreach (LightingSettingsEffect other in _effects)
                        if (other != effect && other._started && other.playMode == mode)
                            other.play = false;
                }
                effect._time += Time.deltaTime;
                // A fadeOutTime of zero or less jumps straight to the target; with 2 seconds, 0.5
                // seconds in gives percent 0.25.
                float percent = effect.fadeOutTime > 0f ? Mathf.Clamp01(effect._time / effect.fadeOutTime) : 1f;
                AnimationCurve curve = Curve(effect);
                float target = mode == LightingSettingsEffect.PlayMode.EnableVolumetricLight ? 1f
                    : mode == LightingSettingsEffect.PlayMode.DisableVolumetricLight ? 0f
                    : curve != null ? curve.Evaluate(RenderSettingsManager.TimeOfDay01) : _sceneValues[mode];
                Set(mode, Mathf.Lerp(effect._from, target, percent));
                // An effect with a curve keeps following the time of day until play is cleared
                // elsewhere; volumetric and curveless effects end once the fade completes.
                if (percent >= 1f && curve == null)
                    effect.play = false;
            }
            // Effects created but never played still have _started false and stay in the list.
            _effects.RemoveAll(e => e._started && !e.play);
        }
    }
}
