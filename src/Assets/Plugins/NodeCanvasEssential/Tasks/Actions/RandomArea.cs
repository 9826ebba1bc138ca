/*
 * Picks a random point from a RandomArea and writes it to storeResult, ending in the same frame.
 * With useNavMesh the point is snapped to the nearest NavMesh position within 5 units. If no such
 * position is found, the action fails and storeResult keeps its old value.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.AI;


namespace NodeCanvas.Tasks.Actions {
    [Category( "Math" )]
    [Description( "Sets a random vector3 value from an area." )]
    public class RandomArea : ActionTask {
        public bool  useNavMesh;
        [RequiredField]
        public BBParameter<TalneRex.RandomArea> randomArea;
        public BBParameter<Vector3>    storeResult;

        public override string info {
            get { return $"Set {storeResult} to random position from area {randomArea}."; }
        }

        public override void OnExecute() {
            base.OnExecute();
            if ( useNavMesh ) {
                NavMeshHit t_hit;
                // 5 is the maximum search distance around the random point, across all NavMesh
                // areas.
                if ( NavMesh.SamplePosition(randomArea.value.RandomVector3(), out t_hit, 5f, NavMesh.AllAreas) ) {
                    storeResult.value = t_hit.position;
                    EndAction();

                    return;
                }
                EndAction(false);
            }
            else {
                storeResult.value = randomArea.value.RandomVector3();
                EndAction();

                return;
            }
        }
    }

}
