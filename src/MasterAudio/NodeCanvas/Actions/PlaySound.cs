/*
 * Plays a MasterAudio sound as a NodeCanvas action whose agent is a Transform. OnExecute copies
 * the blackboard parameter values into a PlaySoundParams, optionally places the sound at the
 * agent, plays it, and can attach the playing variation to the agent before ending the action.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio")]
    [Icon("MasterAudio")]
    public class PlaySound : ActionTask<Transform>
    {
        [RequiredField]
        public BBParameter<string> soundGroup;
        public BBParameter<string> variationName;
        /// <summary>
        /// The slider value goes straight into volumePercentage, so this field is held to the 0–1
        /// range.
        /// </summary>
        [SliderField(0f, 1f)]
        public BBParameter<float> volume;
        [SliderField(0f, 100f)]
        public BBParameter<float> delay;
        public BBParameter<bool> useLocation;
        public BBParameter<bool> attachSound;
        /// <summary>
        /// fixedPitch is copied into the params on every call; useFixedPitch is passed alongside it
        /// as a separate flag.
        /// </summary>
        public BBParameter<bool> useFixedPitch;
        [SliderField(-3f, 3f)]
        public BBParameter<float> fixedPitch;

        public override string info
        {
            get
            {
                return "Play " + soundGroup + " via MasterAudio";
            }
        }

        public override void OnExecute()
        {
            PlaySoundParams parms = new PlaySoundParams
            {
                soundType = soundGroup.value,
                variationName = variationName.value,
                volumePercentage = volume.value,
                delaySoundTime = delay.value,
                useFixedPitch = useFixedPitch.value,
                pitch = fixedPitch.value
            };
            // When useLocation is false, neither sourceTrans nor spawnPos is set, so both keep the
            // defaults of a new PlaySoundParams.
            if (useLocation.value)
            {
                parms.sourceTrans = agent;
                parms.spawnPos = agent.position;
            }
            PlaySoundResult playSoundResult = MasterAudio.PlaySound(parms);
            if (!playSoundResult.SoundPlayed)
            {
                return;
            }
            // Attaching needs both the flag and a non-null ActingVariation, whose transform is
            // then passed with the agent to AttachToSource.
            if (attachSound.value && playSoundResult.ActingVariation != null)
            {
                MasterAudio.AttachToSource(playSoundResult.ActingVariation.VariationTransform, agent);
            }
            EndAction();
        }
    }
}
