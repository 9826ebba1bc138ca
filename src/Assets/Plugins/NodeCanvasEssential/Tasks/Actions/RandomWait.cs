/*
 * Waits a random number of seconds between waitTimeMin and waitTimeMax, then ends with the status
 * chosen in finishStatus.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions {

    [Category("✫ Utility")]
    public class RandomWait : ActionTask {

        public BBParameter<float> waitTimeMin   = 1f;
        public BBParameter<float> waitTimeMax   = 3f;
        public CompactStatus      finishStatus  = CompactStatus.Success;

        public float _currentWaitTime;

        public override string info {
            get { return "(" + waitTimeMin + "-" + waitTimeMax + ")"; }
        }

        public override string OnInit() {
            _currentWaitTime = Random.Range(waitTimeMin.value, waitTimeMax.value);
            return null;
        }

        public override void OnExecute() {
            // Re-rolled on every execution, so repeated runs wait different times. For example,
            // min 1 and max 3 give a wait anywhere from 1 to 3 seconds.
            _currentWaitTime = Random.Range(waitTimeMin.value, waitTimeMax.value);
        }

        public override void OnUpdate() {
            if ( elapsedTime >= _currentWaitTime ) {
                // Success ends the action with success; any other finishStatus ends it with
                // failure.
                EndAction(finishStatus == CompactStatus.Success);
            }
        }
    }
}
