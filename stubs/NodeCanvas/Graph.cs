// Stand-in for NodeCanvas: Graph, GraphOwner, ActionListPlayer, DialogueTreeController.
using System;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class Graph : ITaskSystem
    {
        float startTime, pausedAt;
        Action<bool> onFinish;

        public string name;
        public Component agent { get; private set; }
        public IBlackboard blackboard { get; set; }
        public bool isRunning { get; private set; }
        public bool isPaused { get; private set; }
        public float elapsedTime => isRunning ? (isPaused ? pausedAt : Time.time) - startTime : 0f;

        // Starts the graph, or resumes it when paused; the callback gets the result when it stops.
        public void StartGraph(Component agent, IBlackboard blackboard, Action<bool> callback = null)
        {
            if (isPaused) { isPaused = false; startTime += Time.time - pausedAt; OnGraphUnpaused(); return; }
            if (isRunning) return;
            this.agent = agent;
            this.blackboard = blackboard;
            onFinish = callback;
            isRunning = true;
            startTime = Time.time;
            OnGraphStarted();
        }

        public void Stop(bool success = true)
        {
            if (!isRunning) return;
            isRunning = isPaused = false;
            OnGraphStoped();
            var cb = onFinish;
            onFinish = null;
            cb?.Invoke(success);
        }

        public void Pause()
        {
            if (!isRunning || isPaused) return;
            isPaused = true;
            pausedAt = Time.time;
            OnGraphPaused();
        }

        public void UpdateGraph() { if (isRunning && !isPaused) OnGraphUpdate(); }

        protected virtual void OnGraphStarted() { }
        protected abstract void OnGraphUpdate();
        protected virtual void OnGraphStoped() { }
        protected virtual void OnGraphPaused() { }
        protected virtual void OnGraphUnpaused() { }
    }

    // Runs its graph from the player loop: starts at Start (and on re-enable), ticks on Update, stops/pauses on disable.
    public abstract class GraphOwner : MonoBehaviour
    {
        public enum EnableAction { EnableBehaviour, DoNothing }
        public enum DisableAction { DisableBehaviour, PauseBehaviour, DoNothing }
        /// <summary>
        /// This stub ticks the graph either from Update or manually, while NodeCanvas also offers
        /// LateUpdate and FixedUpdate update modes.
        /// </summary>
        public enum UpdateMode { NormalUpdate, Manual }

        public Graph graph;
        public IBlackboard blackboard;
        public EnableAction enableAction = EnableAction.EnableBehaviour;
        public DisableAction disableAction = DisableAction.DisableBehaviour;
        public UpdateMode updateMode = UpdateMode.NormalUpdate;
        bool started;

        public bool isRunning => graph != null && graph.isRunning;
        public bool isPaused => graph != null && graph.isPaused;
        public float elapsedTime => graph?.elapsedTime ?? 0f;

        void Awake() { if (blackboard == null) blackboard = GetComponent<Blackboard>(); }
        void Start() { started = true; if (enableAction == EnableAction.EnableBehaviour) StartBehaviour(); }
        void OnEnable() { if (started && enableAction == EnableAction.EnableBehaviour) StartBehaviour(); }

        void OnDisable()
        {
            if (disableAction == DisableAction.DisableBehaviour) StopBehaviour();
            else if (disableAction == DisableAction.PauseBehaviour) PauseBehaviour();
        }

        void OnDestroy() => StopBehaviour();
        void Update() { if (updateMode == UpdateMode.NormalUpdate) UpdateBehaviour(); }

        public void StartBehaviour(Action<bool> callback = null)
        {
            if (blackboard == null) blackboard = GetComponent<Blackboard>();
            graph?.StartGraph(this, blackboard, callback);
        }

        public void StartBehavior() => StartBehaviour();
        public void StopBehaviour(bool success = true) => graph?.Stop(success);
        public void PauseBehaviour() => graph?.Pause();
        public void RestartBehaviour() { StopBehaviour(); StartBehaviour(); }
        public void UpdateBehaviour() => graph?.UpdateGraph();
    }
}

namespace NodeCanvas
{
    // Plays an ActionList on this GameObject (its agent) with its Blackboard.
    public class ActionListPlayer : MonoBehaviour, ITaskSystem
    {
        public bool playOnAwake;
        public ActionList actionList = new ActionList();
        Component playAgent;
        Action<bool> onFinish;

        public IBlackboard blackboard { get; set; }
        public bool isRunning { get; private set; }
        Component ITaskSystem.agent => playAgent != null ? playAgent : this;
        public float elapsedTime => actionList?.elapsedTime ?? 0f;

        void Awake() { if (blackboard == null) blackboard = GetComponent<Blackboard>(); }
        void Start() { if (playOnAwake) Play(); }
        void Update() { if (isRunning) Tick(); }
        void OnDisable() => Stop();

        public void Play(Action<bool> callback = null) => Play(this, blackboard, callback);

        public void Play(Component agent, IBlackboard blackboard, Action<bool> callback = null)
        {
            if (isRunning || actionList == null) return;
            playAgent = agent;
            this.blackboard = blackboard;
            onFinish = callback;
            isRunning = true;
            actionList.SetOwnerSystem(this);
            Tick();
        }

        public void Stop()
        {
            if (!isRunning) return;
            isRunning = false;
            actionList.Stop();
        }

        void Tick()
        {
            var s = actionList.Execute(playAgent, blackboard);
            if (s == Status.Running) return;
            isRunning = false;
            var cb = onFinish;
            onFinish = null;
            cb?.Invoke(s == Status.Success);
        }
    }
}

namespace NodeCanvas.DialogueTrees
{
    // Dialogue trees are not used by the game beyond the namespace: the controller hosts any graph like other owners.
    public class DialogueTreeController : GraphOwner { }
}
