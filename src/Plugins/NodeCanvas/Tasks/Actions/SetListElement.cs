/*
 * Replaces the element at an index of a blackboard List<T>, then ends.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard/Lists")]
    public class SetListElement<T> : ActionTask {

        [RequiredField, BlackboardOnly]
        public BBParameter<List<T>> targetList;
        public BBParameter<int> index;
        public BBParameter<T> newValue;

        override public void OnExecute(){
            // The indexer only overwrites existing slots. For [a, b], index 1 gives [a, new],
            // while index 2 throws instead of appending.
            targetList.value[index.value] = newValue.value;
            EndAction();
        }
    }
}
