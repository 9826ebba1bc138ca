namespace PoolNames
{
	// Sounds of the game's own events.
	public static class SoundFX
	{
		public static readonly MasterAudioSound Autosave = new MasterAudioSound("Autosave", null);
	}
}
