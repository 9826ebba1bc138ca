/*
 * Computes a point on the far side of the target from the agent and writes it to storeResult,
 * finishing in the same frame. The point is the target position plus the agent-to-target
 * direction, scaled by distance and turned by angleOffset degrees around the world Y axis.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions {

    [Category( "Math" )]
    [Description( "Calculte opposite position from current position to the other side of target or last know target. Positive distnace means is opposite side. Negative means the result is on the same side." )]
    public class OppositePosition : ActionTask<Transform> {
        
        public BBParameter<GameObject> target;
        public bool tryLastKnow;
        public BBParameter<Vector3> lastKnow;
        
        public BBParameter<float> distance = 20;

        public bool targetUseAgentHeight;
        public BBParameter<float> angleOffset;
        
        public BBParameter<Vector3> storeResult;

        public override string info {
            get { return $"Set {storeResult} as opposite position to {target}."; }
        }

        public override void OnExecute() {
            // With targetUseAgentHeight the target is flattened to the agent's height, so the
            // direction is horizontal and the result keeps the agent's Y.
            Vector3 v_direction = targetUseAgentHeight ? new Vector3(target.value.transform.position.x, agent.position.y, target.value.transform.position.z) - agent.position : target.value.transform.position - agent.position;
            Vector3 v_result    = targetUseAgentHeight ? new Vector3(target.value.transform.position.x, agent.position.y, target.value.transform.position.z) : new Vector3(target.value.transform.position.x, target.value.transform.position.y, target.value.transform.position.z);
            v_result = v_result + ( v_direction.normalized * distance.value);
            // This takes back the offset added above and adds the rotated one, leaving target plus
            // rotated offset. For example, agent (0,0,0), target (10,0,0), distance 20 and angle 0
            // give (30,0,0), while distance -20 gives (-10,0,0).
            v_result = ( v_result - v_direction.normalized * distance.value ) + Quaternion.AngleAxis(angleOffset.value, Vector3.up) * ( v_direction.normalized * distance.value );
            storeResult.value = v_result;
            EndAction();
        }
    }

}
