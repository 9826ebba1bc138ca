/*
 * Writes a value under a string key in a blackboard Dictionary<string, T>, then ends.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ Blackboard/Dictionaries")]
    public class AddElementToDictionary<T> : ActionTask {

        [BlackboardOnly, RequiredField]
        public BBParameter<Dictionary<string, T>> dictionary;
        public BBParameter<string> key;
        public BBParameter<T> value;

        public override string info{
            get { return "Dic[" + key +"] = " + value; }
        }

        public override void OnExecute(){
            // The indexer adds a missing key and overwrites an existing one, so repeated runs with
            // one key keep a single entry. A null key throws.
            dictionary.value[key.value] = value.value;
            EndAction();
        }
    }
}
