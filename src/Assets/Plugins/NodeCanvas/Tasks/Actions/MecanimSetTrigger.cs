/*
 * Fires an Animator trigger, addressed by name or by hash ID, and ends in the same call. The hash
 * ID is used when the name parameter's text is null, empty or "None". Info applies the same test
 * to show either the name ({0}) or the hash ID ({1}).
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions
{

    [Name("Set Parameter Trigger")]
    [Category("Animator")]
    [Description("You can either use a parameter name OR hashID. Leave the parameter name empty or none to use hashID instead.")]
    public class MecanimSetTrigger : ActionTask<Animator> {

        public BBParameter<string> parameter;
        public BBParameter<int> parameterHashID;

        public override string info{
        	get {
				string format = "Set Trigger <b>{0}</b>";
				if (parameter == null || string.IsNullOrEmpty(parameter.ToString())){
					format = "Set Trigger <b>{1}</b>";
				}
				if (parameter.ToString() == "None"){
					format = "Set Trigger <b>{1}</b>";
				}
                return string.Format(format, parameter.ToString(), parameterHashID.ToString());
        	}
        }

        override public void OnExecute() {
            // Name and hash ID are alternatives: the hash ID value is read only when the name
            // branch is skipped.
            if (parameter == null || string.IsNullOrEmpty(parameter.ToString()))
            	agent.SetTrigger(parameterHashID.value);
            else if (parameter.ToString() == "None")
            	agent.SetTrigger(parameterHashID.value);
            else
            	agent.SetTrigger(parameter.value);
            EndAction();
        }
    }
}
