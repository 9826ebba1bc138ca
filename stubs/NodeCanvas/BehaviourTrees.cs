// Stand-in for NodeCanvas: BehaviourTree, its nodes (Sequencer, Selector, ActionNode, ConditionNode, Inverter, Repeater), BehaviourTreeOwner.
using System.Collections.Generic;
using NodeCanvas.Framework;

namespace NodeCanvas.BehaviourTrees
{
    public abstract class BTNode
    {
        public Status status { get; private set; } = Status.Resting;
        public Status Execute(ITaskSystem system) => status = OnExecute(system);
        protected abstract Status OnExecute(ITaskSystem system);
        // Back to rest, stopping whatever runs below.
        public virtual void Reset() { status = Status.Resting; }
        public virtual void Pause() { }
    }

    public abstract class BTComposite : BTNode
    {
        public List<BTNode> children = new List<BTNode>();
        public bool dynamic;  // re-check earlier conditions every tick, aborting a later running child when they change the outcome
        protected int current;

        protected BTComposite(BTNode[] children) { this.children.AddRange(children); }
        public BTComposite Add(BTNode child) { children.Add(child); return this; }
        public override void Reset() { base.Reset(); current = 0; foreach (var c in children) c.Reset(); }
        public override void Pause() { if (current < children.Count) children[current].Pause(); }

        // Ticks children in order while they return `passOn`; stops at the first other result.
        protected Status Run(ITaskSystem system, Status passOn)
        {
            for (int i = dynamic ? 0 : current; i < children.Count; i++)
            {
                var s = i < current && !(children[i] is ConditionNode) ? passOn : children[i].Execute(system);
                if (s == passOn) continue;
                if (s == Status.Running)
                {
                    for (int j = i + 1; j <= current && j < children.Count; j++) children[j].Reset();
                    current = i;
                    return s;
                }
                Reset();
                return s;
            }
            Reset();
            return passOn;
        }
    }

    // Success when all children succeed, in order; fails at the first failure.
    public class Sequencer : BTComposite
    {
        public Sequencer(params BTNode[] children) : base(children) { }
        protected override Status OnExecute(ITaskSystem system) => Run(system, Status.Success);
    }

    // Success at the first child that succeeds; fails when all fail.
    public class Selector : BTComposite
    {
        public Selector(params BTNode[] children) : base(children) { }
        protected override Status OnExecute(ITaskSystem system) => Run(system, Status.Failure);
    }

    public class ActionNode : BTNode
    {
        public ActionTask action;
        public ActionNode(ActionTask action) { this.action = action; }

        protected override Status OnExecute(ITaskSystem system)
        {
            // A missing action gives Success here, which ends a Selector, whereas NodeCanvas
            // returns Optional, which composites skip.
            if (action == null) return Status.Success;
            action.SetOwnerSystem(system);
            // The action is run on every tick, even after it has finished, whereas NodeCanvas's
            // action node returns its stored result until it is reset.
            return action.Execute(system.agent, system.blackboard);
        }

        public override void Reset() { base.Reset(); action?.Stop(); }
        public override void Pause() { action?.Pause(); }
    }

    public class ConditionNode : BTNode
    {
        public ConditionTask condition;
        public ConditionNode(ConditionTask condition) { this.condition = condition; }

        protected override Status OnExecute(ITaskSystem system)
        {
            // A missing condition also gives Success here, where NodeCanvas returns Optional.
            if (condition == null) return Status.Success;
            condition.SetOwnerSystem(system);
            return condition.CheckCondition(system.agent, system.blackboard) ? Status.Success : Status.Failure;
        }
    }

    public abstract class BTDecorator : BTNode
    {
        public BTNode child;
        protected BTDecorator(BTNode child) { this.child = child; }
        public override void Reset() { base.Reset(); child?.Reset(); }
        public override void Pause() { child?.Pause(); }
    }

    public class Inverter : BTDecorator
    {
        public Inverter(BTNode child) : base(child) { }
        protected override Status OnExecute(ITaskSystem system)
        {
            var s = child == null ? Status.Failure : child.Execute(system);
            return s == Status.Success ? Status.Failure : s == Status.Failure ? Status.Success : s;
        }
    }

    // Runs its child `repeatTimes` times (0: forever), then returns the child's last result.
    public class Repeater : BTDecorator
    {
        public int repeatTimes;
        int done;
        public Repeater(BTNode child, int repeatTimes = 0) : base(child) { this.repeatTimes = repeatTimes; }
        public override void Reset() { base.Reset(); done = 0; }

        protected override Status OnExecute(ITaskSystem system)
        {
            if (child == null) return Status.Failure;
            var s = child.Execute(system);
            if (s == Status.Running) return s;
            child.Reset();
            if (repeatTimes > 0 && ++done >= repeatTimes) { done = 0; return s; }
            return Status.Running;
        }
    }

    // Ticks from the root each update; when the root ends it starts over (repeat) or the tree stops.
    public class BehaviourTree : Graph
    {
        public BTNode primeNode;
        public bool repeat = true;
        public Status rootStatus { get; private set; } = Status.Resting;

        public BehaviourTree() { }
        public BehaviourTree(BTNode primeNode) { this.primeNode = primeNode; }

        protected override void OnGraphUpdate()
        {
            if (primeNode == null) { Stop(false); return; }
            rootStatus = primeNode.Execute(this);
            if (rootStatus == Status.Running) return;
            primeNode.Reset();
            if (!repeat) Stop(rootStatus == Status.Success);
        }

        protected override void OnGraphStoped() { primeNode?.Reset(); }
        protected override void OnGraphPaused() { primeNode?.Pause(); }
    }

    public class BehaviourTreeOwner : GraphOwner
    {
        public BehaviourTree behaviour { get => graph as BehaviourTree; set => graph = value; }
        public bool repeat { get => behaviour == null || behaviour.repeat; set { if (behaviour != null) behaviour.repeat = value; } }
    }
}
