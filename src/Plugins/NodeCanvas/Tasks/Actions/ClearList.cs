/*
 * Empties a blackboard IList in place, so every holder of that same list object sees it empty.
 */
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard/Lists")]
    public class ClearList : ActionTask {

        [RequiredField, BlackboardOnly]
        public BBParameter<IList> targetList;

        public override string info{
            get { return "Clear [" + targetList + "]"; }
        }


        override public void OnExecute(){
            // Going through IList lets this non-generic task clear lists of any element type.
            targetList.value.Clear();
            EndAction();
        }
    }
}
