// Stand-in for NodeCanvas: FSM, FSMState, FSMTransition, FSMOwner.
using System.Collections.Generic;
using NodeCanvas.Framework;

namespace NodeCanvas.StateMachines
{
    public class FSMState
    {
        public string name;
        public ActionList actionList = new ActionList();
        public List<FSMTransition> transitions = new List<FSMTransition>();
        public FSMState(string name, params ActionTask[] actions) { this.name = name; actionList.actions.AddRange(actions); }
    }

    // Taken when its condition holds; with no condition, when the state's actions have finished.
    public class FSMTransition
    {
        public ConditionTask condition;
        public FSMState target;
    }

    public class FSM : Graph
    {
        public List<FSMState> states = new List<FSMState>();
        public FSMState startState;
        public FSMState currentState { get; private set; }
        public string currentStateName => currentState?.name;
        bool stateDone;

        public FSMState AddState(string name, params ActionTask[] actions)
        {
            var s = new FSMState(name, actions);
            states.Add(s);
            if (startState == null) startState = s;
            return s;
        }

        public FSMTransition AddTransition(FSMState from, FSMState to, ConditionTask condition = null)
        {
            var t = new FSMTransition { condition = condition, target = to };
            from.transitions.Add(t);
            return t;
        }

        public bool TriggerState(string name)
        {
            var s = states.Find(x => x.name == name);
            if (s == null || !isRunning) return false;
            Enter(s);
            return true;
        }

        void Enter(FSMState state)
        {
            currentState?.actionList.Stop();
            currentState = state;
            stateDone = false;
            state?.actionList.SetOwnerSystem(this);
        }

        protected override void OnGraphStarted() => Enter(startState);

        protected override void OnGraphUpdate()
        {
            if (currentState == null) return;
            if (!stateDone) stateDone = currentState.actionList.Execute(agent, blackboard) != Status.Running;
            foreach (var t in currentState.transitions)
            {
                if (t.condition != null) t.condition.SetOwnerSystem(this);
                if (t.condition == null ? stateDone : t.condition.CheckCondition(agent, blackboard)) { Enter(t.target); return; }
            }
        }

        protected override void OnGraphStoped() => Enter(null);
        protected override void OnGraphPaused() => currentState?.actionList.Pause();
    }

    public class FSMOwner : GraphOwner
    {
        public FSM behaviour { get => graph as FSM; set => graph = value; }
        public string currentStateName => behaviour?.currentStateName;
        public bool TriggerState(string name) => behaviour != null && behaviour.TriggerState(name);
    }
}
