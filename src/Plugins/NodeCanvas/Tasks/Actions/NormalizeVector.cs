/*
 * Scales a blackboard vector to a chosen length in place.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard")]
    public class NormalizeVector : ActionTask {

        public BBParameter<Vector3> targetVector;
        public BBParameter<float> multiply;

        override public void OnExecute(){
            // normalized keeps the direction at length 1 before scaling. (3, 0, 4) with multiply 2
            // becomes (1.2, 0, 1.6), and a zero vector stays zero.
            targetVector.value = targetVector.value.normalized * multiply.value;
            EndAction();
        }
    }
}
