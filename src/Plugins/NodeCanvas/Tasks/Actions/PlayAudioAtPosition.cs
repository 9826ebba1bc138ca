/*
 * Plays a clip once at the agent's position. By default the action keeps running until the clip's
 * length has elapsed.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions
{
    [Category("Audio")]
    public class PlayAudioAtPosition : ActionTask<Transform> {

        [RequiredField]
        public BBParameter<AudioClip> audioClip;
        [SliderField(0,1)]
        public float volume = 1;
        public bool waitActionFinish = true;

        public override string info{
            get { return "Play [" + audioClip + "] at " + agentInfo; }
        }

        public override void OnExecute(){
            // PlayClipAtPoint creates its own temporary source, so the sound stays at the spawn
            // point even if the agent moves.
            AudioSource.PlayClipAtPoint(audioClip.value, agent.transform.position, volume);
            if (!waitActionFinish)
                EndAction();
        }

        public override void OnUpdate(){
            // Elapsed time is compared in seconds, so a 2.5-second clip ends the action on the
            // first update at or past 2.5.
            if (elapsedTime >= audioClip.value.length)
                EndAction();
        }
    }
}
