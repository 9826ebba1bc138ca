/*
 * Waits a random time between waitTimeMin and waitTimeMax, then ends with finishStatus. The wait
 * is counted with its own timer, advanced by CourseTime.deltaTime, instead of the task's
 * elapsedTime.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions
{

    [Category( "✫ Utility" )]
    public class RandomWaitWithTimeScale : ActionTask {

        public BBParameter<float> waitTimeMin = 1f;
        public BBParameter<float> waitTimeMax = 3f;
        public CompactStatus       finishStatus = CompactStatus.Success;

        public float _currentWaitTime;
        public float _currentWaitTimer;

        public override string info {
            get { return "(" + waitTimeMin + "-" + waitTimeMax + ")"; }
        }

        // Called once per Agent when this action is initialized
        public override string OnInit() {
            _currentWaitTime = Random.Range( waitTimeMin.value, waitTimeMax.value );
            _currentWaitTimer = 0;

            return default;
        }

        public override void OnExecute() {
            _currentWaitTime = Random.Range( waitTimeMin.value, waitTimeMax.value );
            // Both the timer and the duration reset on each execution, so a rerun starts from zero
            // with a fresh random duration.
            _currentWaitTimer = 0;
        }

        public override void OnUpdate() {
            _currentWaitTimer += CourseTime.deltaTime;
            // Success ends the action with success; any other finishStatus ends it with failure.
            if ( _currentWaitTimer >= _currentWaitTime ) { EndAction(finishStatus == CompactStatus.Success); }
        }
    }

}
