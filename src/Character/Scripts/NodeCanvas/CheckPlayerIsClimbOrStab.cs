/*
 * Condition that groups six climb and stab animator actions into one flag and compares that flag
 * with the blackboard bool.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Player")]
    [Description("A condition node to check if this player agent is climbing or stabing")]
    public class CheckPlayerIsClimbOrStab : ConditionTask<Player>
    {
        public BBParameter<bool> value;

        public override string info
        {
            get
            {
                return "IsClimbingOrStabing " + value;
            }
        }

        public override bool OnCheck()
        {
            // Membership in the list is worked out first and then compared with value. With
            // CurrentAction ClimbMid and value false the check fails, while any unlisted action
            // with value false succeeds.
            return (agent.CurrentAction == AnimatorAction.ClimbStart ||
                    agent.CurrentAction == AnimatorAction.ClimbMid ||
                    agent.CurrentAction == AnimatorAction.ClimbEnd ||
                    agent.CurrentAction == AnimatorAction.StabEnd ||
                    agent.CurrentAction == AnimatorAction.StabMid ||
                    agent.CurrentAction == AnimatorAction.StabStop) == value.value;
        }
    }
}
