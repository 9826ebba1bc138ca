/*
 * Stores the position of an element within a blackboard List<T> in an int variable.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard/Lists")]
    public class GetIndexOfElement<T> : ActionTask {

        [RequiredField, BlackboardOnly]
        public BBParameter<List<T>> targetList;
        public BBParameter<T> targetElement;
        [BlackboardOnly]
        public BBParameter<int> saveIndexAs;

        override public void OnExecute(){
            // IndexOf returns the first match by default equality, or -1 when the element is
            // absent. For [a, b, a] and a, the result is 0.
            saveIndexAs.value = targetList.value.IndexOf(targetElement.value);
            EndAction();
        }
    }
}
