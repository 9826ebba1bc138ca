/*
 * Fires an Animator trigger and, when waitUntilFinish is on, keeps running until the chosen layer
 * reaches the named state and tag and its normalizedTime passes waitUntilPercent. There is no time
 * limit here, so the action ends only through that state check.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {

    [Name( "Play Trigger" )]
    [Category( "Mecanim" )]
    public class PlayTrigger : ActionTask<Animator> {
        [Tooltip( "The name of the animator trigger parameter" )]
        public BBParameter<string> animatorString;
        /// <summary>
        /// A value of -1 reads layer 0.
        /// </summary>
        public BBParameter<int> layerIndex;
        [Tooltip( "The name of the animator state name we want to play" )]
        public BBParameter<string> stateName;
        [Tooltip( "The name of the animator state tag we want to play" )]
        public BBParameter<string> tagName;
        public bool             waitUntilFinish;
        /// <summary>
        /// Fraction of one play of the state, compared with normalizedTime. For example, 0.5 ends
        /// the action halfway through the clip.
        /// </summary>
        [Range( 0.0f, 1f )] public float waitUntilPercent;


        public int  _stateHash; // This is the hash of the state info from StateName
        public int  _tagHash;   // This is the hash the state tag hash from Tag name
        public bool _playing; // This mean if we are playing the animation right now

        public override string info {
            get { return $"Set trigger {animatorString}"; }
        }

        public override void OnExecute() {
            agent.SetTrigger(animatorString.value);
            _stateHash = Animator.StringToHash(stateName.value);
            _tagHash = Animator.StringToHash(tagName.value);
            if ( !waitUntilFinish ) { EndAction(); }
        }

        public override void OnUpdate() {
            AnimatorStateInfo t_inStateInfo = layerIndex.value != -1 ? agent.GetCurrentAnimatorStateInfo(layerIndex.value) : agent.GetCurrentAnimatorStateInfo(0);

            // Until the animator is in the named state, and below that the tagged one, the action
            // keeps waiting. An empty name skips that check.
            if ( string.IsNullOrEmpty(stateName.value) == false && t_inStateInfo.shortNameHash != _stateHash ) { return; }

            if ( string.IsNullOrEmpty(tagName.value) == false && t_inStateInfo.tagHash != _tagHash ) { return; }

            if ( waitUntilFinish ) {
                _playing = true;

                if ( _playing == true && t_inStateInfo.normalizedTime >= waitUntilPercent ) {
                    _playing = false;
                    EndAction();

                    return;
                }
                else if ( t_inStateInfo.normalizedTime >= waitUntilPercent ) { EndAction(); }
            }
        }
    }
}
