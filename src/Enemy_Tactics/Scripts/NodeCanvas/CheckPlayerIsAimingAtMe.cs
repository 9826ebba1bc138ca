/*
 * Condition that succeeds when the agent's IsPlayerAimingAtMe flag equals the blackboard bool. The
 * task only reads the flag, so how aiming is detected is left to the EnemyTactics component.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using TalneRex.AI;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Enemy Tactics")]
    [Description("A condition node for EnemyTactics to check if Player is aiming at the enemy/agent or not")]
    public class CheckPlayerIsAimingAtMe : ConditionTask<EnemyTactics>
    {
        public BBParameter<bool> value;

        public override string info
        {
            get
            {
                return "IsPlayerAimingAtMe is " + value;
            }
        }

        public override bool OnCheck()
        {
            return agent.IsPlayerAimingAtMe == value.value;
        }

    }
}
