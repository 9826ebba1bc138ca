// The names of MasterAudio's playlists, as set up in the game's MasterAudio object.
public static class PlaylistNames
{
    public const string BGMPlaylist = "BGMPlaylist";
}
