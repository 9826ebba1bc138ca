/*
 * Looks up a variable by name on the Blackboard supplied as the agent and copies its value into
 * saveAs, reporting success or failure.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard")]
    [Description("Use this to get a variable on any blackboard by overriding the agent")]
    public class GetOtherBlackboardVariable : ActionTask<Blackboard> {

        [RequiredField]
        public BBParameter<string> targetVariableName;
        [BlackboardOnly]
        public NodeCanvas.Framework.Internal.BBObjectParameter saveAs;

        public override string info{
            get { return string.Format( agent != null? "Get [{0}] from '{1}'" : "Get [{0}]", targetVariableName, blackboard != null? blackboard.ToString() : "NONE"); }
        }

        override public void OnExecute(){

            // The lookup goes through the agent, so overriding the agent selects which blackboard
            // is read.
            var targetVariable = agent.GetVariable(targetVariableName.value);
            // A found variable ends the action with true. A missing name skips the copy, leaves
            // saveAs unchanged and ends with false.
            if (targetVariable != null){
                saveAs.value = targetVariable.value;
                EndAction(true);
                return;
            }

            EndAction(false);
        }
    }
}
