/*
 * Restores blackboard variables from JSON stored in PlayerPrefs under saveKey, the key
 * SaveBlackboard writes. It ends with false when the key is absent or the stored text has no
 * opening brace, logging an error with the blackboard as context. Otherwise it ends with true once
 * LoadFromJson returns.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using ParadoxNotion.Serialization;


namespace NodeCanvas.Tasks.Actions{

    [Category("✫ Blackboard")]
    [Description("Loads the blackboard variables previously saved in the provided PlayerPrefs key if at all. Returns false if no saves found or load was failed")]
    public class LoadBlackboard : ActionTask<Blackboard> {

        [RequiredField]
        public BBParameter<string> saveKey;

        public override string info{
            get { return string.Format( agent != null? "Load Blackboard from [{0}] on '{1}'" : "Load Blackboard from [{0}]", saveKey, blackboard != null? blackboard.ToString() : "NONE"); }
        }

        override public void OnExecute(){

            // HasKey is checked first because GetString on a missing key returns a default string
            // rather than failing.
            if (!PlayerPrefs.HasKey(saveKey.value)){
                Debug.LogError(string.Format("Blackboard Variables save key '<b>{0}</b>' was not found. Load failed!", saveKey.value), blackboard as Object);
                EndAction(false);
                return;
            }
            var json = PlayerPrefs.GetString(saveKey.value);
            // The brace search is only a quick shape test; any text containing a brace goes to
            // LoadFromJson as is.
            var firstBrace = json.IndexOf("{");
            if (firstBrace == -1){
                Debug.LogError(string.Format("Blackboard Variables save file '<b>{0}</b>' is broken or corrupted. Load failed!", saveKey.value), blackboard as Object);
                EndAction(false);
                return;
            }
            blackboard.LoadFromJson(json);
            EndAction(true);
        }
    }
}
