/*
 * Breaks a prop apart. Explode spawns a pooled object at each destruct point, remembers the
 * instances, and hides the prop's box collider and mesh renderer. When the component is enabled
 * again after exploding, it despawns those instances back to their pools and deactivates the
 * connected destructibles.
 */
using TalneRex.FX;
using TPCamera;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Time = UnityEngine.Time;
using TalneRex.Utility;
using PathologicalGames;

namespace TalneRex.FX
{
	public class SimpleDestructible : MonoBehaviour
	{
		[Serializable]
		public class DestructPoint
		{
			public PoolNames.PoolManagerObj		spawnObject;
			public Transform					spawnPoint;
			public PoolNames.MasterAudioSound	sound;
			[Range(0, 1)]
			public float						soundVolume;
		}

		public DestructPoint[]		destructPoints;
		public SimpleDestructible[]	connectedDestructibles;
		public bool					_exploded = false;
		private Transform[]			_spawnedInstances;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnEnable()
		{
			if(_exploded == false)
			{
				return;
			}

			Mesh mesh = gameObject.GetComponent<MeshFilter>().sharedMesh;

			if(mesh != null)
			{
				for (int i = 0; i < destructPoints.Length; i++)
				{
					// Slots are indexed by destruct point, so destructPoints must keep the length
					// it had when Explode sized the array.
					if (_spawnedInstances != null && _spawnedInstances[i] != null)
					{
						PoolManager.Pools[destructPoints[i].spawnObject.pool.ToString()].Despawn(_spawnedInstances[i]);
						_spawnedInstances[i] = null;
					}
				}

				if (connectedDestructibles.Length > 0)
				{
					for (int i = 0; i < connectedDestructibles.Length; i++)
					{
						connectedDestructibles[i].gameObject.SetActive(false);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Explode()
		{
			// A fresh array on each call; instances from an earlier explosion are no longer
			// tracked.
			_spawnedInstances = new Transform[destructPoints.Length];
			for(int i = 0; i < destructPoints.Length; i++)
			{
				SpawnPool	spawnPool = PoolManager.Pools[destructPoints[i].spawnObject.pool.ToString()];

				Transform spawned = spawnPool.Spawn(destructPoints[i].spawnObject.transform, destructPoints[i].spawnPoint.position, destructPoints[i].spawnPoint.rotation);
				_spawnedInstances[i] = spawned;

				// The damage step runs once for every prefab pool in this spawn pool whose prefab
				// is the first constant prefab, whatever was just spawned. The hit radius is the
				// emitter's startSize times its radius; for example, 2 times 1.5 gives 3.
				for (int j = 0; j < spawnPool.prefabPools.Count; j++)
				{
					if (AudioConstants.ConstantPrefabs[0] == spawnPool.prefabPools[j].prefab)
					{
						ParticleEffectConstant particleEffectConstant = spawned.GetComponent<ParticleEffectConstant>();

						if (particleEffectConstant != null)
						{
							particleEffectConstant.Initialize();
							Character character = Globals.IsCharacterInRange(spawned.position, particleEffectConstant._emitter.startSize * particleEffectConstant._emitter.radius);

							if (character != null)
							{
								// A fixed 10 points of damage, applied at the spawn position.
								character.AffectHealth(-10, spawned.position, spawned.eulerAngles);
							}
						}
					}
				}
			}

			_exploded = true;
			Collider collider = GetComponent<BoxCollider>();

			if(collider != null)
			{
				collider.enabled = false;
			}

			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();

			if(meshRenderer != null)
			{
				meshRenderer.enabled = false;
			}
		}
	}
}
