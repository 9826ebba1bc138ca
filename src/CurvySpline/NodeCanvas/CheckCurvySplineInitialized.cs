/*
 * Condition that succeeds when the spline's IsInitialized flag equals the blackboard bool. With
 * value true, a graph can wait on it until the spline reports that it is initialized.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("Spline")]
    [Description("A condition node for CurvySpline to check if is initialized or not")]
    public class CheckCurvySplineInitialized : ConditionTask<CurvySplineBase>
    {
        public BBParameter<bool> value;

        public override string info
        {
            get
            {
                return "initialized is " + value;
            }
        }

        public override bool OnCheck()
        {
            return agent.IsInitialized == value.value;
        }
    }
}
