// Stand-in for UnityEngine: MonoBehaviour, ScriptableObject, coroutines and yield instructions, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;
        public bool runInEditMode { get; set; }
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => StartCo(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            if (go == null || !go.activeInHierarchy) return StartCo(null, methodName);
            var e = (IEnumerator)Messages.Invoke(this, m, m.GetParameters().Length == 0 ? Array.Empty<object>() : new[] { value }, false);
            return e == null ? null : StartCo(e, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

        Coroutine StartCo(IEnumerator routine, string method)
        {
            if (go == null || !go.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine { owner = this, root = routine, method = method };
            co.stack.Push(routine);
            Coroutines.Running.Add(co);
            Coroutines.Advance(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Coroutines.Running) if (c.owner == this && c.root == routine) c.done = true; }
        public void StopCoroutine(string methodName) { foreach (var c in Coroutines.Running) if (c.owner == this && c.method == methodName) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in Coroutines.Running) if (c.owner == this) c.done = true; }

        // ---- Invoke ----
        internal sealed class Pending { public MonoBehaviour owner; public string method; public double at; public float repeat; }
        internal static readonly List<Pending> Invokes = new List<Pending>();

        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f) throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            AddInvoke(methodName, time, repeatRate);
        }
        void AddInvoke(string methodName, float time, float repeat)
        {
            if (Messages.Find(GetType(), methodName, 0) == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
            Invokes.Add(new Pending { owner = this, method = methodName, at = Time.timeD + Math.Max(0, time), repeat = repeat });
        }
        public void CancelInvoke() => Invokes.RemoveAll(p => p.owner == this);
        public void CancelInvoke(string methodName) => Invokes.RemoveAll(p => p.owner == this && p.method == methodName);
        public bool IsInvoking() => Invokes.Any(p => p.owner == this);
        public bool IsInvoking(string methodName) => Invokes.Any(p => p.owner == this && p.method == methodName);

        internal static void CancelAllFor(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            mb.CancelInvoke();
            mb.StopAllCoroutines();
        }
        internal static void RunInvokes()
        {
            foreach (var p in Invokes.Where(p => p.at <= Time.timeD + 1e-9).ToList())
            {
                if (!Invokes.Contains(p)) continue;
                if (p.owner.destroyed) { Invokes.Remove(p); continue; }
                if (p.repeat > 0) p.at += p.repeat; else Invokes.Remove(p);
                Messages.Send(p.owner, p.method);
            }
        }
    }

    public class UnityException : Exception { public UnityException() { } public UnityException(string message) : base(message) { } }
    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            JsonUtility.FillSerializedDefaults(so);
            Messages.Send(so, "Awake"); Messages.Send(so, "OnEnable");
            return so;
        }
        public static ScriptableObject CreateInstance(string className) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetTypes().FirstOrDefault(t => t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t))).FirstOrDefault(t => t != null) is Type t ? CreateInstance(t) : null;
        /// <summary>
        /// Does nothing in this stub, while Unity's SetDirty marks the object as changed so the
        /// editor saves it.
        /// </summary>
        public void SetDirty() { }
    }

    // ---- yield instructions ----
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double end = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (end < 0) end = Time.realtimeSinceStartupD + waitTime;
                if (Time.realtimeSinceStartupD + 1e-9 < end) return true;
                end = -1; return false;
            }
        }
        public override void Reset() => end = -1;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Coroutines.Wait wait;
        internal long mark;
        internal double until;
        internal object target;
        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action onActivate;
        internal int startFrame = Time.frameCount;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else m_completed += value; }
            remove => m_completed -= value;
        }
        Action<AsyncOperation> m_completed;
        // Stand-in only: finishes the operation and raises completed.
        public void Complete() { if (isDone) return; progress = 1f; isDone = true; m_completed?.Invoke(this); }
    }

    internal static class Coroutines
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Coroutine, Async }
        internal static readonly List<Coroutine> Running = new List<Coroutine>();
        internal static long FixedSteps;
        internal static bool InEndOfFrame;

        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed) { co.done = true; break; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); co.done = true; break; }
                if (co.done) break;
                if (!more) { co.stack.Pop(); if (co.stack.Count == 0) Finish(co); continue; }
                var y = top.Current;
                switch (y)
                {
                    case WaitForSeconds w: co.wait = Wait.Seconds; co.mark = Time.frameCount; co.until = Time.timeD + w.seconds; return;
                    case WaitForEndOfFrame _: co.wait = Wait.EndOfFrame; co.mark = Time.frameCount + (InEndOfFrame ? 1 : 0); return;
                    case WaitForFixedUpdate _: co.wait = Wait.Fixed; co.mark = FixedSteps; return;
                    case Coroutine c: if (c.done) continue; co.wait = Wait.Coroutine; co.target = c; return;
                    case AsyncOperation a: co.wait = Wait.Async; co.target = a; return;
                    case IEnumerator e: co.stack.Push(e); continue;
                    default: co.wait = Wait.Frame; co.mark = Time.frameCount; return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (var w in Running.ToArray()) if (!w.done && w.wait == Wait.Coroutine && w.target == co) Advance(w);
        }

        static bool Ready(Coroutine co, Wait phase) => phase switch
        {
            Wait.EndOfFrame => co.wait == Wait.EndOfFrame && Time.frameCount >= co.mark,
            Wait.Fixed => co.wait == Wait.Fixed && FixedSteps > co.mark,
            _ => co.wait switch
            {
                Wait.Frame => Time.frameCount > co.mark,
                Wait.Seconds => Time.frameCount > co.mark && Time.timeD + 1e-9 >= co.until,
                Wait.Coroutine => ((Coroutine)co.target).done,
                Wait.Async => ((AsyncOperation)co.target).isDone,
                _ => false
            }
        };

        internal static void Run(Wait phase)
        {
            foreach (var co in Running.ToArray())
                if (!co.done && (co.owner.destroyed ? (co.done = true) && false : Ready(co, phase))) Advance(co);
            Running.RemoveAll(c => c.done);
        }
    }
}
