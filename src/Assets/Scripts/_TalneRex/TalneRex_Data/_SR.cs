using System;
using PathologicalGames;
using PoolNames;
using TalneRex.Manager;
using UnityEngine;

namespace TalneRex.Data
{
	// The spawnable assets that item data reach by name (the dismantle's spark and the scrap it leaves, the spawner's tutorial
	// pick-up) and how many pieces a dismantle leaves: game data, read from the data folder's Spawnables file.
	public static class _SR
	{
		public const string DataPath = "Spawnables";

		public static SpawnableRegistry Registry
		{
			get
			{
				SpawnableRegistry registry = null;
				AddressableCache.Instance.LoadAsset<SpawnableRegistry>(DataPath, asset => registry = (SpawnableRegistry)asset);
				return registry;
			}
		}

		public static Spawnable SpawnableElectricSpark => Registry.electricSpark;
		public static Spawnable SpawnableScrub => Registry.scrub;
		public static Spawnable SpawnableTutorialPickup => Registry.tutorialPickup;
		public static int DismantleCount => Registry.dismantleCount;
	}

	public class SpawnableRegistry : ScriptableObject
	{
		public Spawnable electricSpark;
		public Spawnable scrub;
		public Spawnable tutorialPickup;
		public int dismantleCount;
	}

	// A prefab named by its path: the name it spawns by from the generic pool, and where it is loaded from.
	[Serializable]
	public class Spawnable
	{
		public string _path;

		// The item of the prefab.
		public Item item => Resources.Load<GameObject>(_path).GetComponent<Item>();

		// Spawned from the generic pool, under the transform.
		public Transform TransferToTransform(Transform inParent)
		{
			Transform spawned = PoolManager.Pools[PoolName.Generic].Spawn(_path, inParent.position, inParent.rotation);
			spawned.SetParent(inParent, true);
			return spawned;
		}
	}
}
