/*
 * Puts the agent transform back under a given parent, restores its local position, rotation and
 * scale from blackboard values, then sets its active state. All of this happens in one step, which
 * ends with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions {

    [Category( "✫ Utility" )]
    [Description("This is opposite of InitDetachObject. It will reset transform and attach back to saved parent.")]
    public class ResetAttachObject : ActionTask<Transform> {
        [Tooltip("Set the object active or not")]
        public bool active;
        [Tooltip("What's the saved parent we want to attach back")]
        public BBParameter<Transform>  savedParent;
        [Tooltip("What's the local position after we attach to the Saved Parent")]
        public BBParameter<Vector3> localPosition;
        [Tooltip( "What's the local rotation after we attach to the Saved Parent" )]
        public BBParameter<Quaternion> localRotation;
        [Tooltip( "What's the local scale after we attach to the Saved Parent" )]
        public BBParameter<Vector3>    localScale;

        public override string info { get { return "Return " + agentInfo + " To " + savedParent; } }

        public override void OnExecute() {
            // Passing false keeps local values rather than the world pose. The local values must
            // be written after reparenting because they are relative to the new parent.
            agent.SetParent(savedParent.value, false);
            agent.localPosition = localPosition.value;
            agent.localRotation = localRotation.value;
            agent.localScale    = localScale.value;
            // Activation comes last, so the object is already placed when it turns on, and the
            // transform is restored even when it is set inactive.
            agent.gameObject.SetActive(active);
            EndAction(true);
        }
    }

}
