using DG.Tweening;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions {

    [Name( "Play Cutscene" )]
    [Category( "Cutscene" )]
    public class PlayCutscene : ActionTask<TalneRex.Streaming.DynamicTimeline> {
        public bool waitUntilFinish;
        [Range( 0.0f, 1f )] public float waitUntilPercent;

        public override string info {
            get { return $"Play {agentInfo}"; }
        }

        public override void OnExecute() {
            agent.director.Play();
            if ( !waitUntilFinish ) { EndAction(); }
        }

        public override void OnUpdate() {
            if ( Game.controlPlayer ) { Game.controlPlayer = false; }

            if ( waitUntilFinish && agent.director.time >= agent.director.playableAsset.duration * waitUntilPercent ) {
                DOTween.To(() => agent.director.time, x => agent.director.time = x, agent.director.playableAsset.duration * waitUntilPercent, 0.3f).OnComplete(
                    () => {
                        agent.director.time  = agent.director.playableAsset.duration;
                        agent.director.speed = 0;
                        EndAction();
                    });
            }
        }
    }

}
