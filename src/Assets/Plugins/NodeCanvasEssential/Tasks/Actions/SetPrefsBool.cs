/*
 * Saves a boolean under a PlayerPrefs key and ends with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions
{

    [Category( "Data" )]
    public class SetPrefsBool : ActionTask {
        public BBParameter<string> prefsName = "";
        public BBParameter<bool>   value;

        public override string info { get { return "Set " + prefsName + " To " + value; } }

        public override void OnExecute() {
            // PlayerPrefs has no bool setter, so true is stored as int 1 and false as 0. Readers
            // must use GetInt with the same key.
            if ( value.value ) { PlayerPrefs.SetInt(prefsName.value, 1); }
            else { PlayerPrefs.SetInt(prefsName.value, 0); }

            EndAction(true);
        }
    }

}
