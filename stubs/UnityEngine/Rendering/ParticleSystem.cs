// Stand-in for UnityEngine: ParticleSystem (play state and time advance; particleCount is a plain count), its modules, MinMaxCurve/MinMaxGradient.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, ConeVolume = 7, Circle = 10, SingleSidedEdge = 12, MeshRenderer = 13, SkinnedMeshRenderer = 14, BoxShell = 15, BoxEdge = 16, Donut = 17, Rectangle = 18, Sprite = 19, SpriteRenderer = 20 }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax, curveMultiplier;
            public AnimationCurve curveMin, curveMax;
            public MinMaxCurve(float constant) : this() { constantMin = constantMax = constant; curveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; curveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { mode = ParticleSystemCurveMode.TwoCurves; curveMultiplier = multiplier; curveMin = min; curveMax = max; }
            public float constant { get => constantMax; set => constantMax = value; }
            public AnimationCurve curve { get => curveMax; set => curveMax = value; }
            // Unity's "...Multiplier" of a module: the constant in constant modes, else the curve multiplier.
            internal float Mult { get => mode == ParticleSystemCurveMode.Constant || mode == ParticleSystemCurveMode.TwoConstants ? constantMax : curveMultiplier; set { if (mode == ParticleSystemCurveMode.Constant || mode == ParticleSystemCurveMode.TwoConstants) constantMax = value; else curveMultiplier = value; } }
            public float Evaluate(float time) => Evaluate(time, 1f);
            public float Evaluate(float time, float lerpFactor) => mode switch
            {
                ParticleSystemCurveMode.Constant => constantMax,
                ParticleSystemCurveMode.TwoConstants => Mathf.Lerp(constantMin, constantMax, lerpFactor),
                ParticleSystemCurveMode.Curve => (curveMax?.Evaluate(time) ?? 0f) * curveMultiplier,
                _ => Mathf.Lerp(curveMin?.Evaluate(time) ?? 0f, curveMax?.Evaluate(time) ?? 0f, lerpFactor) * curveMultiplier,
            };
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin, colorMax;
            public Gradient gradientMin, gradientMax;
            public MinMaxGradient(Color color) : this() { colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }
            public MinMaxGradient(Gradient min, Gradient max) : this() { mode = ParticleSystemGradientMode.TwoGradients; gradientMin = min; gradientMax = max; }
            public Color color { get => colorMax; set => colorMax = value; }
            public Gradient gradient { get => gradientMax; set => gradientMax = value; }
            public Color Evaluate(float time) => Evaluate(time, 1f);
            public Color Evaluate(float time, float lerpFactor) => mode switch
            {
                ParticleSystemGradientMode.Color => colorMax,
                ParticleSystemGradientMode.TwoColors => Color.Lerp(colorMin, colorMax, lerpFactor),
                ParticleSystemGradientMode.TwoGradients => Color.Lerp(gradientMin?.Evaluate(time) ?? Color.white, gradientMax?.Evaluate(time) ?? Color.white, lerpFactor),
                _ => gradientMax?.Evaluate(mode == ParticleSystemGradientMode.RandomColor ? lerpFactor : time) ?? Color.white,
            };
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        internal sealed class Data
        {
            internal float duration = 5f, simulationSpeed = 1f;
            internal bool loop = true, playOnAwake = true;
            internal MinMaxCurve startDelay = 0f, startLifetime = 5f, startSpeed = 5f, startSize = 1f;
            internal MinMaxGradient startColor = Color.white;
            internal int maxParticles = 1000;
            internal bool emission = true;
            internal MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f;
            internal bool shape = true;
            internal ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            internal float radius = 1f, angle = 25f, length = 5f, randomPositionAmount;
            internal Vector3 position, rotation;
            internal Texture2D texture;
        }

        public struct MainModule
        {
            readonly Data d; internal MainModule(Data d) { this.d = d; }
            public float duration { get => d.duration; set => d.duration = Math.Max(0.05f, value); }
            public bool loop { get => d.loop; set => d.loop = value; }
            public bool playOnAwake { get => d.playOnAwake; set => d.playOnAwake = value; }
            public float simulationSpeed { get => d.simulationSpeed; set => d.simulationSpeed = value; }
            public MinMaxCurve startDelay { get => d.startDelay; set => d.startDelay = value; }
            public float startDelayMultiplier { get => d.startDelay.Mult; set => d.startDelay.Mult = value; }
            public MinMaxCurve startLifetime { get => d.startLifetime; set => d.startLifetime = value; }
            public float startLifetimeMultiplier { get => d.startLifetime.Mult; set => d.startLifetime.Mult = value; }
            public MinMaxCurve startSpeed { get => d.startSpeed; set => d.startSpeed = value; }
            public float startSpeedMultiplier { get => d.startSpeed.Mult; set => d.startSpeed.Mult = value; }
            public MinMaxCurve startSize { get => d.startSize; set => d.startSize = value; }
            public float startSizeMultiplier { get => d.startSize.Mult; set => d.startSize.Mult = value; }
            public MinMaxGradient startColor { get => d.startColor; set => d.startColor = value; }
            public int maxParticles { get => d.maxParticles; set => d.maxParticles = Math.Max(0, value); }
        }

        public struct EmissionModule
        {
            readonly Data d; internal EmissionModule(Data d) { this.d = d; }
            public bool enabled { get => d.emission; set => d.emission = value; }
            public MinMaxCurve rateOverTime { get => d.rateOverTime; set => d.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => d.rateOverTime.Mult; set => d.rateOverTime.Mult = value; }
            public MinMaxCurve rateOverDistance { get => d.rateOverDistance; set => d.rateOverDistance = value; }
            public float rateOverDistanceMultiplier { get => d.rateOverDistance.Mult; set => d.rateOverDistance.Mult = value; }
        }

        public struct ShapeModule
        {
            readonly Data d; internal ShapeModule(Data d) { this.d = d; }
            public bool enabled { get => d.shape; set => d.shape = value; }
            public ParticleSystemShapeType shapeType { get => d.shapeType; set => d.shapeType = value; }
            public float radius { get => d.radius; set => d.radius = value; }
            public float angle { get => d.angle; set => d.angle = value; }
            public float length { get => d.length; set => d.length = value; }
            public float randomPositionAmount { get => d.randomPositionAmount; set => d.randomPositionAmount = value; }
            public Vector3 position { get => d.position; set => d.position = value; }
            public Vector3 rotation { get => d.rotation; set => d.rotation = value; }
            public Texture2D texture { get => d.texture; set => d.texture = value; }
        }

        static readonly List<ParticleSystem> all = new List<ParticleSystem>();
        static ParticleSystem()
        {
            EngineLoop.AddSystem(LoopPhase.Update, UpdateAll);
            EngineLoop.AddReset(all.Clear);
        }
        public ParticleSystem() { all.Add(this); }

        Data d = new Data();
        bool playing, paused, emitting;
        float m_time, delayLeft, dying;
        int count;

        public MainModule main => new MainModule(d);
        public EmissionModule emission => new EmissionModule(d);
        public ShapeModule shape => new ShapeModule(d);

        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing && !paused;
        public bool isEmitting => emitting && playing && !paused;
        /// <summary>
        /// Emit is the only thing that raises this count. Advance never spawns particles from the
        /// emission rate, unlike Unity, where an emitting system adds particles over time.
        /// </summary>
        public int particleCount => count;
        public float time { get => m_time; set => m_time = Mathf.Clamp(value, 0f, d.duration); }

        // Older single-value forms, kept by Unity as shortcuts into the modules.
        public float startSize { get => d.startSize.constant; set => d.startSize = value; }
        public float startSpeed { get => d.startSpeed.constant; set => d.startSpeed = value; }
        public float startLifetime { get => d.startLifetime.constant; set => d.startLifetime = value; }
        public float startDelay { get => d.startDelay.constant; set => d.startDelay = value; }
        public Color startColor { get => d.startColor.color; set => d.startColor = value; }
        public float emissionRate { get => d.rateOverTime.constant; set => d.rateOverTime = value; }

        void Each(bool withChildren, Action<ParticleSystem> a)
        {
            if (!withChildren) { a(this); return; }
            foreach (var p in GetComponentsInChildren<ParticleSystem>()) a(p);
        }

        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => p.PlaySelf());
        void PlaySelf()
        {
            if (paused) { paused = false; return; }
            if (playing && emitting) return;
            if (!playing) { m_time = 0f; delayLeft = d.startDelay.Evaluate(0f); }
            playing = emitting = true; dying = 0f;
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => Each(withChildren, p => p.StopSelf(stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear));
        void StopSelf(bool clear)
        {
            emitting = false; paused = false; dying = 0f;
            if (clear || count == 0) Finish();
        }
        void Finish() { playing = emitting = paused = false; count = 0; m_time = 0f; }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) => Each(withChildren, p => { if (p.playing) p.paused = true; });
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) => Each(withChildren, p => p.count = 0);
        /// <summary>
        /// Emitted particles get no lifetime of their own here, unlike Unity. The count is capped
        /// at maxParticles and stays until Clear, a clearing Stop or the end of the system's run. A
        /// negative count adds nothing.
        /// </summary>
        public void Emit(int count) => this.count = Math.Min(d.maxParticles, this.count + Math.Max(0, count));
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren)
        {
            bool alive = false;
            Each(withChildren, p => alive |= p.playing || p.count > 0);
            return alive;
        }
        public void Simulate(float t) => Simulate(t, true, true, true);
        /// <summary>
        /// fixedTimeStep is ignored here, and t is always advanced in one single step. In Unity, a
        /// true value splits the time into fixed steps.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart = true, bool fixedTimeStep = true)
        {
            Each(withChildren, p =>
            {
                if (restart) { p.Finish(); p.PlaySelf(); }
                else if (!p.playing) p.PlaySelf();
                p.paused = false; p.Advance(t); if (p.playing) p.paused = true;
            });
        }

        void OnEnable() { if (d.playOnAwake) PlaySelf(); }
        void OnDisable() => Finish();

        static void UpdateAll()
        {
            all.RemoveAll(p => p == null);
            foreach (var p in all.ToArray())
                if (p.playing && !p.paused && p.gameObject.activeInHierarchy)
                    p.Advance(Time.deltaTime * p.d.simulationSpeed);
        }

        // Emitting lasts the duration (again and again when looping); afterwards the live particles die
        // within the longest start lifetime and the system stops.
        void Advance(float dt)
        {
            if (delayLeft > 0f) { delayLeft -= dt; if (delayLeft > 0f) return; dt = -delayLeft; delayLeft = 0f; }
            if (emitting)
            {
                m_time += dt;
                if (m_time < d.duration) return;
                if (d.loop) { m_time %= d.duration; return; }
                dt = m_time - d.duration; m_time = d.duration; emitting = false;
                if (count == 0) { Finish(); return; }
            }
            // All remaining particles vanish together once dying reaches the larger of the
            // lifetime's constantMin and its multiplier. No curve is evaluated for this. In Unity,
            // each particle instead dies at the end of its own lifetime.
            dying += dt;
            float life = Math.Max(d.startLifetime.constantMin, d.startLifetime.Mult);
            if (dying >= life) Finish();
        }
    }
}
