namespace PoolNames
{
	// Sounds of the game's own events.
	public static class SoundFX
	{
		public static readonly MasterAudioSound Autosave = new MasterAudioSound("Autosave", null);
	}

	// Sounds heard everywhere.
	public static class GlobalSFX
	{
		public static readonly MasterAudioSound CrowflywayAmbience = new MasterAudioSound("CrowflywayAmbience", null), LogeItechSkpilyFire = new MasterAudioSound("LogeItechSkpilyFire", null);
	}
}
