// Stand-in for UnityEngine: the player loop (EngineLoop, LoopPhase; stand-in only) and Time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum LoopPhase { FixedUpdate, Update, Animation, LateUpdate, EndOfFrame }

    public static class EngineLoop
    {
        static readonly Dictionary<LoopPhase, List<Action>> Systems = Enum.GetValues(typeof(LoopPhase)).Cast<LoopPhase>().ToDictionary(p => p, p => new List<Action>());
        static readonly List<Action> ResetHooks = new List<Action>();

        public static float FrameTime { get; set; } = 1f / 60f;
        public static bool QuitRequested { get; set; }
        public static LoopPhase? CurrentPhase { get; private set; }

        public static void AddSystem(LoopPhase phase, Action action) { if (!Systems[phase].Contains(action)) Systems[phase].Add(action); }
        public static void RemoveSystem(LoopPhase phase, Action action) => Systems[phase].Remove(action);
        public static void AddReset(Action action) { if (!ResetHooks.Contains(action)) ResetHooks.Add(action); }

        public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }
        public static void RunSeconds(float seconds) { var end = Time.unscaledTimeD + seconds - 1e-6; while (Time.unscaledTimeD < end && !QuitRequested) Step(); }

        public static void Step()
        {
            // Each frame advances by the fixed FrameTime rather than by measured wall-clock time
            // as in Unity, so a Step covers the same simulated time however long it really takes.
            Time.BeginFrame(FrameTime);
            StartPass();
            while (Time.NextFixedStep())
            {
                Time.inFixedTimeStep = true;
                Dispatch("FixedUpdate");
                Systems_(LoopPhase.FixedUpdate);
                Coroutines.FixedSteps++;
                Coroutines.Run(Coroutines.Wait.Fixed);
                Time.inFixedTimeStep = false;
            }
            StartPass();
            Dispatch("Update");
            Systems_(LoopPhase.Update);
            Coroutines.Run(Coroutines.Wait.Frame);
            MonoBehaviour.RunInvokes();
            Systems_(LoopPhase.Animation);
            Dispatch("LateUpdate");
            Systems_(LoopPhase.LateUpdate);
            Coroutines.InEndOfFrame = true;
            Coroutines.Run(Coroutines.Wait.EndOfFrame);
            Systems_(LoopPhase.EndOfFrame);
            Object.ProcessDestroys();
            SceneManagement.SceneManager.ProcessPending();
            Coroutines.InEndOfFrame = false;
            CurrentPhase = null;
            Component.All.RemoveAll(c => c.destroyed);
            GameObject.All.RemoveAll(g => g.destroyed);
        }

        static void Systems_(LoopPhase phase)
        {
            CurrentPhase = phase;
            foreach (var s in Systems[phase].ToArray())
                try { s(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void StartPass()
        {
            foreach (var c in Component.All.ToArray())
                if (!c.started && c.enabledState && !c.destroyed) { c.started = true; Messages.Send(c, "Start"); }
        }

        static void Dispatch(string message)
        {
            foreach (var c in Component.All.ToArray())
                if (c.started && c.enabledState && !c.destroyed && Messages.Has(c.GetType(), message)) Messages.Send(c, message);
        }

        // Calls a message (Awake, OnTriggerEnter, ...) on one component or ScriptableObject, with the arguments the method takes.
        public static bool SendMessageTo(Object target, string name, params object[] args) => !((object)target == null || target.destroyed) && Messages.Send(target, name, args);
        public static bool HasMessage(Type type, string name, int args = 0) => Messages.Find(type, name, args) != null;

        public static void Reset()
        {
            foreach (var g in GameObject.All.ToArray()) if (!g.destroyed && g.transform.parentT == null) Object.DestroyNow(g);
            foreach (var o in Object.Live.Values.ToArray()) if (o is Component || o is GameObject || o is ScriptableObject) o.MarkDestroyed();
            Object.PendingDestroy.Clear();
            GameObject.All.Clear(); Component.All.Clear();
            Coroutines.Running.Clear(); Coroutines.FixedSteps = 0; Coroutines.InEndOfFrame = false;
            MonoBehaviour.Invokes.Clear();
            Time.ResetClock();
            FrameTime = 1f / 60f; QuitRequested = false; CurrentPhase = null;
            SceneManagement.SceneManager.ResetScenes();
            PlayerPrefs.ClearMemory();
            Resources.Clear();
            Application.ResetSettings();
            foreach (var h in ResetHooks.ToArray())
                try { h(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledTimeD, fixedTimeD, fixedUnscaledTimeD, levelStartD;
        internal static double realtimeSinceStartupD => unscaledTimeD;
        static float delta, unscaledDelta, smooth;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float maximumParticleDeltaTime { get; set; } = 0.03f;
        public static int captureFramerate { get; set; }
        public static float captureDeltaTime { get => captureFramerate > 0 ? 1f / captureFramerate : 0f; set => captureFramerate = value > 0 ? (int)Math.Round(1 / value) : 0; }
        public static bool inFixedTimeStep { get; internal set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// Always equals frameCount in this stub; in Unity it counts only frames actually rendered.
        /// </summary>
        public static int renderedFrameCount => frameCount;

        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : delta;
        public static float unscaledDeltaTime => inFixedTimeStep ? fixedUnscaledDeltaTime : unscaledDelta;
        public static float smoothDeltaTime => smooth;
        public static float time => (float)(inFixedTimeStep ? fixedTimeD : timeD);
        public static double timeAsDouble => inFixedTimeStep ? fixedTimeD : timeD;
        public static float unscaledTime => (float)unscaledTimeD;
        public static double unscaledTimeAsDouble => unscaledTimeD;
        public static float fixedTime => (float)fixedTimeD;
        public static double fixedTimeAsDouble => fixedTimeD;
        public static float fixedUnscaledTime => (float)fixedUnscaledTimeD;
        public static float fixedUnscaledDeltaTime => timeScale > 0 ? fixedDeltaTime / timeScale : fixedDeltaTime;
        /// <summary>
        /// Unlike Unity, where realtimeSinceStartup is real elapsed time, this stub returns the
        /// same simulated unscaled clock as unscaledTime.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledTimeD;
        public static double realtimeSinceStartupAsDouble => unscaledTimeD;
        public static float timeSinceLevelLoad => (float)(timeD - levelStartD);

        internal static void BeginFrame(float frameTime)
        {
            frameCount++;
            unscaledDelta = captureFramerate > 0 ? 1f / captureFramerate : frameTime;
            delta = Math.Min(unscaledDelta, maximumDeltaTime) * timeScale;
            unscaledTimeD += unscaledDelta;
            timeD += delta;
            smooth = frameCount == 1 ? delta : smooth + (delta - smooth) * 0.2f;
        }
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0 || fixedTimeD + fixedDeltaTime > timeD + 1e-7) return false;
            fixedTimeD += fixedDeltaTime;
            fixedUnscaledTimeD += fixedUnscaledDeltaTime;
            return true;
        }
        internal static void LevelLoaded() => levelStartD = timeD;
        internal static void ResetClock()
        {
            timeD = unscaledTimeD = fixedTimeD = fixedUnscaledTimeD = levelStartD = 0;
            delta = unscaledDelta = smooth = 0; frameCount = 0;
            timeScale = 1f; fixedDeltaTime = 0.02f; maximumDeltaTime = 1f / 3f; captureFramerate = 0; inFixedTimeStep = false;
        }
    }
}
