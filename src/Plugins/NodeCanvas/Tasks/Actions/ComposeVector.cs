/*
 * Builds a Vector3 from three float parameters and stores it in a blackboard variable in a single
 * step.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard")]
    [Description("Create a new Vector out of 3 floats and save it to the blackboard")]
    public class ComposeVector : ActionTask {

        public BBParameter<float> x;
        public BBParameter<float> y;
        public BBParameter<float> z;
        [BlackboardOnly]
        public BBParameter<Vector3> saveAs;

        public override string info{
            get { return "Make " + saveAs + " from " + x + ", " + y + ", " + z; }
        }


        public override void OnExecute() {
            // Each component is read at run time, so x=1, y=2, z=3 writes (1, 2, 3), replacing the
            // whole previous vector.
            saveAs.value = new Vector3(x.value, y.value, z.value);
            EndAction();
        }
    }
}
