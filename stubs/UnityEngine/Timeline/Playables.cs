// Stand-in for UnityEngine.Playables: PlayableDirector (time advances while playing), PlayableAsset, PlayableBinding, PlayableGraph.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing, Delayed }
    public enum DirectorWrapMode { Hold, Loop, None }
    public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }

    public struct PlayableBinding
    {
        public string streamName { get; set; }
        public Object sourceObject { get; set; }
        public Type outputTargetType { get; set; }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => double.PositiveInfinity;
        public double length => duration;   // the game reads this name too
        public virtual IEnumerable<PlayableBinding> outputs => Enumerable.Empty<PlayableBinding>();
    }

    public struct PlayableGraph
    {
        /// <summary>
        /// The graph only wraps its director. Play and Stop resume or pause that director, and it
        /// has none of the playables or outputs that Unity's graph holds.
        /// </summary>
        readonly PlayableDirector director;
        internal PlayableGraph(PlayableDirector d) { director = d; }
        public bool IsValid() => director != null && director.graphBuilt;
        public bool IsPlaying() => IsValid() && director.state == PlayState.Playing;
        public void Play() { if (IsValid()) director.Resume(); }
        public void Stop() { if (IsValid()) director.Pause(); }
        public void Destroy() { if (director != null) director.graphBuilt = false; }
    }

    public class PlayableDirector : Behaviour
    {
        static readonly List<PlayableDirector> live = new List<PlayableDirector>();
        static PlayableDirector()
        {
            EngineLoop.AddSystem(LoopPhase.Animation, Tick);
            EngineLoop.AddReset(live.Clear);
        }
        public PlayableDirector() { live.Add(this); }

        internal bool graphBuilt;
        sealed class Binding { public Object key, value; }
        readonly List<Binding> bindings = new List<Binding>();

        public PlayableAsset playableAsset { get; set; }
        public double time { get; set; }
        public double initialTime { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0d;
        public PlayState state { get; private set; }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake = true;
        public PlayableGraph playableGraph => new PlayableGraph(this);

        public event Action<PlayableDirector> played, paused, stopped;

        void Awake() { time = initialTime; if (playOnAwake && playableAsset != null) Play(); }

        public void Play()
        {
            if (playableAsset == null) return;
            graphBuilt = true;
            if (state == PlayState.Playing) return;
            state = PlayState.Playing;
            played?.Invoke(this);
        }
        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
        public void Play(PlayableAsset asset, DirectorWrapMode mode) { extrapolationMode = mode; Play(asset); }
        public void Pause()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            paused?.Invoke(this);
        }
        public void Resume() { if (state != PlayState.Playing) Play(); }
        public void Stop()
        {
            bool was = graphBuilt;
            graphBuilt = false; state = PlayState.Paused; time = initialTime;
            if (was) stopped?.Invoke(this);
        }
        /// <summary>
        /// Here Evaluate, and the two methods below it, only mark the graph built and apply nothing
        /// to bound objects. Unity's Evaluate applies the timeline's state at the current time.
        /// </summary>
        public void Evaluate() { graphBuilt = true; }
        public void RebuildGraph() { graphBuilt = true; }
        public void DeferredEvaluate() { graphBuilt = true; }

        public void SetGenericBinding(Object key, Object value) { ClearGenericBinding(key); if (key is not null) bindings.Add(new Binding { key = key, value = value }); }
        public Object GetGenericBinding(Object key) => bindings.FirstOrDefault(b => ReferenceEquals(b.key, key))?.value;
        public void ClearGenericBinding(Object key) => bindings.RemoveAll(b => ReferenceEquals(b.key, key));

        static void Tick()
        {
            foreach (var d in live.ToArray())
            {
                if (d == null) { live.Remove(d); continue; }
                if (d.state != PlayState.Playing || !d.isActiveAndEnabled) continue;
                // In this stub DSPClock gets the unscaled frame time. Unity advances a DSPClock
                // director by the audio DSP clock.
                double dt = d.timeUpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : d.timeUpdateMode == DirectorUpdateMode.Manual ? 0d : Time.unscaledDeltaTime;
                d.time += dt;
                double len = d.duration;
                if (d.time < len) continue;
                switch (d.extrapolationMode)
                {
                    case DirectorWrapMode.Hold: d.time = len; break;
                    case DirectorWrapMode.Loop: d.time = len > 0 ? d.time % len : 0d; break;
                    default: d.Stop(); break;
                }
            }
        }
    }
}
