/*
 * Serializes the task blackboard's variables to JSON and stores the text in PlayerPrefs under
 * saveKey, the key LoadBlackboard reads back, then ends with true.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions{

    [Category("✫ Blackboard")]
    [Description("Saves the blackboard variables in the provided key and to be loaded later on")]
    public class SaveBlackboard : ActionTask<Blackboard> {

        [RequiredField]
        public BBParameter<string> saveKey;

        public override string info{
            get { return string.Format( agent != null? "Save Blackboard to [{0}] from '{1}'" : "Save Blackboard to [{0}]", saveKey, blackboard != null? blackboard.ToString() : "NONE"); }
        }

        override public void OnExecute(){
            
            var json = blackboard.SaveToJson();
            // SetString overwrites any earlier save under this key. PlayerPrefs may not be written
            // to disk until saved or until the application quits.
            PlayerPrefs.SetString(saveKey.value, json);
            EndAction(true);
        }
    }
}
