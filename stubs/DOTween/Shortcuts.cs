// Stand-in for DOTween: the DO… shortcut extensions the game calls (Transform, Material, Graphic, CanvasGroup).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static T On<T>(T t, object target) where T : Tween { t.target = target; return t; }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => On(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => On(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);

        // A deterministic shake: each axis oscillates `vibrato` times over the tween, fading back to the start.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            var t = DOTween.Make<Vector3, VectorOptions>(() => target.localPosition, x => target.localPosition = x, Vector3.zero, duration, null);
            // randomness is never read; real DOTween uses it to vary the direction of each shake
            // step.
            t.lerp = (start, _, k) =>
            {
                if (k >= 1) return start;
                float a = fadeOut ? 1 - k : 1, w = k * vibrato * 2 * MathF.PI;
                var p = start + new Vector3(strength.x * MathF.Sin(w), strength.y * MathF.Sin(w + 2.1f), strength.z * MathF.Sin(w + 4.2f)) * a;
                return snapping ? new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z)) : p;
            };
            return On(t, target);
        }
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
            => On(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, string property, float duration)
            => On(DOTween.To(() => target.GetColor(property), x => target.SetColor(property, x), endValue, duration), target);
        public static Tweener DOColor(this Material target, Gradient gradient, float duration)
            => On(DOVirtual.Float(0, 1, duration, k => target.color = gradient.Evaluate(k)), target);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
            => On(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target);
        public static Tweener DOColor(this Graphic target, Gradient gradient, float duration)
            => On(DOVirtual.Float(0, 1, duration, k => target.color = gradient.Evaluate(k)), target);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => On(DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration), target);
    }
}
