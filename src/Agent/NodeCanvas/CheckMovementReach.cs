/*
 * Condition that tests the controller's MovementReach flag against a blackboard bool, and can
 * optionally also pass when the navigation path is not complete.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("NavMeshAgent Controller")]
    [Description("A condition node for checking NavMeshAgentController.MovementReach or not")]
    public class CheckMovementReach : ConditionTask<NavMeshAgentController>
    {
        public BBParameter<bool> value;
        [Tooltip("Check this means we want to check if the agent reach the movement goal or can not move at all")]
        public bool orCantMove;

        public override string info
        {
            get
            {
                return "MovementReach is " + value;
            }
        }

        public override bool OnCheck()
        {
            // The second clause applies only when orCantMove is set and value is false. For
            // example, MovementReach true with a Partial or Invalid path status still returns
            // true.
            return agent.MovementReach == value.value || (orCantMove && value.value == false && agent._agent.path.status != UnityEngine.AI.NavMeshPathStatus.PathComplete);
        }
    }
}
