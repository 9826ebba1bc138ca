/*
 * Copies the current element count of a blackboard IList into an int variable.
 */
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard/Lists")]
    public class GetListCount : ActionTask {

        [RequiredField, BlackboardOnly]
        public BBParameter<IList> targetList;
        [BlackboardOnly]
        public BBParameter<int> saveAs;

        public override string info{
            get { return saveAs + " = " + targetList + ".Count";}
        }


        override public void OnExecute(){
            // The count is a snapshot taken at execution, and an empty list yields 0. Later
            // changes to the list do not update saveAs.
            saveAs.value = targetList.value.Count;
            EndAction();
        }
    }
}
