/*
 * Reads a blackboard dictionary entry by string key and copies it into another blackboard
 * variable.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ Blackboard/Dictionaries")]
    public class GetDictionaryElement<T> : ActionTask {

        [BlackboardOnly, RequiredField]
        public BBParameter<Dictionary<string, T>> dictionary;
        public BBParameter<string> key;
        [BlackboardOnly]
        public BBParameter<T> saveAs;

        public override string info{
            get { return saveAs + " = Dic[" + key + "]"; }
        }

        override public void OnExecute(){
            T value;
            // TryGetValue avoids an exception on a missing key. In that case saveAs keeps its
            // previous value, a warning is logged, and the action still ends.
            if (dictionary.value.TryGetValue(key.value, out value))
                saveAs.value = value;
            else
                Debug.LogWarning("Key not found in dictionary");
            EndAction();
        }
    }
}
