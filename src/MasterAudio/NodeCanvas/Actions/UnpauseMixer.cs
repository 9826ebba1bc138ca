/*
 * Resumes MasterAudio's paused mixer with a single call and finishes the node in the same frame it
 * runs.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio/Mixer")]
    [Icon("MasterAudio")]
    public class UnpauseMixer : ActionTask
    {
        public override void OnExecute()
        {
            MasterAudio.UnpauseMixer();
            EndAction();
        }
    }
}
