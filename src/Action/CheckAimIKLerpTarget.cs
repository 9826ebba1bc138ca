/*
 * Condition that succeeds when the agent's AimIK solver currently targets the Transform held in
 * the blackboard parameter.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using RootMotion.FinalIK;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("FinalIK")]
    [Description("A condition node for checking AimIK lerp target")]
    public class CheckAimIKLerpTarget : ConditionTask<AimIK>
    {
        public BBParameter<Transform> value;

        public override string info
        {
            get
            {
                return "AimIK target is " + value;
            }
        }

        public override bool OnCheck()
        {
            // This uses Unity object equality, so an unset value matches only a solver with no
            // target.
            return agent.solver.target == value.value;
        }
    }
}
