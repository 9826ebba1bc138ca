namespace TalneRex.Data
{
	// The game's blueprints, one of each kind, made the first time one is asked for.
	public static class App
	{
		public static T GetBlueprint<T>() where T : class, new()
		{
			return SingletonManager.Get<T>();
		}
	}

	// The game's own settings: the folder its saves are kept under, which a boss record must come from to be loaded.
	public class GameBlueprint
	{
		public string folderName = "";
	}

	// The bosses' progress that the game reads while it plays.
	public static class BossesManager
	{
		public static string LastBossDefeated;
	}
}
