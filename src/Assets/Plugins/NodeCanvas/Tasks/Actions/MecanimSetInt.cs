/*
 * Sets an integer Animator parameter once, by name or by hash ID, then ends. Both info and
 * OnExecute use the hash ID when the name parameter's text is null, empty or "None", and the name
 * otherwise. This keeps the editor summary in step with what execution sets.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions
{

    [Name("Set Parameter Integer")]
    [Category("Animator")]
    [Description("You can either use a parameter name OR hashID. Leave the parameter name empty or none to use hashID instead.")]
    public class MecanimSetInt : ActionTask<Animator> {

        public BBParameter<string> parameter;
        public BBParameter<int> parameterHashID;
        public BBParameter<int> setTo;

        public override string info{
        	get {
				string format = "{0}=From(blackboard)<b>{1}</b> To(blackboard)<b>{2}</b>";
				if (parameter == null || string.IsNullOrEmpty(parameter.ToString())){
					format = "{0}=From(blackboard)<b>{3}</b> To(blackboard)<b>{2}</b>";
				}

				if (parameter.ToString() == "None"){
					format = "{0}=From(blackboard)<b>{3}</b> To(blackboard)<b>{2}</b>";
				}
                // The placeholders are: {0} the setTo variable name or its literal value, {1} the
                // parameter name, {2} setTo, and {3} the hash ID. The chosen format shows either
                // {1} or {3}.
                return string.Format(format, setTo.varRef != null? setTo.varRef.name : setTo.value.ToString(), parameter.ToString(), setTo.ToString(), parameterHashID.ToString());
        	}
        }

        override public void OnExecute() {
            // The branch is decided by the parameter's ToString text, the same test info uses, not
            // by reading its value.
            if (parameter == null || string.IsNullOrEmpty(parameter.ToString()))
                agent.SetInteger(parameterHashID.value, setTo.value);
            else if (parameter.ToString() == "None")
                agent.SetInteger(parameterHashID.value, setTo.value);
            else
                agent.SetInteger(parameter.value, setTo.value);
            // The action completes within this call and does not wait on the Animator.
            EndAction();
        }
    }
}
