/*
 * Stops playlist playback through MasterPlaylistController, using the parameterless call for the
 * all-playlists case or else one controller's PlaylistName, and ends the node immediately.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio/Playlist")]
    [Icon("MasterAudio")]
    public class StopPlaylist : ActionTask
    {
        public bool allPlaylists;
        public BBParameter<PlaylistController> playlistController;

        public override string info
        {
            get
            {
                return "Stop " + (allPlaylists ? "ALL Song Playlist" : playlistController + "'s playlist") + " MasterAudio";
            }
        }

        /// <summary>
        /// A null return tells NodeCanvas initialization succeeded; no setup is needed.
        /// </summary>
        public override string OnInit()
        {
            return null;
        }
        public override void OnExecute()
        {
            if (allPlaylists)
            {
                MasterPlaylistController.StopPlaylist();
            }
            else
            {
                // Needs playlistController set, since its value supplies the name.
                MasterPlaylistController.StopPlaylist(playlistController.value.PlaylistName);
            }
            EndAction();
        }

    }
}
