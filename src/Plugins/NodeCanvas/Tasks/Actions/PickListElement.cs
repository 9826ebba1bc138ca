/*
 * Copies the element at a given index of a blackboard List<T> into saveAs, then ends.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard/Lists")]

    public class PickListElement<T> : ActionTask {

        [RequiredField, BlackboardOnly]
        public BBParameter<List<T>> targetList;    
        public BBParameter<int> index;    
        [BlackboardOnly]
        public BBParameter<T> saveAs;

        public override string info{
            get { return saveAs + " = " + targetList + "[" + index + "]"; }
        }

        override public void OnExecute(){
            // Indexing is zero-based, so for [a, b, c] index 2 yields c. The List indexer throws
            // for any index outside 0..Count-1.
            saveAs.value = targetList.value[index.value];
            EndAction();
        }
    }
}
