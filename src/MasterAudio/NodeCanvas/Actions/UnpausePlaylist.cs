/*
 * Unpauses playback through MasterPlaylistController, passing the chosen controller's PlaylistName
 * unless allPlaylists selects the parameterless overload, and ends the node at once.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio/Playlist")]
    [Icon("MasterAudio")]
    public class UnpausePlaylist : ActionTask
    {
        public bool allPlaylists;
        public BBParameter<PlaylistController> playlistController;

        public override string info
        {
            get
            {
                return "Unpause " + (allPlaylists ? "ALL Song Playlist" : playlistController + "'s playlist") + " MasterAudio";
            }
        }

        public override string OnInit()
        {
            return null;
        }
        public override void OnExecute()
        {
            if (!allPlaylists)
            {
                // The branches are ordered the other way round from the other playlist actions,
                // but the outcome matches: a name is passed only when allPlaylists is false, and
                // playlistController must then hold a value.
                MasterPlaylistController.UnPausePlaylist(playlistController.value.PlaylistName);
            }
            else
            {
                MasterPlaylistController.UnPausePlaylist();
            }
            EndAction();
        }

    }
}
