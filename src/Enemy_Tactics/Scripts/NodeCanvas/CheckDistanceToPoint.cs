using UnityEngine;
using ParadoxNotion;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

namespace NodeCanvas.Tasks.Conditions
{
    [Name("Point Within Distance")]
    [Category("GameObject")]
    public class CheckDistanceToPoint : ConditionTask<Transform>
    {
        [RequiredField]
        public BBParameter<Vector3> checkTarget;
        public CompareMethod checkType;
        public BBParameter<float> distance;
        [SliderField(0, 0.1f)]
        public float floatingPoint;

        public override string info
        {
            get
            {
                return string.Format("Distance To {0} {1} {2}m", checkTarget.ToString(), OperationTools.GetCompareString(checkType), distance);
            }
        }

        public override bool OnCheck()
        {
            return OperationTools.Compare(Vector3.Distance(agent.position, checkTarget.value), distance.value, checkType, floatingPoint);
        }

        public override void OnDrawGizmosSelected()
        {
            if (checkTarget.isNull || !agent)
            {
                return;
            }
#if UNITY_EDITOR
            UnityEditor.Handles.color = Color.green;
            UnityEditor.Handles.DrawWireDisc(agent.position, Vector3.up, distance.value, 1);
#endif
        }
    }
}
