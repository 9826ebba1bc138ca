/*
 * Handles leaving an additive scene. Location names carry an entrance index in parentheses, as
 * Name(2), which the static helpers read, set and strip. ExitAdditiveScene stores the player's
 * name with the exit index in the scene's main checkpoint, or the spawn point nearest the player
 * when the checkpoint has no transform, and can start a save. Awake turns off SpawnOnUse particles
 * once deaths reach their first threshold.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using TalneRex;

public class AdditiveScene : MonoBehaviour
{
	[Tooltip("The enter spawn locations. We use PlayerSpawn.locationName to find out which index to use")]
	public Transform[] spawnPoints;

	[Tooltip("If this specific spawn point is used call the associated effect controller defined here that matches the index of the spawnpoint")]
	public EffectController[] onUseSpawnPointEffectController;

	public float waitToFadeTime;

	[Tooltip("We want to wait to fade out then load")]
	public bool waitToExit;

	public bool disableCinematicSideOffset;

	public int _exitIndex;
	public bool _autoSave;

	public void Awake()
	{
		SpawnOnUse[] objects = FindObjectsOfType<SpawnOnUse>();

		foreach (SpawnOnUse o in objects)
		{
			// Only the first threshold is compared: with toggleOffIfDeaths of 3 and 5, the
			// particles go off from three deaths on.
			if (0 < o.toggleOffIfDeaths.Length &&
				o.toggleOffIfDeaths[0] <= DifficultyStatsManager.Instance._characterDeathsRan)
			{
				o.particleObjectToSpawn.SetActive(false);
			}
		}
	}

	public static int LocationNameToEnterIndex(string inName)
	{
		int separator = inName.IndexOf('(');
		// We can't find ( so just return the first index
		if(separator == -1)
			return 0;

		separator++;

		int end = inName.IndexOf(')', separator);
		if(end == -1) // This will be bad...but is there anything we can do?
			return 0;

		// For Door(12), separator moves past '(' to 5, end is 7, and 12 is parsed; empty or
		// non-numeric text between the parentheses makes int.Parse throw.
		return int.Parse(inName.Substring(separator, end - separator));
	}

	/// <summary>
	/// Converts name to name(index), mostly used for transition maps. 
	/// If inIndex is 0 then it will just return inName.
	/// </summary>
	public static string LocationNameWithIndex(string inName, int inIndex)
	{
		if(inIndex == 0)
			return inName;

		string name = inName;
		int separator = name.IndexOf('(');
		if(separator == -1)
			separator = name.Length;

		// Anything from the first '(' is dropped before the new index is added, so Door(1) with 3
		// becomes Door(3).
		name = name.Substring(0, separator);
		name += "(" + inIndex.ToString() + ")";

		return name;
	}

	/// <summary>
	/// Strips off (index) from name.
	/// </summary>
	public static string LocationNameRemoveIndex(string inName)
	{
		string name = inName;
		int separator = name.IndexOf('(');
		if(separator == -1)
			return inName;

		name = name.Substring(0, separator);

		return name;
	}

	public void Exit()
	{
		ExitAdditiveScene(_exitIndex, _autoSave);
	}

	public void ExitAdditiveScene(int inExitIndex = 0, bool inAutoSave = false)
	{
		if(disableCinematicSideOffset)
		{
			CinematicSideOffset.CustomSideOffset = 0;
		}

		// Unlike LocationNameWithIndex this always adds the suffix, so index 0 gives Name(0),
		// which LocationNameToEnterIndex still reads back as 0.
		string inName = Player.Instance.name + "(" + inExitIndex.ToString() + ")";
		CheckpointSystem.CheckpointData data = CheckpointSystem.GetMainCheckpointData(gameObject.scene);
		if(data.hasTransform)
		{
			data.locationName = inName;
			CheckpointSystem.SetMainCheckpointData(data);
		}
		else
		{
			Transform firstSpawnPoint = SpawnPoints.GetClosestSpawn(spawnPoints, Player.Instance.transform.position);
			CheckpointSystem.SetMainCheckpointData(firstSpawnPoint.name, firstSpawnPoint.position, firstSpawnPoint.rotation);
		}

		if(inAutoSave)
		{
			GameMain.inst.StartCoroutine(TalneRex.Manager.DataManager.Instance.Save(true, true));
		}
	}
}
