// Stand-in for MEC (More Effective Coroutines): Timing, Segment, CoroutineHandle; coroutines run from the player loop.
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public enum Segment { Update, FixedUpdate, LateUpdate }

    public struct CoroutineHandle
    {
        internal int id;
        public bool IsRunning => Timing.IsRunning(this);
    }

    public static class Timing
    {
        class Routine { public int id; public IEnumerator<float> body; public Segment segment; public string tag; public float resumeAt; public int frame; }

        static readonly List<Routine> routines = new List<Routine>();
        static int nextId;
        static Segment current;

        public const float WaitForOneFrame = float.NegativeInfinity;
        public static float LocalTime => Time.time;
        public static float DeltaTime => current == Segment.FixedUpdate ? Time.fixedDeltaTime : Time.deltaTime;

        static Timing()
        {
            EngineLoop.AddSystem(LoopPhase.Update, () => Run(Segment.Update));
            EngineLoop.AddSystem(LoopPhase.FixedUpdate, () => Run(Segment.FixedUpdate));
            EngineLoop.AddSystem(LoopPhase.LateUpdate, () => Run(Segment.LateUpdate));
            EngineLoop.AddReset(() => routines.Clear());
        }

        public static float WaitForSeconds(float waitTime) => LocalTime + waitTime;

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment = Segment.Update, string tag = null)
        {
            var r = new Routine { id = ++nextId, body = coroutine, segment = segment, tag = tag };
            routines.Add(r);
            Step(r);
            return new CoroutineHandle { id = r.id };
        }
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag) => RunCoroutine(coroutine, Segment.Update, tag);

        public static int KillCoroutines(CoroutineHandle handle) => routines.RemoveAll(r => r.id == handle.id);
        public static int KillCoroutines(string tag) => routines.RemoveAll(r => r.tag == tag);
        internal static bool IsRunning(CoroutineHandle h) => routines.Exists(r => r.id == h.id);

        static void Run(Segment segment)
        {
            current = segment;
            foreach (var r in routines.ToArray())
                if (r.segment == segment && routines.Contains(r) && r.frame != Time.frameCount && LocalTime >= r.resumeAt) Step(r);
            current = Segment.Update;
        }

        static void Step(Routine r)
        {
            r.frame = Time.frameCount;
            // A yielded NaN leaves LocalTime >= resumeAt false for good, so the routine stays
            // listed but never steps again; MEC treats NaN as the signal of its special waits,
            // such as WaitUntilDone.
            if (r.body.MoveNext()) r.resumeAt = r.body.Current;
            else routines.Remove(r);
        }
    }
}
