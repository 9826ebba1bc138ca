namespace TalneRex.Util
{
    // Names of the volume parameters that the game mixer exposes, one per AudioType.
    public static class AudioUtils
    {
        public const string MasterVol = "MasterVol";
        public const string MusicVol = "MusicVol";
        public const string CutsceneVol = "CutsceneVol";
        public const string EnvironmentVol = "EnvironmentVol";
        public const string CharacterVol = "CharacterVol";
        public const string UIVol = "UIVol";
    }
}
