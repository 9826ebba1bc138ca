/*
 * Stores an element of a List<T>, chosen uniformly at random, in saveAs.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard/Lists")]
    public class PickRandomListElement<T> : ActionTask {

        [RequiredField]
        public BBParameter<List<T>> targetList;
        public BBParameter<T> saveAs;

        public override string info{
            get { return saveAs + " = Random From " + targetList; }
        }

        override public void OnExecute(){
            // Unity's integer Random.Range excludes its maximum, so a Count of 3 gives index 0, 1
            // or 2. An empty list produces index 0, which throws.
            saveAs.value = targetList.value[Random.Range(0, targetList.value.Count)];
            EndAction();
        }
    }
}
