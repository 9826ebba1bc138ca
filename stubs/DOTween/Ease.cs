// Stand-in for DOTween: the Ease enum and the easing functions.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    // The game calls ease.Evaluate(t) on its Ease fields.
    public static class EaseExtensions
    {
        public static float Evaluate(this Ease ease, float t) => Eases.Evaluate(ease, t);
    }

    static class Eases
    {
        /// <summary>
        /// Back's overshoot is fixed here at DOTween's default, 1.70158, whereas DOTween's SetEase
        /// can pass another overshoot.
        /// </summary>
        const float Back = 1.70158f, HalfPi = MathF.PI / 2;

        internal static float Evaluate(Ease e, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * HalfPi);
                case Ease.OutSine: return MathF.Sin(t * HalfPi);
                case Ease.InOutSine: return (1 - MathF.Cos(MathF.PI * t)) / 2;
                case Ease.InExpo: return MathF.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return 1 - MathF.Pow(2, -10 * t);
                case Ease.InOutExpo: return t < .5f ? MathF.Pow(2, 20 * t - 10) / 2 : (2 - MathF.Pow(2, -20 * t + 10)) / 2;
                case Ease.InCirc: return 1 - MathF.Sqrt(1 - t * t);
                case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < .5f ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2 : (MathF.Sqrt(1 - MathF.Pow(-2 * t + 2, 2)) + 1) / 2;
                case Ease.InElastic: return -MathF.Pow(2, 10 * t - 10) * MathF.Sin((10 * t - 10.75f) * 2 * MathF.PI / 3);
                case Ease.OutElastic: return MathF.Pow(2, -10 * t) * MathF.Sin((10 * t - .75f) * 2 * MathF.PI / 3) + 1;
                case Ease.InOutElastic:
                    float s = MathF.Sin((20 * t - 11.125f) * 2 * MathF.PI / 4.5f);
                    return t < .5f ? -MathF.Pow(2, 20 * t - 10) * s / 2 : MathF.Pow(2, -20 * t + 10) * s / 2 + 1;
                case Ease.InBack: return (Back + 1) * t * t * t - Back * t * t;
                case Ease.OutBack: { float u = t - 1; return 1 + (Back + 1) * u * u * u + Back * u * u; }
                case Ease.InOutBack:
                {
                    const float c = Back * 1.525f;
                    return t < .5f ? 4 * t * t * ((c + 1) * 2 * t - c) / 2 : (MathF.Pow(2 * t - 2, 2) * ((c + 1) * (2 * t - 2) + c) + 2) / 2;
                }
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < .5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
            }
            if (e >= Ease.InQuad && e <= Ease.InOutQuint)
            {
                int n = e - Ease.InQuad, p = n / 3 + 2;
                switch (n % 3)
                {
                    case 0: return MathF.Pow(t, p);
                    case 1: return 1 - MathF.Pow(1 - t, p);
                    default: return t < .5f ? MathF.Pow(2, p - 1) * MathF.Pow(t, p) : 1 - MathF.Pow(-2 * t + 2, p) / 2;
                }
            }
            return Evaluate(Ease.OutQuad, t); // Unset: DOTween's default ease
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + .75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + .9375f; }
            t -= 2.625f / d; return n * t * t + .984375f;
        }
    }
}
