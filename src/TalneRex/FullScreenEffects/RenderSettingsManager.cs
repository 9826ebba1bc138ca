/*
 * RenderSettingsManager fades the scene's three ambient colours. CreateEffect records the scene's
 * colours the first time it runs and registers the effect. For each playing effect, Update takes
 * the live colours as its start on the first frame and stops every other started effect. It then
 * lerps each colour toward its gradient at the time of day, or toward the recorded scene colour
 * where the gradient is null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.FullScreenEffects
{
    // An ambient override: fades the scene's ambient colours to the gradients (at the time of day), or back to the scene's own when it has none.
    public class RenderSettingsEffect
    {
        public Gradient skyColor;
        public Gradient equatorColor;
        public Gradient groundColor;
        public float fadeOutTime;
        public bool updateCubemap;
        public bool play;

        public float _time;
        public Color _fromSky, _fromEquator, _fromGround;
        public bool _started;
    }

    public class RenderSettingsManager : MonoBehaviour
    {
        public List<RenderSettingsEffect> _effects = new List<RenderSettingsEffect>();
        public bool _captured;
        public Color _sceneSky, _sceneEquator, _sceneGround;

        // 0 at the start of the day, 1 at its end.
        public static float TimeOfDay01
        {
            // Mathf.Repeat wraps the hour into 0 to 24 first: 30 gives 6, so 0.25, and -6 gives
            // 18, so 0.75; with no sky controller it is 0.
            get { return AzureSky_Controller.instance != null ? Mathf.Repeat(AzureSky_Controller.instance._timeOfTheDay, 24f) / 24f : 0f; }
        }

        public RenderSettingsEffect CreateEffect()
        {
            if (!_captured)
            {
                _sceneSky = RenderSettings.ambientSkyColor;
                _sceneEquator = RenderSettings.ambientEquatorColor;
                _sceneGround = RenderSettings.ambientGroundColor;
                _captured = true;
            }
            RenderSettingsEffect effect = new RenderSettingsEffect();
            _effects.Add(effect);
            return effect;
        }

        public void Update()
        {
            // Walking backward lets RemoveAt(i) drop the current effect without skipping the ones
            // still to visit.
            for (int i = _effects.Count - 1; i >= 0; i--)
            {
                RenderSettingsEffect effect = _effects[i];
                if (!effect.play)
                    continue;
                if (!effect._started)
                {
                    effect._started = true;
                    effect._fromSky = RenderSettings.ambientSkyColor;
                    effect._fromEquator = RenderSettings.ambientEquatorColor;
                    effect._fromGround = RenderSettings.ambientGroundColor;
                    // Unlike the lighting manager, every other started effect is stopped whatever
                    // its gradients, so one ambient override plays at a time.
                    for (int j = 0; j < _effects.Count; j++)
                        if (j != i && _effects[j]._started)
                            _effects[j].play = false;
                }
                effect._time += Time.deltaTime;
                float percent = effect.fadeOutTime > 0f ? Mathf.Clamp01(effect._time / effect.fadeOutTime) : 1f;
                float day = TimeOfDay01;
                RenderSettings.ambientSkyColor = Color.Lerp(effect._fromSky, effect.skyColor != null ? effect.skyColor.Evaluate(day) : _sceneSky, percent);
                RenderSettings.ambientEquatorColor = Color.Lerp(effect._fromEquator, effect.equatorColor != null ? effect.equatorColor.Evaluate(day) : _sceneEquator, percent);
                RenderSettings.ambientGroundColor = Color.Lerp(effect._fromGround, effect.groundColor != null ? effect.groundColor.Evaluate(day) : _sceneGround, percent);
                // Only skyColor decides removal: with no sky gradient the effect goes once its
                // fade completes, even if it has equator or ground gradients.
                if (percent >= 1f && effect.skyColor == null)
                    _effects.RemoveAt(i);
            }
            _effects.RemoveAll(e => e._started && !e.play);
        }
    }
}
