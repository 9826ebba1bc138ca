/*
 * Removes one element from a blackboard List<T>, then ends.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ Blackboard/Lists")]
    [Description("Remove an element from the target list")]
    public class RemoveElementFromList<T> : ActionTask {

        [RequiredField, BlackboardOnly]
        public BBParameter<List<T>> targetList;
        public BBParameter<T> targetElement;

        public override string info{
            get { return "Remove [" + targetElement + "] from [" + targetList + "]"; }
        }

        override public void OnExecute(){
            // Remove deletes only the first equal element and returns false, without throwing,
            // when none matches. For [a, b, a], removing a leaves [b, a].
            targetList.value.Remove(targetElement.value);
            EndAction();
        }
    }
}
