/*
 * Points an Animator's look-at toward a blackboard GameObject during OnAnimatorIK, the method
 * named in the EventReceiver attribute.
 */
#pragma warning disable 414

using NodeCanvas.Framework;
using ParadoxNotion.Design;

using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
    [Name("Set Look At")]
    [Category("Animator")]
    [EventReceiver("OnAnimatorIK")]
    public class MecanimSetLookAt : ActionTask<Animator> {

        public BBParameter<GameObject> targetPosition;
        public BBParameter<float> targetWeight = 1f;


        public override string info{
            get { return string.Format("Set Look At {0} {1}", targetPosition.ToString(), targetWeight.ToString()); }
        }

        public void OnAnimatorIK(){ //receive AI Message

            // A null target skips the position update but still applies the weight, so a weight of
            // 0 releases the look-at.
            if (targetPosition.value != null)
                agent.SetLookAtPosition(targetPosition.value.transform.position);
            agent.SetLookAtWeight(targetWeight.value);
        }
    }
}
