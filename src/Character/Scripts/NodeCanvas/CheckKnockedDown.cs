/*
 * Condition that succeeds when the character's IsKnockedDown flag equals the blackboard bool. Set
 * value to false to require that the character is not knocked down.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Character")]
    [Description("A condition node for checking character is knocked down or not")]
    public class CheckKnockedDown : ConditionTask<Character>
    {
        public BBParameter<bool> value;

        public override string info
        {
            get
            {
                return "is knocked down " + value;
            }
        }

        public override bool OnCheck()
        {
            return agent.IsKnockedDown == value.value;
        }
    }
}
