/*
 * Spawns a pooled particle effect just above this object each time it has moved more than three
 * units, with a frame-count wait between checks.
 */
using PathologicalGames;
using TalneRex.Utility;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.FX
{
	public class SpawnFXOnPositionChange : MonoBehaviour
	{
		public Transform	spawnFX;

		[Tooltip("How long to wait between spawns on the highest particle count in graphics settings")]
		public int			minsSpawnWait;
		[Tooltip("How long to wait between spawns on the lowest particle count in graphics settings")]
		public int			maxSpawnWait;

		public Vector3				_lastPosition;
		public int					_lastSpawnFrame;
		public int					_spawnWait;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Start()
		{
			_lastPosition = transform.position;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnEnable()
		{
			_lastPosition = transform.position;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LateUpdate()
		{
			// This early return, like the two below, leaves _lastPosition unchanged.
			if(GraphicsSettings.InTransition)
			{
				return;
			}

			if(GameMain.ChangingScene)
			{
				return;
			}

			// While waiting, _lastPosition is not updated, so distance travelled over the skipped
			// frames adds up toward the three-unit test.
			if(Time.frameCount < _lastSpawnFrame + _spawnWait)
			{
				return;
			}

			float quality01 = (float)minsSpawnWait / (float)maxSpawnWait;
			// With minsSpawnWait 2 and maxSpawnWait 10, quality01 is 0.2 and the wait becomes
			// Lerp(10, 2, 0.2) = 8.4, cast to 8 frames.
			_spawnWait = (int)Mathf.Lerp(maxSpawnWait, minsSpawnWait, quality01);
			Vector3 currentPosition = transform.position;

			if(Vector3.Distance(_lastPosition, currentPosition) > 3)
			{
				_lastSpawnFrame = Time.frameCount;
				// The effect is placed 0.1 units above the current position with no rotation.
				PoolManager.Pools[PoolNames.PoolManagerPoolNames.Particles.ToString()].Spawn(spawnFX, currentPosition + new Vector3(0, 0.1f, 0), Quaternion.identity);
			}

			// The position is stored on every checked frame, so movement of under three units
			// between checks never spawns an effect.
			_lastPosition = currentPosition;
		}
	}
}
