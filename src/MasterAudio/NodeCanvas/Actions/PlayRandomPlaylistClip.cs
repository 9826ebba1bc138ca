using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio/Playlist")]
    [Icon("MasterAudio")]
    public class PlayRandomPlaylistClip : ActionTask
    {
        public bool allPlaylists;
        public BBParameter<PlaylistController> playlistController;

        public override string info
        {
            get
            {
                return "Play Random Clip for " + (allPlaylists ? "ALL Song Playlist" : playlistController + "'s playlist") + " MasterAudio";
            }
        }

        public override string OnInit()
        {
            if (allPlaylists)
            {
                MasterPlaylistController.PlayRandomSong();
            }
            return null;
        }
        public override void OnExecute()
        {
            if (!allPlaylists)
            {
                MasterPlaylistController.PlayRandomSong(playlistController.value.PlaylistName);
            }
            EndAction();
        }

    }
}
