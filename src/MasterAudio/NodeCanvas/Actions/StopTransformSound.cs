/*
 * Stops sounds emitted from the agent Transform through MasterAudio, either in every group or only
 * in the chosen group, and ends the node immediately.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio")]
    [Icon("MasterAudio")]
    public class StopTransformSound : ActionTask<Transform>
    {
        public bool allGroups;
        public BBParameter<MasterAudioGroup> soundGroup;

        public override string info
        {
            get
            {
                return "Stop " + (allGroups ? "ALL" : soundGroup.value.name) + " via MasterAudio";
            }
        }

        public override string OnInit()
        {
            return null;
        }
        public override void OnExecute()
        {
            if (allGroups)
            {
                MasterAudio.StopAllSoundsOfTransform(agent);
            }
            else
            {
                // The group's GameObject name serves as the sound group name, and only that
                // group's sounds on this agent are stopped.
                MasterAudio.StopAllOfSound(soundGroup.value.name, agent);
            }
            EndAction();
        }
    }
}
