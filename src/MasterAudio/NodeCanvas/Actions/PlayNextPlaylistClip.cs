/*
 * Advances to the next song through MasterPlaylistController, calling the parameterless overload
 * when allPlaylists is set or else naming the chosen controller's playlist, and finishes the node
 * in the same frame.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio/Playlist")]
    [Icon("MasterAudio")]
    public class PlayNextPlaylistClip : ActionTask
    {
        public bool allPlaylists;
        public BBParameter<PlaylistController> playlistController;

        public override string info
        {
            get
            {
                return "Play Next Clip for " + (allPlaylists ? "ALL Song Playlist" : playlistController + "'s playlist") + " MasterAudio";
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
                MasterPlaylistController.PlayNextSong();
            }
            else
            {
                // playlistController must hold a value here; its PlaylistName picks which playlist
                // advances.
                MasterPlaylistController.PlayNextSong(playlistController.value.PlaylistName);
            }
            EndAction();
        }

    }
}
