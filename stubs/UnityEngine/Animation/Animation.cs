// Stand-in for UnityEngine: AnimationClip, legacy Animation component and AnimationState (time advances while playing).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;   // settable in the stand-in: there is no curve data to measure
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
        /// <summary>
        /// Does nothing here; Unity applies the clip's curves at the given time to the object.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float weight { get; set; }
        public bool enabled { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        static readonly List<Animation> live = new List<Animation>();
        static Animation()
        {
            EngineLoop.AddSystem(LoopPhase.Animation, Tick);
            EngineLoop.AddReset(live.Clear);
        }
        public Animation() { live.Add(this); }

        readonly List<AnimationState> States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }

        public AnimationState this[string name] => States.FirstOrDefault(s => s.name == name);
        public IEnumerator GetEnumerator() => States.ToList().GetEnumerator();
        public int GetClipCount() => States.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            var s = this[newName];
            if (s == null) States.Add(s = new AnimationState { name = newName });
            s.clip = clip; s.wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
            if (this.clip == null) this.clip = clip;
        }
        public void RemoveClip(string clipName) => States.RemoveAll(s => s.name == clipName);

        public bool isPlaying => States.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled ?? false;

        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => clip != null && Play(States.FirstOrDefault(s => s.clip == clip)?.name ?? AddDefault(), mode);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var s = this[animation];
            if (s == null) return false;
            foreach (var o in States) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0f; }
            s.enabled = true; s.weight = 1f;
            return true;
        }
        /// <summary>
        /// Switches at once with no blend over fadeLength; Unity fades the weights of the states
        /// over that time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);
        public void Stop() { foreach (var s in States) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in States) s.time = 0f; }
        /// <summary>
        /// Empty here; Unity samples the current state of every animation onto the object.
        /// </summary>
        public void Sample() { }

        string AddDefault() { AddClip(clip, clip.name); return clip.name; }

        void OnEnable() { if (playAutomatically && clip != null) Play(); }

        static void Tick()
        {
            foreach (var a in live.ToArray())
            {
                if (a == null) { live.Remove(a); continue; }
                if (!a.isActiveAndEnabled) continue;
                foreach (var s in a.States)
                {
                    if (!s.enabled) continue;
                    s.time += Time.deltaTime * s.speed;
                    var wrap = s.wrapMode == WrapMode.Default ? a.wrapMode : s.wrapMode;
                    if (s.length <= 0f || s.time < s.length || wrap == WrapMode.ClampForever) continue;
                    if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) s.time %= s.length;
                    else { s.enabled = false; s.time = 0f; }
                }
            }
        }
    }
}
