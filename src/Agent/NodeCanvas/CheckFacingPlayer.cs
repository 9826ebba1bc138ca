/*
 * Condition that succeeds when the agent's IsFacingPlayer flag equals the blackboard bool, so
 * setting value to false turns it into a "not facing the player" test.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using TalneRex.AI;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Enemy Tactics")]
    [Description("A condition node for EnemyTactics to check if this agent is facing player or not")]
    public class CheckFacingPlayer : ConditionTask<EnemyTactics>
    {
        public BBParameter<bool> value;

        public override string info
        {
            get
            {
                return "IsFacingPlayer is " + value;
            }
        }

        public override bool OnCheck()
        {
            return agent.IsFacingPlayer == value.value;
        }
    }
}
