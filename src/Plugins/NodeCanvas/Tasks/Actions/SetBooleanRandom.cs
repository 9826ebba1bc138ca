/*
 * Assigns a blackboard bool a random value with roughly even odds, then ends.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ Blackboard")]
    [Description("Set a blackboard boolean variable at random between min and max value")]
    public class SetBooleanRandom : ActionTask {

        [BlackboardOnly]
        public BBParameter<bool> boolVariable;
        
        override public void OnExecute(){
            // The float Range includes both ends, so true needs a draw strictly above 0.5. The
            // variable's previous value plays no part.
            boolVariable.value = Random.Range(0f, 1f) > 0.5;
            EndAction();
        }

        public override string info{
            get { return string.Format( agent != null? "Toggle [{0}] in '{1}'" : "Toggle [{0}]", boolVariable, blackboard != null? blackboard.ToString() : "NONE"); }
        }
    }
}
