using UnityEngine;

// Run statistics that scenes read: the character's deaths this run and the Norn stones kept.
public class DifficultyStatsManager
{
	public static DifficultyStatsManager _instance;
	public static DifficultyStatsManager Instance => _instance ?? (_instance = new DifficultyStatsManager());

	static DifficultyStatsManager()
	{
		EngineLoop.AddReset(() => _instance = null);
	}

	public int _characterDeathsRan;
	public int _nornStones;
	public int _difficultyLevel;

	public DifficultyStatsManager()
	{
		Actor.onDeathEvent += OnCharacterDeath;
	}

	// The player's deaths count for the run.
	public void OnCharacterDeath(Character inCharacter)
	{
		if (_instance == this && inCharacter is Player)
			++_characterDeathsRan;
	}

	// Each regular (respawning) chest looted makes the run harder.
	public void IncreaseDifficulty()
	{
		++_difficultyLevel;
	}

	// Keep the new Norn stone count and save the game with it.
	public void NornStoneChanges(int inValue)
	{
		_nornStones = inValue;
		if (GameMain.inst != null && TalneRex.Manager.DataManager.Instance != null)
			GameMain.inst.StartCoroutine(TalneRex.Manager.DataManager.Instance.Save(true, true));
	}
}
