/*
 * Inside an action list, moves the list's current index one step forward when two booleans are
 * equal, then ends with success. The index shift is what skips the next action.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions {

    [Category( "✫ Utility" )]
    [Description(
        "A special Action inside ActionList. It will use compare valueA and valueB. If is true, then it will force skip the next action(active or not) in this action list." )]
    public class SkipNextBool : ActionTask {
        public BBParameter<bool> valueA;
        public BBParameter<bool> valueB;

        public override string info { get { return "Compare " + valueA + " against " + valueB + " then force skip next index."; } }

        public override void OnExecute() {
            

            if (valueA.value == valueB.value) {
                // Outside an ActionList the comparison has no effect and the task just ends.
                if (ownerSystem is ActionList) {
                    ActionList actionList = ownerSystem as ActionList;
                    actionList.current += 1;
                }
            }

            EndAction(true);
        }
        
    }

}
