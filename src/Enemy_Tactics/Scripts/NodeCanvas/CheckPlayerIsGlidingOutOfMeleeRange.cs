/*
 * Condition that succeeds when the agent's IsPlayerGlidingOutOfMeleeRange flag matches the
 * blackboard bool. It is a plain equality test, so value true passes only while the flag is true.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using TalneRex.AI;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Enemy Tactics")]
    [Description("A condition node for EnemyTactics to check if Player is gliding out of enemy/agent melee range or not")]
    public class CheckPlayerIsGlidingOutOfMeleeRange : ConditionTask<EnemyTactics>
    {
        public BBParameter<bool> value;
        public override string info
        {
            get
            {
                return "IsPlayerGlidingOutOfMeleeRange is " + value;
            }
        }

        public override bool OnCheck()
        {
            return agent.IsPlayerGlidingOutOfMeleeRange == value.value;
        }
    }
}
