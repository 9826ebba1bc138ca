// The names of MasterAudio's buses, as set up in the game's MasterAudio object.
public static class SoundGroupVariationNames
{
    public static class AudioBusNames
    {
        public const string Background = "Background";
    }
}
