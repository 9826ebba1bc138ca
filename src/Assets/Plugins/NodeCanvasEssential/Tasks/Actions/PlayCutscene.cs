/*
 * Plays the agent's playable director as a tree action and, when asked to wait, keeps the task
 * open until playback passes a fraction of the timeline. Player input is switched off during
 * updates. OnStop turns it back on, so input comes back however the task ends.
 */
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
            agent.playableDirector.Play();
            if ( !waitUntilFinish ) { EndAction(); }
        }

        public override void OnUpdate() {
            if ( Player.Instance._inputEnabled ) { Player.Instance.EnableInput(false); }

            // The threshold is duration times waitUntilPercent. For a 10 s timeline and 0.8 it is
            // 8 s; at 0 the check passes on the first update.
            if ( waitUntilFinish && agent.playableDirector.time >= agent.playableDirector.playableAsset.duration * waitUntilPercent ) {
                DOTween.To(() => agent.playableDirector.time, x => agent.playableDirector.time = x, agent.playableDirector.playableAsset.duration * waitUntilPercent, 0.3f).OnComplete(
                    () => {
                        // After the 0.3 s tween, time jumps to the full duration and the director
                        // is paused before the task ends.
                        agent.playableDirector.time  = agent.playableDirector.playableAsset.duration;
                        agent.playableDirector.Pause();
                        EndAction();
                    });
            }
        }

        // The player gets control back when the cutscene task ends.
        public override void OnStop() {
            if ( Player.Instance ) { Player.Instance.EnableInput(true); }
        }
    }

}
