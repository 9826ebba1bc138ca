/*
 * Converts any blackboard variable's value to a string with Convert.ToString and writes it into a
 * string variable, ending in the same frame.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{

    [Name("Get Variable To String")]
    [Category("✫ Blackboard")]
    public class GetToString : ActionTask {

        [BlackboardOnly]
        public BBParameter<object> variable;
        [BlackboardOnly]
        public BBParameter<string> toString;

        public override string info{
            get { return "Get '" + toString + "' = " + "String(" + variable.ToString() + ")"; }
        }


        override public void OnExecute(){
            toString.value = System.Convert.ToString(variable.value);
            EndAction();
        }
    }
}
