/*
 * Action that switches the given playlist controller to the playlist named in the blackboard, then
 * ends immediately.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio/Playlist")]
    [Icon("MasterAudio")]
    public class StartPlaylistByName : ActionTask
    {
        [RequiredField]
        public BBParameter<PlaylistController> playlistController;

        [RequiredField]
        public BBParameter<string> playlistName;

        public override string info
        {
            get
            {
                return "Start " + playlistController + "'s Playlist [ " + playlistName + " ] via MasterAudio";
            }
        }

        public override void OnExecute()
        {
            // Unlike PlayPlaylistClip, this calls the controller instance directly instead of
            // passing its name.
            playlistController.value.ChangePlaylistByName(playlistName.value);
            EndAction();
        }
    }
}
