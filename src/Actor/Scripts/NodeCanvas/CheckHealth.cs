/*
 * Condition that compares the actor's Health with a blackboard number using the chosen comparison
 * method, handing the actual test to OperationTools.Compare.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Actor")]
    [Description("A condition node for checking actor health")]
    public class CheckHealth : ConditionTask<Actor>
    {
        public BBParameter<float> value;
        public CompareMethod checkType;
        /// <summary>
        /// Per its tooltip, this is the tolerance used with EqualTo. The slider keeps it between 0
        /// and 0.1.
        /// </summary>
        [SliderField(0, 0.1f), Tooltip("The floating error we want to use when we use EqualTo")]
        public float differenceThreshold;

        public override string info
        {
            get
            {
                return "Health " + OperationTools.GetCompareString(checkType) + " " + value;
            }
        }

        public override bool OnCheck()
        {
            // Health is the left operand, so GreaterThan with value 20 passes for a health of 25.
            return OperationTools.Compare(agent.Health, value.value, checkType, differenceThreshold);
        }
    }
}
