// Stand-in for Unity Addressables (UnityEngine.ResourceManagement): AsyncOperationHandle, AsyncOperationHandle<T>, AsyncOperationStatus, SceneInstance.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    // One operation; handles are views on it. Work queued with Later runs in the Update phase of a later frame.
    internal class AsyncOp
    {
        static readonly List<AsyncOp> pending = new List<AsyncOp>();
        static AsyncOp() { EngineLoop.AddSystem(LoopPhase.Update, Tick); EngineLoop.AddReset(() => pending.Clear()); }

        internal object result;
        internal Exception error;
        internal AsyncOperationStatus status;
        internal bool released;
        /// <summary>
        /// Progress only jumps from 0 to 1 here; the real handle reports values in between.
        /// </summary>
        internal float progress;
        Func<object> work; int frame;
        readonly List<(object key, Action act)> callbacks = new List<(object, Action)>();

        internal void Later(Func<object> w) { work = w; frame = Time.frameCount; pending.Add(this); }
        internal void RunNow() { if (work == null) return; pending.Remove(this); var w = work; work = null; object r = null; Exception e = null; try { r = w(); } catch (Exception x) { e = x; } Finish(r, e); }

        static void Tick() { foreach (var op in pending.ToArray()) if (op.frame < Time.frameCount) op.RunNow(); }

        internal void Finish(object r, Exception e)
        {
            if (status != AsyncOperationStatus.None) return;
            result = r; error = e; progress = 1f;
            status = e == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            if (e != null) Debug.LogWarning(e.Message);
            Finished();
            foreach (var c in callbacks.ToArray()) try { c.act(); } catch (Exception x) { Debug.LogException(x); }
            callbacks.Clear();
        }
        internal virtual void Finished() { }
        internal void OnDone(object key, Action act) { if (key == null) return; if (status != AsyncOperationStatus.None) act(); else callbacks.Add((key, act)); }
        internal void Remove(object key) => callbacks.RemoveAll(c => Equals(c.key, key));
    }

    internal sealed class AsyncOp<T> : AsyncOp
    {
        readonly TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
        internal Task<T> Task => tcs.Task;
        internal override void Finished() => tcs.TrySetResult(result is T t ? t : default);
    }

    public struct AsyncOperationHandle : IEnumerator
    {
        internal AsyncOp m_Op;
        internal AsyncOperationHandle(AsyncOp op) { m_Op = op; }
        public bool IsValid() => m_Op != null && !m_Op.released;
        public bool IsDone => m_Op != null && m_Op.status != AsyncOperationStatus.None;
        public AsyncOperationStatus Status => m_Op?.status ?? AsyncOperationStatus.None;
        public object Result => m_Op?.result;
        public float PercentComplete => m_Op?.progress ?? 0f;
        public Exception OperationException => m_Op?.error;
        /// <summary>
        /// This runs queued work on the spot, but an operation finished by an engine callback, such
        /// as a scene load, is not waited for, so Result may still be default; the real
        /// WaitForCompletion blocks until the operation is done.
        /// </summary>
        public object WaitForCompletion() { m_Op?.RunNow(); return Result; }
        public AsyncOperationHandle<T> Convert<T>() => new AsyncOperationHandle<T>((AsyncOp<T>)m_Op);
        public event Action<AsyncOperationHandle> Completed
        {
            add { var op = m_Op; var cb = value; op?.OnDone(cb, () => cb(new AsyncOperationHandle(op))); }
            remove => m_Op?.Remove(value);
        }
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => m_Op != null && !IsDone;
        void IEnumerator.Reset() { }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        internal AsyncOp<TObject> m_Op;
        internal AsyncOperationHandle(AsyncOp<TObject> op) { m_Op = op; }
        public bool IsValid() => m_Op != null && !m_Op.released;
        public bool IsDone => m_Op != null && m_Op.status != AsyncOperationStatus.None;
        public AsyncOperationStatus Status => m_Op?.status ?? AsyncOperationStatus.None;
        public TObject Result => m_Op != null && m_Op.result is TObject t ? t : default;
        public float PercentComplete => m_Op?.progress ?? 0f;
        public Exception OperationException => m_Op?.error;
        public Task<TObject> Task => m_Op?.Task;
        public TObject WaitForCompletion() { m_Op?.RunNow(); return Result; }
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { var op = m_Op; var cb = value; op?.OnDone(cb, () => cb(new AsyncOperationHandle<TObject>(op))); }
            remove => m_Op?.Remove(value);
        }
        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> h) => new AsyncOperationHandle(h.m_Op);
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => m_Op != null && !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        internal string m_Name; internal AsyncOperation m_Op;
        /// <summary>
        /// The scene is looked up by name on each call, so with two loaded scenes of one name this
        /// gives the first match; the real SceneInstance keeps the Scene it loaded.
        /// </summary>
        public Scene Scene => SceneManager.GetSceneByName(m_Name);
        public AsyncOperation ActivateAsync() { if (m_Op != null) m_Op.allowSceneActivation = true; return m_Op; }
    }
}
