/*
 * Condition that reads the agent's IsPlayerClimbingOutOfMeleeRange flag and succeeds when it
 * equals the blackboard bool. The check is a plain equality, so value false passes exactly when
 * the flag is false.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using TalneRex.AI;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Enemy Tactics")]
    [Description("A condition node for EnemyTactics to check if Player is climbing out of enemy/agent melee range or not")]
    public class CheckPlayerIsClimbingOutOfMeleeRange : ConditionTask<EnemyTactics>
    {
        public BBParameter<bool> value;
        public override string info
        {
            get
            {
                return "IsPlayerClimbingOutOfMeleeRange is " + value;
            }
        }

        public override bool OnCheck()
        {
            return agent.IsPlayerClimbingOutOfMeleeRange == value.value;
        }
    }
}
