/*
 * Action that asks MasterAudio to start a playlist, identified by the controller's object name,
 * with the given clip, and then finishes at once.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio/Playlist")]
    [Icon("MasterAudio")]
    public class PlayPlaylistClip : ActionTask
    {
        [RequiredField]
        public BBParameter<PlaylistController> playlistController;

        [RequiredField]
        public BBParameter<string> clipName;

        public override string info
        {
            get
            {
                return "Play Clip [ " + clipName + " ] for " + playlistController + "'s playlist MasterAudio";
            }
        }

        public override void OnExecute()
        {
            // Only the controller's name is passed here, not the component reference itself.
            MasterPlaylistController.StartPlaylistByName(playlistController.value.name, clipName.value, true);
            // The action ends in the same frame, so the node does not wait for the clip to finish.
            EndAction();
        }
    }
}
