/*
 * Picks a random point within radius of center and writes it to storeResult, ending in the same
 * frame. useNavMesh takes precedence over raycastGroundY. The first snaps the point to the
 * NavMesh, the second drops it onto whatever collider lies below, and with neither the raw point
 * is stored. On a failed sample or a missed ray the action fails and storeResult is left
 * unchanged.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.AI;


namespace NodeCanvas.Tasks.Actions
{
    [Category( "Math" )]
    [Description( "Sets a random vector3 value from a disk." )]
    public class RandomDisk : ActionTask {
        public  bool              useNavMesh;
        [Tooltip( "Do we want to Raycast on the ground? because the NavMesh might not sample enough to match the ground exactly" )]
        public  bool              raycastGroundY;
        public BBParameter<Vector3> center;
        public BBParameter<float>   radius;
        public BBParameter<Vector3> storeResult;
        public override string info {
            get { return $"Set {storeResult} to random position from disk center at {center} with {radius} radius."; }
        }

        public override void OnExecute() {
            base.OnExecute();
            if ( useNavMesh ) {
                NavMeshHit t_hit;
                // insideUnitSphere samples a ball, not a flat disk, so the point can sit up to
                // radius above or below center. For example, center (0,0,0) with radius 5 gives a
                // Y between -5 and 5.
                if ( NavMesh.SamplePosition(center.value + Random.insideUnitSphere * radius.value, out t_hit, 5f, NavMesh.AllAreas) ) {
                    storeResult.value = t_hit.position;
                    EndAction();

                    return;
                }
                EndAction(false);
            }
            else if ( raycastGroundY )
            {
                RaycastHit t_hit;
                // Casts straight down with unlimited length against every layer, ignoring trigger
                // colliders, starting from the random point itself.
                if ( !Physics.Raycast(
                    new Ray( center.value + Random.insideUnitSphere * radius.value, Vector3.down ),
                    out t_hit
                    ,
                    Mathf.Infinity,
                    Physics.AllLayers,
                    QueryTriggerInteraction.Ignore ) ) {
                    EndAction(false);

                    return;
                }
                storeResult.value = t_hit.point;
                EndAction();

                return;
            }
            else {
                storeResult.value = center.value + Random.insideUnitSphere * radius.value;
                EndAction();

                return;
            }
        }
    }

}
