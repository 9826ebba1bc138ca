/*
 * Condition that succeeds when the character's CurrentAction is exactly the AnimatorAction chosen
 * in the blackboard parameter. Any other action, even a related one, fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Character")]
    [Description("A condition node for checking character current action")]
    public class CheckCurrentAction : ConditionTask<Character>
    {
        public BBParameter<AnimatorAction> value;

        public override string info
        {
            get
            {
                return "current action is " + value;
            }
        }

        public override bool OnCheck()
        {
            return agent.CurrentAction == value.value;
        }
    }
}
