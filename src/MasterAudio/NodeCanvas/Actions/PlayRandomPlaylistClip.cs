/*
 * Starts a random song through MasterPlaylistController, calling the parameterless overload when
 * allPlaylists is set or else naming one controller's playlist, and ends the node in the same
 * frame.
 */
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

        /// <summary>
        /// A null return tells NodeCanvas initialization succeeded; nothing needs setting up.
        /// </summary>
        public override string OnInit()
        {
            return null;
        }
        public override void OnExecute()
        {
            if (allPlaylists)
            {
                MasterPlaylistController.PlayRandomSong();
            }
            else
            {
                // playlistController must hold a value here, as its PlaylistName is read.
                MasterPlaylistController.PlayRandomSong(playlistController.value.PlaylistName);
            }
            EndAction();
        }

    }
}
