/*
 * Compares Unity's frame counter against a blackboard frame number. When the task runs inside an
 * action list, it moves the list's current index forward one step on a pass and back one step on a
 * fail, then ends with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions {

    [Category( "✫ Utility" )]
    [Description(
        "A special Action inside ActionList. It will use compare frame against with current time frame count. If is true, then it will force skip the next action(active or not) in this action list." )]
    public class SkipNextFrameCount : ActionTask {
        public BBParameter<int>  compareFrame;
        public CompareMethod checkType;

        /// <summary>
        /// The label reads Time.frameCount at draw time, so it shows the editor's current frame,
        /// not the frame the check will run on.
        /// </summary>
        public override string info { get { return "Compare " + Time.frameCount + " against " + compareFrame + " then force skip next index."; } }

        public override void OnExecute() {
            bool t_passCheck = false;

            // Each CompareMethod case maps to the matching operator. With compareFrame 100 and
            // GreaterOrEqualTo, frame 120 passes and frame 90 fails. A value outside these cases
            // leaves the check false.
            switch ( checkType ) {
                case CompareMethod.EqualTo: t_passCheck = Time.frameCount == compareFrame.value; break;
                case CompareMethod.GreaterOrEqualTo: t_passCheck = Time.frameCount >= compareFrame.value; break;
                case CompareMethod.GreaterThan: t_passCheck = Time.frameCount > compareFrame.value; break;
                case CompareMethod.LessOrEqualTo: t_passCheck = Time.frameCount <= compareFrame.value; break;
                case CompareMethod.LessThan: t_passCheck = Time.frameCount < compareFrame.value; break;
                case CompareMethod.NotEqualTo: t_passCheck = Time.frameCount != compareFrame.value; break;
            }

            if ( t_passCheck ) {
                if ( ownerSystem is ActionList ) {
                    ActionList actionList = ownerSystem as ActionList;
                    actionList.current         += 1;
                }
            }
            else {
                // A failed check lowers current by one, the mirror of the forward step above.
                // Outside an ActionList neither branch changes anything.
                if ( ownerSystem is ActionList ) {
                    ActionList actionList = ownerSystem as ActionList;
                    actionList.current -= 1;
                }
            }

            EndAction( true );
        }
    }

}
