/*
 * Condition that succeeds when the character's CurrentSlot equals the SlotType held in the
 * blackboard parameter. It only tests equality and never changes the slot.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalneRex.AI;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Character")]
    [Description("A condition node for checking character current slot type")]
    public class CheckCurrentSlot : ConditionTask<Character>
    {
        public BBParameter<SlotType> value;

        public override string info
        {
            get
            {
                return "current slot is " + value;
            }
        }

        public override bool OnCheck()
        {
            return agent.CurrentSlot == value.value;
        }
    }
}
