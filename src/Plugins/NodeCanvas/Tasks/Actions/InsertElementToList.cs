/*
 * Inserts an element into a blackboard List<T> at a given index, shifting later elements up by
 * one.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions{

    [Category("✫ Blackboard/Lists")]
    public class InsertElementToList<T> : ActionTask {

        [RequiredField, BlackboardOnly]
        public BBParameter<List<T>> targetList;
        public BBParameter<T> targetElement;
        public BBParameter<int> targetIndex;

        public override string info{
            get { return "Insert [" + targetElement + "] to [" + targetList + "] index [" + targetIndex + "]"; }
        }

        override public void OnExecute(){
            // Valid indices run from 0 to Count inclusive. With [a, b], index 2 appends the
            // element, while 3 or a negative index throws.
            targetList.value.Insert(targetIndex.value, targetElement.value);
            EndAction();
        }
    }
}
