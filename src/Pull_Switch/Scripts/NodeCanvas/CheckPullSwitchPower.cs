/*
 * Condition that compares the pull switch's Power with a blackboard number, using the chosen
 * comparison and tolerance, where -1 selects the switch's MaxPower.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Pull Switch")]
    [Description("A condition node for check pull switch power")]
    public class CheckPullSwitchPower : ConditionTask<PullSwitch>
    {
        [Tooltip("-1 means we want to check and compare this pull switch Max Power")]
        public BBParameter<float> value;
        public CompareMethod checkType;
        [SliderField(0, 0.1f), Tooltip("The floating error we want to use when we use EqualTo")]
        public float differenceThreshold;

        public override string info
        {
            get
            {
                return "Power " + OperationTools.GetCompareString(checkType) + " " + value;
            }
        }

        public override bool OnCheck()
        {
            // The -1 test is an exact float comparison, so only -1 itself maps to MaxPower. For
            // example, value -1 with EqualTo succeeds when Power equals MaxPower.
            return OperationTools.Compare(agent.Power, value.value == -1 ? agent.MaxPower : value.value, checkType, differenceThreshold);
        }
    }
}
