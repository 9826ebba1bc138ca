/*
 * Condition that tests the controller's RotationReach flag against a blackboard bool, and can
 * optionally also pass when the navigation path is not complete.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("NavMeshAgent Controller")]
    [Description("A condition node for checking NavMeshAgentController.RotationReach or not")]
    public class CheckRotationReach : ConditionTask<NavMeshAgentController>
    {
        public BBParameter<bool> value;
        [Tooltip("Check this means we want to check if the agent reach the rotation goal or can not rotate at all")]
        public bool orCantRotate;

        public override string info
        {
            get
            {
                return "RotationReach is " + value;
            }
        }

        public override bool OnCheck()
        {
            // The extra clause reads the same path status as CheckMovementReach, not a rotation
            // state. It counts only when orCantRotate is set and value is false.
            return agent.RotationReach == value.value || (orCantRotate && value.value == false && agent._agent.path.status != UnityEngine.AI.NavMeshPathStatus.PathComplete);
        }
    }
}
