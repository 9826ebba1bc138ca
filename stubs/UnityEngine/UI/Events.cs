// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        // Calls wired in the scene (target + method name); stand-in code adds them with AddPersistentListener. Serialized, so
        // Instantiate copies them and points a target inside the copied hierarchy at its copy.
        [Serializable] class PersistentCall
        {
            public Object target; public string method;
            public void Deconstruct(out Object target, out string method) { target = this.target; method = this.method; }
        }
        readonly List<PersistentCall> persistent = new List<PersistentCall>();
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        /// <summary>
        /// This removes only the last listener equal to the given delegate, unlike Unity, which
        /// removes every runtime call with the same target and method.
        /// </summary>
        protected void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        public void RemoveAllListeners() => listeners.Clear();
        public int GetPersistentEventCount() => persistent.Count;
        public Object GetPersistentTarget(int index) => persistent[index].target;
        public string GetPersistentMethodName(int index) => persistent[index].method;
        public void AddPersistentListener(Object target, string methodName) => persistent.Add(new PersistentCall { target = target, method = methodName });

        // Persistent calls first, then runtime listeners (a copy, so listeners may change the list while it runs).
        protected void Run(object[] args, Action<Delegate> call)
        {
            foreach (var (target, method) in persistent.ToArray())
            {
                if (target == null) continue;
                // The first public instance method with that name is taken if it has no parameters
                // or as many as the event passes, and parameter types are never checked; Unity
                // finds a persistent call's method by its parameter types.
                var m = Array.Find(target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public),
                    x => x.Name == method && (x.GetParameters().Length == args.Length || x.GetParameters().Length == 0));
                m?.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            foreach (var d in listeners.ToArray()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Run(Array.Empty<object>(), d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Run(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => Run(new object[] { arg0, arg1 }, d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Run(new object[] { arg0, arg1, arg2 }, d => ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2));
    }
}
