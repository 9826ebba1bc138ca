/*
 * Turns the agent's forward toward a target or a stored last-known position at a fixed angular
 * speed. OnExecute copies the target's position into lastKnow when a target exists. Without
 * waitActionFinish it applies one frame's turn and ends. Otherwise OnUpdate keeps turning until
 * the facing is within angleDifference.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions {

    [Category( "Movement/Direct" )]
    [Description("Rotate toward to target or lastKnow position around Y axis")]
    public class RotateTowardsLastKnow : ActionTask<Transform> {
        [Tooltip("If target is not null, we will store this target position into last know and rotate toward it.")]
        public BBParameter<GameObject> target;

        [Tooltip( "If the target is null, then we will rotate toward this last know." )]
        public BBParameter<Vector3> lastKnow;
        public BBParameter<float>   degreePerSecond;
        /// <summary>
        /// A value of -1 ends the action after the first turn step, whatever angle remains.
        /// </summary>
        [SliderField( -1, 180 )] public BBParameter<float> angleDifference;
        public bool               waitActionFinish;

        [Tooltip( "ture if we want to just rotate in Y axis." )]
        public bool onlyAroundY;

        public override void OnExecute() {

            if ( target.value != null ) { lastKnow.value = target.value.transform.position; }

            if ( waitActionFinish == true ) {
                Rotate();

                if ( angleDifference.value == -1 || Vector3.Angle(agent.forward, lastKnow.value - agent.position) <= angleDifference.value ) { EndAction(); }

                return;
            }

            Rotate();
            EndAction();
        }

        public override void OnUpdate() {
            // Only when lastKnow is unset does OnUpdate read the target again; otherwise it keeps
            // turning toward the position captured in OnExecute. With neither a lastKnow nor a
            // target, the action simply ends.
            if ( lastKnow.isNoneOrNull ) {
                if ( target.value != null ) { lastKnow.value = target.value.transform.position; }
                else {
                    EndAction();

                    return;
                }
            }

            Rotate();

            if ( waitActionFinish && ( angleDifference.value == -1 ||
                                       Vector3.Angle(agent.forward, lastKnow.value - agent.position) <= angleDifference.value ) ) {
                EndAction();
            }
        }

        public void Rotate() {
            if ( onlyAroundY ) {
                // Flattening the goal to the agent's height makes the turn finish facing
                // horizontally.
                Vector3 t_lastKnow = new Vector3(lastKnow.value.x, agent.transform.position.y, lastKnow.value.z);
                // The step is degreePerSecond converted to radians for this frame. For example, 90
                // degrees per second at 0.02 seconds per frame turns 1.8 degrees. A magnitude
                // delta of 0 leaves forward's length unchanged.
                agent.forward = Vector3.RotateTowards(agent.forward, (t_lastKnow - agent.position).normalized, Mathf.Deg2Rad * degreePerSecond.value * Time.deltaTime, 0f);
            }
            else { agent.forward = Vector3.RotateTowards(agent.forward, (lastKnow.value - agent.position).normalized, Mathf.Deg2Rad * degreePerSecond.value * Time.deltaTime, 0f); }
        }
    }

}
