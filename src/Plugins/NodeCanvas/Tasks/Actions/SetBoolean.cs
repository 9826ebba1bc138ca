using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ Blackboard")]
    [Description("Set a blackboard boolean variable")]
    public class SetBoolean : ActionTask {

        /// <summary>
        /// BoolSetModes enumerates the ways that you can set a boolean variable.
        /// True - Set the variable to True.
        /// False - Set the variable to False.
        /// Toggle - Changes the variable to False if it is True, and True if it is False.
        /// </summary>
        public enum BoolSetModes {False, True, Toggle}

        [RequiredField, BlackboardOnly]
        public BBParameter<bool> boolVariable;
        public BoolSetModes setTo;

        override public void OnExecute() {
            if (setTo.ToString().Equals("True"))
                boolVariable.value = true;
            else if (setTo.ToString().Equals("False"))
                boolVariable.value = false;
            else if (setTo.ToString().Equals("Toggle"))
                boolVariable.value = !(boolVariable.value);
            EndAction();
        }

        public override string info { get { return boolVariable + " = " + setTo; } }
    }
}
