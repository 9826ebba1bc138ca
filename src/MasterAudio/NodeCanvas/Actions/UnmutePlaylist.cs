/*
 * Unmutes playlists through MasterPlaylistController, all of them via UnMuteAllPlaylists or one by
 * the controller's PlaylistName, then ends the node in the same frame.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio/Playlist")]
    [Icon("MasterAudio")]
    public class UnmutePlaylist : ActionTask
    {
        public bool allPlaylists;
        public BBParameter<PlaylistController> playlistController;

        public override string info
        {
            get
            {
                return "Unmute " + (allPlaylists ? "ALL Song Playlist" : playlistController + "'s playlist") + " via MasterAudio";
            }
        }

        public override string OnInit()
        {
            return null;
        }
        public override void OnExecute()
        {
            if (allPlaylists)
            {
                MasterPlaylistController.UnMuteAllPlaylists();
            }
            else
            {
                // playlistController must hold a value when allPlaylists is off, as its
                // PlaylistName is read here.
                MasterPlaylistController.UnMutePlaylist(playlistController.value.PlaylistName);
            }
            EndAction();
        }

    }
}
