/*
 * Drives one Animator IK goal toward a blackboard GameObject. OnAnimatorIK, the method named in
 * the EventReceiver attribute, applies the weight to both position and rotation. When a goal
 * object is set, it also copies that object's world position and rotation onto the goal.
 */
#pragma warning disable 414

using NodeCanvas.Framework;
using ParadoxNotion.Design;

using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{

    [Name("Set IK")]
    [Category("Animator")]
    [EventReceiver("OnAnimatorIK")]
    public class MecanimSetIK : ActionTask<Animator> {

        public AvatarIKGoal IKGoal = AvatarIKGoal.LeftHand;
        [RequiredField]
        public BBParameter<GameObject> goal;
        public BBParameter<float> weight = 1f;

        public override string info{ get { return string.Format("Set IK {0} {1}", IKGoal.ToString(), weight.ToString()); } }

        public void OnAnimatorIK(){ //receive AI message

            agent.SetIKPositionWeight(IKGoal, weight.value);
            agent.SetIKRotationWeight(IKGoal, weight.value);
            // A null goal still updates both weights; only the target position and rotation are
            // left as they were.
            if (goal.value != null){
                agent.SetIKPosition(IKGoal, goal.value.transform.position);
                agent.SetIKRotation(IKGoal, goal.value.transform.rotation);
            }
        }
    }
}
