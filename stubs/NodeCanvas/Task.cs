// Stand-in for NodeCanvas: Task, ActionTask, ConditionTask, ActionList, Status, ITaskSystem.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public enum Status { Failure = 0, Success = 1, Running = 2, Resting = 3 }

    // What runs tasks: a graph, an action list, an action list player.
    public interface ITaskSystem
    {
        Component agent { get; }
        IBlackboard blackboard { get; }
        float elapsedTime { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class EventReceiverAttribute : Attribute
    {
        public readonly string[] eventMessages;
        public EventReceiverAttribute(params string[] eventMessages) { this.eventMessages = eventMessages; }
    }

    public abstract class Task
    {
        static readonly Dictionary<Type, FieldInfo[]> paramFields = new Dictionary<Type, FieldInfo[]>();
        Component _agent;
        IBlackboard _blackboard;
        bool initDone;
        string initError;

        protected Task()
        {
            foreach (var f in ParamFields(GetType()))
                if (f.GetValue(this) == null && typeof(BBParameter).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                    f.SetValue(this, Activator.CreateInstance(f.FieldType));
        }

        // Fields of BBParameter type, or lists/arrays of them.
        static FieldInfo[] ParamFields(Type type)
        {
            lock (paramFields)
            {
                if (paramFields.TryGetValue(type, out var found)) return found;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Task); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var ft = f.FieldType;
                        var element = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : ft;
                        if (typeof(BBParameter).IsAssignableFrom(element)) list.Add(f);
                    }
                return paramFields[type] = list.ToArray();
            }
        }

        public ITaskSystem ownerSystem { get; private set; }
        public Component ownerSystemAgent => ownerSystem?.agent;
        public IBlackboard ownerSystemBlackboard => ownerSystem?.blackboard;
        public virtual Type agentType => null;
        public Component agent => _agent;

        // Setting the blackboard binds every BBParameter field to it.
        public IBlackboard blackboard
        {
            get => _blackboard;
            set
            {
                _blackboard = value;
                foreach (var f in ParamFields(GetType()))
                {
                    var v = f.GetValue(this);
                    if (v is BBParameter p) p.bb = value;
                    else if (v is System.Collections.IEnumerable items)
                        foreach (var item in items) if (item is BBParameter ip) ip.bb = value;
                }
            }
        }

        public string name => GetType().GetCustomAttribute<NameAttribute>()?.name ?? GetType().Name;
        public virtual string info => name;
        public string agentInfo => _agent != null ? _agent.name : agentType != null ? "<" + agentType.Name + ">" : "<self>";

        public void SetOwnerSystem(ITaskSystem system) { ownerSystem = system; }

        // The agent is the component of agentType on the given agent's GameObject; OnInit runs once per agent.
        protected bool Set(Component newAgent, IBlackboard bb)
        {
            blackboard = bb;
            if (newAgent == null) newAgent = ownerSystemAgent;
            var a = newAgent;
            if (agentType != null && a != null && !agentType.IsInstanceOfType(a)) a = a.GetComponent(agentType);
            if (agentType != null && a == null)
            {
                Debug.LogError("Task '" + name + "': no " + agentType.Name + " agent on '" + (newAgent != null ? newAgent.name : "null") + "'");
                return false;
            }
            if (!initDone || !ReferenceEquals(a, _agent))
            {
                _agent = a;
                initDone = true;
                initError = OnInit();
                if (initError != null) Debug.LogError("Task '" + name + "' on '" + agentInfo + "': " + initError);
            }
            return initError == null;
        }

        public virtual string OnInit() => null;
        public virtual void OnDrawGizmosSelected() { }
        public override string ToString() => info;
    }

    public abstract class ActionTask : Task
    {
        static readonly Dictionary<Type, string[]> receivers = new Dictionary<Type, string[]>();
        float startTime, pausedAt;
        Component routedOn;
        bool latch;   // ended from outside a tick (a callback): the next tick reports it instead of starting over

        public Status status { get; private set; } = Status.Resting;
        public bool isRunning => status == Status.Running;
        public bool isPaused { get; private set; }
        public float elapsedTime => isRunning ? (isPaused ? pausedAt : Time.time) - startTime : 0f;

        public virtual void OnExecute() { }
        public virtual void OnUpdate() { }
        public virtual void OnStop() { }
        public virtual void OnPause() { }

        // Starts the action on its first call and updates it on later calls, until it ends.
        public Status Execute(Component agent, IBlackboard bb)
        {
            if (latch) { latch = false; return status; }
            if (isPaused) { isPaused = false; startTime += Time.time - pausedAt; }
            if (!isRunning)
            {
                if (!Set(agent, bb)) return status = Status.Failure;
                status = Status.Running;
                startTime = Time.time;
                Route(true);
                OnExecute();
            }
            if (isRunning) OnUpdate();
            latch = false;
            return status;
        }

        public void EndAction() => EndAction(true);

        public void EndAction(bool? success)
        {
            if (!isRunning) return;
            status = success == true ? Status.Success : Status.Failure;
            latch = true;
            Finish();
        }

        // Interrupts a running action from outside; it rests until executed again.
        public void Stop()
        {
            latch = false;
            if (!isRunning) return;
            status = Status.Resting;
            Finish();
        }

        public void Pause()
        {
            if (!isRunning || isPaused) return;
            isPaused = true;
            pausedAt = Time.time;
            OnPause();
        }

        void Finish()
        {
            isPaused = false;
            Route(false);
            OnStop();
        }

        // [EventReceiver] actions get those messages (e.g. OnAnimatorIK) from their agent's GameObject while running.
        void Route(bool on)
        {
            string[] names;
            lock (receivers)
                if (!receivers.TryGetValue(GetType(), out names))
                    receivers[GetType()] = names = GetType().GetCustomAttribute<EventReceiverAttribute>(true)?.eventMessages;
            if (names == null) return;
            if (on && agent != null) TaskMessageRouter.Get(routedOn = agent).Add(this, names);
            else if (!on && routedOn != null) { TaskMessageRouter.Get(routedOn).Remove(this); routedOn = null; }
        }
    }

    public abstract class ActionTask<T> : ActionTask where T : class
    {
        public override Type agentType => typeof(T);
        public new T agent => base.agent as T;
    }

    public abstract class ConditionTask : Task
    {
        public bool invert;
        public virtual bool OnCheck() => true;

        public bool CheckCondition(Component agent, IBlackboard bb) => Set(agent, bb) && OnCheck() != invert;
    }

    public abstract class ConditionTask<T> : ConditionTask where T : class
    {
        public override Type agentType => typeof(T);
        public new T agent => base.agent as T;
    }

    public enum ActionsExecutionMode { ActionsRunInSequence, ActionsRunInParallel }

    // Runs its actions one after another (index `current`), or all at once; fails as soon as one fails.
    public class ActionList : ActionTask, ITaskSystem
    {
        public ActionsExecutionMode executionMode;
        public List<ActionTask> actions = new List<ActionTask>();
        public int current;
        readonly HashSet<ActionTask> finished = new HashSet<ActionTask>();

        public ActionList() { }
        public ActionList(params ActionTask[] actions) { this.actions.AddRange(actions); }
        public ActionList AddAction(ActionTask action) { actions.Add(action); return this; }

        public override string info => actions.Count == 0 ? "No Actions"
            : string.Join(executionMode == ActionsExecutionMode.ActionsRunInSequence ? "\n" : " | ", actions.Select(a => a?.info));

        public override void OnExecute()
        {
            current = 0;
            finished.Clear();
            foreach (var a in actions) a?.SetOwnerSystem(this);
        }

        public override void OnUpdate()
        {
            if (executionMode == ActionsExecutionMode.ActionsRunInSequence)
            {
                // An action that moves `current` back may run again, but each update visits at most Count actions.
                for (int steps = 0; current < actions.Count && steps <= actions.Count; steps++)
                {
                    if (current < 0) current = 0;
                    var a = actions[current];
                    var s = a == null ? Status.Success : a.Execute(agent, blackboard);
                    if (s == Status.Running) return;
                    if (s == Status.Failure) { EndAction(false); return; }
                    current++;
                }
                if (current >= actions.Count) EndAction(true);
                return;
            }
            foreach (var a in actions)
            {
                if (a == null || finished.Contains(a)) continue;
                var s = a.Execute(agent, blackboard);
                if (s == Status.Failure) { EndAction(false); return; }
                if (s != Status.Running) finished.Add(a);
            }
            if (actions.All(a => a == null || finished.Contains(a))) EndAction(true);
        }

        public override void OnStop() { foreach (var a in actions) a?.Stop(); }
        public override void OnPause() { foreach (var a in actions) a?.Pause(); }
    }

    // Sits on an agent's GameObject and hands the messages named by [EventReceiver] to the running actions.
    public class TaskMessageRouter : MonoBehaviour
    {
        readonly Dictionary<ActionTask, string[]> listeners = new Dictionary<ActionTask, string[]>();

        public static TaskMessageRouter Get(Component agent)
        {
            var r = agent.GetComponent<TaskMessageRouter>();
            return r != null ? r : agent.gameObject.AddComponent<TaskMessageRouter>();
        }

        public void Add(ActionTask task, string[] messages) { listeners[task] = messages; }
        public void Remove(ActionTask task) { listeners.Remove(task); }

        public void Dispatch(string message, params object[] args)
        {
            foreach (var pair in listeners.ToArray())
            {
                if (Array.IndexOf(pair.Value, message) < 0) continue;
                var m = pair.Key.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null) m.Invoke(pair.Key, null);
                else pair.Key.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(pair.Key, args);
            }
        }

        /// <summary>
        /// Only OnAnimatorIK is forwarded by this stub, so actions that name other Unity messages
        /// in their EventReceiver attribute never receive them. NodeCanvas's own router also
        /// forwards messages such as trigger and collision events.
        /// </summary>
        void OnAnimatorIK(int layerIndex) => Dispatch("OnAnimatorIK", layerIndex);
    }
}
