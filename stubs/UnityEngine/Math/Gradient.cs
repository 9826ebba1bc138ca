// Stand-in for UnityEngine: Gradient, GradientColorKey, GradientAlphaKey, GradientMode.
using System;

namespace UnityEngine
{
    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        GradientColorKey[] m_Color = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_Alpha = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode { get; set; } = GradientMode.Blend;

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_Color.Clone();
            set { m_Color = (GradientColorKey[])(value ?? new GradientColorKey[0]).Clone(); Array.Sort(m_Color, (a, b) => a.time.CompareTo(b.time)); }
        }
        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_Alpha.Clone();
            set { m_Alpha = (GradientAlphaKey[])(value ?? new GradientAlphaKey[0]).Clone(); Array.Sort(m_Alpha, (a, b) => a.time.CompareTo(b.time)); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        // Finds the key pair around t in sorted key times: lo and the fraction towards lo + 1 (0 = lo's own value).
        void Locate(int n, Func<int, float> time, float t, out int lo, out float f)
        {
            lo = 0; f = 0f;
            if (t <= time(0)) return;
            if (t >= time(n - 1)) { lo = n - 1; return; }
            while (lo < n - 2 && t > time(lo + 1)) lo++;
            if (mode == GradientMode.Fixed) { lo++; return; }
            float span = time(lo + 1) - time(lo);
            f = span > 0f ? (t - time(lo)) / span : 1f;
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (m_Color.Length > 0)
            {
                Locate(m_Color.Length, i => m_Color[i].time, time, out int i, out float f);
                c = f > 0f ? Color.LerpUnclamped(m_Color[i].color, m_Color[i + 1].color, f) : m_Color[i].color;
            }
            c.a = 1f;
            if (m_Alpha.Length > 0)
            {
                Locate(m_Alpha.Length, i => m_Alpha[i].time, time, out int i, out float f);
                c.a = f > 0f ? Mathf.LerpUnclamped(m_Alpha[i].alpha, m_Alpha[i + 1].alpha, f) : m_Alpha[i].alpha;
            }
            return c;
        }

        public bool Equals(Gradient o)
        {
            if (o is null) return false;
            if (ReferenceEquals(this, o)) return true;
            if (mode != o.mode || m_Color.Length != o.m_Color.Length || m_Alpha.Length != o.m_Alpha.Length) return false;
            for (int i = 0; i < m_Color.Length; i++) if (!m_Color[i].Equals(o.m_Color[i])) return false;
            for (int i = 0; i < m_Alpha.Length; i++) if (!m_Alpha[i].Equals(o.m_Alpha[i])) return false;
            return true;
        }
        public override bool Equals(object o) => o is Gradient g && Equals(g);
        public override int GetHashCode() => m_Color.Length ^ (m_Alpha.Length << 4);
    }
}
