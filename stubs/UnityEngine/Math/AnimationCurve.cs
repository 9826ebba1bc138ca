// Stand-in for UnityEngine: AnimationCurve, Keyframe, WrapMode (cubic Hermite over the keys' tangents).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    [Serializable]
    public struct Keyframe
    {
        /// <summary>
        /// Unlike Unity's Keyframe, this one has no inWeight, outWeight or weightedMode, so every
        /// segment is evaluated as an unweighted cubic Hermite.
        /// </summary>
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set { m_Keys.Clear(); if (value != null) m_Keys.AddRange(value); Sort(); }
        }
        public int length => m_Keys.Count;
        public Keyframe this[int index] => m_Keys[index];

        void Sort() => m_Keys.Sort((a, b) => a.time.CompareTo(b.time));

        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i >= 0) SmoothTangents(i, 0f);
            return i;
        }
        public int AddKey(Keyframe key)
        {
            foreach (var k in m_Keys) if (k.time == key.time) return -1;
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            m_Keys.Insert(i, key);
            return i;
        }
        public int MoveKey(int index, Keyframe key)
        {
            m_Keys.RemoveAt(index);
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) m_Keys[i] = key;
            else m_Keys.Insert(i, key);
            return i;
        }
        public void RemoveKey(int index) => m_Keys.RemoveAt(index);
        public void ClearKeys() => m_Keys.Clear();
        public void CopyFrom(AnimationCurve other)
        {
            m_Keys.Clear(); m_Keys.AddRange(other.m_Keys);
            preWrapMode = other.preWrapMode; postWrapMode = other.postWrapMode;
        }

        // Tangent from the neighbouring keys' slope, flattened by weight (0 = fully smooth).
        public void SmoothTangents(int index, float weight)
        {
            var k = m_Keys[index];
            float t;
            if (m_Keys.Count < 2) t = 0f;
            else if (index == 0) t = Slope(m_Keys[0], m_Keys[1]);
            else if (index == m_Keys.Count - 1) t = Slope(m_Keys[index - 1], k);
            else t = Slope(m_Keys[index - 1], m_Keys[index + 1]);
            k.inTangent = k.outTangent = t * (1f - Mathf.Clamp01(weight));
            m_Keys[index] = k;
        }
        static float Slope(Keyframe a, Keyframe b) => b.time != a.time ? (b.value - a.value) / (b.time - a.time) : 0f;

        static float WrapTime(float t, float start, float end, WrapMode mode)
        {
            float len = end - start;
            if (len <= 0f) return start;
            switch (mode)
            {
                case WrapMode.Loop: return start + Mathf.Repeat(t - start, len);
                case WrapMode.PingPong: return start + Mathf.PingPong(t - start, len);
                default: return Mathf.Clamp(t, start, end);
            }
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[n - 1].time;
            if (time < start) time = WrapTime(time, start, end, preWrapMode);
            else if (time > end) time = WrapTime(time, start, end, postWrapMode);
            int i = 0;
            while (i < n - 2 && time > m_Keys[i + 1].time) i++;
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return time >= b.time ? b.value : a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public bool Equals(AnimationCurve other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            if (other.m_Keys.Count != m_Keys.Count || preWrapMode != other.preWrapMode || postWrapMode != other.postWrapMode) return false;
            for (int i = 0; i < m_Keys.Count; i++) if (!m_Keys[i].Equals(other.m_Keys[i])) return false;
            return true;
        }
        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);
        public override int GetHashCode() => m_Keys.Count;
    }
}
