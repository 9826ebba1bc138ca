/*
 * Appends one element to the end of a blackboard List<T>, then ends.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard/Lists")]
    public class AddElementToList<T> : ActionTask {

        [RequiredField, BlackboardOnly]
        public BBParameter<List<T>> targetList;
        public BBParameter<T> targetElement;

        public override string info{
            get { return "Add [" + targetElement + "] to [" + targetList + "]"; }
        }

        override public void OnExecute(){
            // Add does no duplicate check, so each run appends another copy, and for reference
            // types a null element is appended too.
            targetList.value.Add(targetElement.value);
            EndAction();
        }
    }
}
