/*
 * Splits a Vector3 into its x, y and z floats and writes each one to its own blackboard variable,
 * then ends.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard")]
    [Description("Create up to 3 floats from a Vector and save them to blackboard")]
    public class DecomposeVector : ActionTask {

        public BBParameter<Vector3> targetVector;
        [BlackboardOnly]
        public BBParameter<float> x;
        [BlackboardOnly]
        public BBParameter<float> y;
        [BlackboardOnly]
        public BBParameter<float> z;

        public override string info{
            get { return "[" + targetVector + "].xyz = (" + x + ", " + y + ", " + z + ")"; }
        }

        override public void OnExecute(){
            // Each target is null-checked separately, so any subset can be written. For (4, 5, 6)
            // with only y set, y receives 5 and x and z are untouched.
            if (x != null) x.value = targetVector.value.x;
            if (y != null) y.value = targetVector.value.y;        
            if (z != null) z.value = targetVector.value.z;
            EndAction();
        }
    }
}
