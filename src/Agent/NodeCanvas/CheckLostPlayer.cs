/*
 * Condition that succeeds when the agent's HasLostPlayer flag equals the blackboard bool. With
 * value false, it passes only while HasLostPlayer is false.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using TalneRex.AI;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Enemy Tactics")]
    [Description("A condition node for EnemyTactics to check if this agent lost player or not")]
    public class CheckLostPlayer : ConditionTask<EnemyTactics>
    {
        public BBParameter<bool> value;

        public override string info
        {
            get
            {
                return "HasLostPlayer is " + value;
            }
        }

        public override bool OnCheck()
        {
            return agent.HasLostPlayer == value.value;
        }
    }
}
