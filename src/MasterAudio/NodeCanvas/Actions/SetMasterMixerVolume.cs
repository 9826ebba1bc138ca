/*
 * Action that fades MasterAudio's master volume from its level at start to the target over time
 * seconds, and ends once that time has elapsed.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio")]
    [Icon("MasterAudio")]
    public class SetMasterMixerVolume : ActionTask
    {
        [SliderField(0f, 1f)]
        public BBParameter<float> volume;
        [SliderField(0f, 1f)]
        public BBParameter<float> time;

        public float original;

        public override string info
        {
            get
            {
                return "Set Master Volume to " + volume + " MasterAudio";
            }
        }

        public override void OnExecute()
        {
            // The starting level is captured once, so every frame interpolates from the same
            // point.
            original = MasterAudio.MasterVolumeLevel;
        }

        public override void OnUpdate()
        {
            // Mathf.Lerp clamps t, so fading from 1 to 0.5 over 0.5 s gives a level of 0.75 at
            // 0.25 s.
            MasterAudio.MasterVolumeLevel = Mathf.Lerp(original, volume.value, elapsedTime / time.value);
            if (elapsedTime >= time.value)
            {
                EndAction();
            }
        }
    }
}
