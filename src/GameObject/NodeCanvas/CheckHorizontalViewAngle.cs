using UnityEngine;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

namespace NodeCanvas.Tasks.Conditions
{
    [Name("Target In Horizontal View Angle")]
    [Category("GameObject")]
    [Description("Checks whether the target is in the view angle of the agent, ignoring vertical differences")]
    public class CheckHorizontalViewAngle : ConditionTask<Transform>
    {
        [RequiredField]
        public BBParameter<GameObject> checkTarget;
        [SliderField(1, 180)]
        public BBParameter<float> viewAngle;

        public override string info
        {
            get { return "Angle from " + checkTarget.ToString() + " <= " + viewAngle.ToString(); }
        }

        public override bool OnCheck()
        {
            if (agent == null || checkTarget.value == null)
            {
                return false;
            }
            Vector3 directionToTarget = checkTarget.value.transform.position - agent.transform.position;
            directionToTarget.y = 0;
            return Vector3.Angle(agent.transform.forward, directionToTarget) < viewAngle.value ? true : false;
        }

        public override void OnDrawGizmosSelected()
        {
            if (checkTarget.isNull || !agent)
            {
                return;
            }
#if UNITY_EDITOR
            UnityEditor.Handles.color = Color.green;
            Vector3 vector3 = Vector3.Cross(agent.forward, Vector3.up);
            UnityEditor.Handles.DrawDottedLine(agent.position, checkTarget.value.transform.position, 10f);
            UnityEditor.Handles.DrawWireArc(agent.position,
                Vector3.up,
                Quaternion.AngleAxis(viewAngle.value, agent.up) * vector3, 360 - 2 * viewAngle.value, 10f);
#endif
        }
    }
}
