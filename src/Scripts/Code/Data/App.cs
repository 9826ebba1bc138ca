using System;
using System.Collections.Generic;

namespace TalneRex.Data
{
	// The game's blueprints, one of each kind, made the first time one is asked for.
	public static class App
	{
		static readonly Dictionary<Type, object> _blueprints = new Dictionary<Type, object>();

		public static T GetBlueprint<T>() where T : new()
		{
			object blueprint;
			if (!_blueprints.TryGetValue(typeof(T), out blueprint))
				_blueprints[typeof(T)] = blueprint = new T();
			return (T)blueprint;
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
