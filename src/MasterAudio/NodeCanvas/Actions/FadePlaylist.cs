/*
 * Fades either the default playlist controller type or one chosen controller's playlist to a
 * target volume through MasterAudio, then ends the node.
 */
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.MasterAudioIntegration
{
    [Category("Third Party/MasterAudio/Playlist")]
    [Icon("MasterAudio")]
    public class FadePlaylist : ActionTask
    {
        public bool allPlaylists;
        [ShowIf("allPlaylists", 0)]
        public BBParameter<PlaylistController> playlistController;
        [SliderField(0f, 1f)]
        public BBParameter<float> volume;
        [SliderField(0f, 1f)]
        public BBParameter<float> fadeTime;

        public override string info
        {
            get
            {
                return "Fade " + (allPlaylists ? "ALL Song Playlist" : playlistController + "'s playlist") + " MasterAudio";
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
                // In all-playlists mode the node keeps running after the fade is triggered, and
                // OnUpdate ends it once MasterAudio reports nothing fading under the default
                // controller type.
                MasterPlaylistController.TriggerPlaylistFade(MasterAudio.DefaultPlaylistControllerType, volume.value, fadeTime.value);
            }
            else
            {
                MasterPlaylistController.TriggerPlaylistFade(playlistController.value.PlaylistName, volume.value, fadeTime.value);
                // A single playlist ends the node at once, without waiting for its fade.
                EndAction();
            }
        }

        public override void OnUpdate()
        {
            // Polled each frame; the flag picks the same name that was given to
            // TriggerPlaylistFade, so the check matches the fade that was started.
            if (!MasterAudio.SoundsFading(allPlaylists ? MasterAudio.DefaultPlaylistControllerType : playlistController.value.PlaylistName))
            {
                EndAction();
            }
        }
    }
}
