/*
 * Ties pooled objects to points in an animator state's playback. Each SpawnGameObject entry spawns
 * its object once normalized time reaches a threshold, or on state exit, and places it at an
 * attachment point or the animator. It then hands the object to its spawner, its IUseSpawnData
 * components and optionally a blackboard variable. OnStateUpdate passes the current normalized
 * time to the entries' Execute, and OnStateExit calls Execute once more with exit set. The spawned
 * and effectPlayed flags keep each action to a single run until Reset clears them; with
 * replayOnLoop set, Reset runs on state entry and whenever the integer part of the normalized time
 * changes.
 */
using System;
using UnityEngine;
using TalneRex.Utility;
using TalneRex;
using NodeCanvas.Framework;

public class SpawnGameObjectBehavior : BaseBehavior {

	[System.Serializable]
	public class SpawnGameObject
	{
		public PoolNames.PoolManagerObj spawnObj;
		public TalneRex.Data.SRSpawner spawner;


		[Tooltip("The name of attachment point we can find on character component. If we don't use this then we will just use animator for position and rotation")]
		public string attachmentPoint = "";
		[Tooltip("If true this will set the spawned transform as a child of the attachment point")]
		public bool setAsChild = false;
		[Tooltip("Are we using offset and what's the relative space. Self, is the attachment point space if there is one or this Animator space. World is the world space.")]
		public Space attachOffsetSpace = Space.Self;
		public Vector3 attachOffset = Vector3.zero;

		[Tooltip("We want to override rotation. Self, is the attachment point space if there is one or this Animator space. World is the world space.")]
		public Space overrideRotationSpace = Space.None;
		public Vector3 overrideRotation = Vector3.zero;


		[Tooltip("The target Behavior Tree Transform Variable we want to set on spawn/despawn.")]
		public string bvTransformTarget;

		public bool spawnOnlyOnExit = false;
		[Range(0,1)]
		[Tooltip("When we want to call this. The time is in %. 0.5 means will call when the animation is half way")]
		public float normalizedTime;

		public bool dontSpawnOnTransitionOut = false;

		public bool useRandomTime = false;
		[TalneRex.Utility.MinMaxRange(0f, 1f)]
		public MinMaxRange randomNormalizedTime;

		public bool playEffectController = false;
		public bool playOnlyOnExit = false;
		[Range(0,1)]
		[Tooltip("Must be greater than the normalized time when it spawns.")]
		public float effectControllerNormalizedTime = 1;

		/// <summary>
		/// With playEffectController also on, Reset keeps spawned and effectPlayed set until the
		/// effect has played, so a loop restart cannot spawn again before the effect fires.
		/// </summary>
		public bool onlyResetIfBothSpawnedAndEffectPlayed = false;

		public bool despawnOnExit = false;

		public bool despawnOnTransitioningOut = false;

		[HideInInspector]
		public bool spawned = false;
		[HideInInspector]
		public bool effectPlayed = false;
		/// <summary>
		/// Last spawned instance; Despawn leaves the reference in place, while Reset clears it.
		/// </summary>
		public Transform _spawnedObj;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Execute(Animator inAnimator, float inCurrentTime, Character inCharacter, bool exit = false)
		{
			// A random pick of exactly 0 counts as unpicked and is redrawn on the next call. Until
			// the current time passes the pick, the method returns early, skipping the effect and
			// despawn checks too. Example: a pick of 0.4 with normalizedTime 0.2 does nothing at
			// 0.3 and spawns at 0.45.
			if (useRandomTime && !exit)
			{
				if (randomNormalizedTime.CurrentValue == 0f)
				{
					randomNormalizedTime.PickRandomValue();
				}

				if (randomNormalizedTime.CurrentValue >= inCurrentTime)
					return;
			}

			// Timed spawn, run at the first update at or past normalizedTime; spawned is set first
			// so later frames cannot repeat it.
			if ( spawnOnlyOnExit == false && exit == false && spawned == false && normalizedTime <= inCurrentTime)
			{
				spawned = true;
				
				Component attachmentPointComponent = null;
				Transform transformToUse = null;
				
				if (attachmentPoint != "")
				{
					Transform attachmentPointTransform = inCharacter.GetAttachmentPoint(attachmentPoint);

					if (attachmentPointTransform != null)
					{
						attachmentPointComponent = attachmentPointTransform;
						transformToUse = attachmentPointTransform;
					}
				}
				
				// Spawns at the animator's position and rotation with unit scale, passing the
				// attachment point (possibly null) and setAsChild to the pool. An empty or
				// unresolved attachment name falls back to the animator transform below.
				_spawnedObj = TalneRexManager.PoolManager.ComponentSpawn(TalneRexManager.PoolManager.GetPoolManager(spawnObj.pool), spawnObj.transform, inAnimator.transform.position, inAnimator.transform.rotation, new Vector3(1,1,1), attachmentPointComponent, setAsChild);

				if (attachmentPointComponent == null)
				{
					transformToUse = inAnimator.transform;
				}

				if ( spawner != null && spawner.enabled )
					spawner.OnSpawn(_spawnedObj);

				var comps = _spawnedObj.GetComponents<IUseSpawnData>();

				for (int i = 0; i < comps.Length; ++i)
				{
					comps[i].OnSpawn(spawnObj.data, transformToUse);
				}

				// Self uses the attachment point or the animator, and World uses the animator
				// transform; the Euler override is applied on top of that rotation.
				if (overrideRotationSpace != Space.None)
				{
					Transform rotationTransform = transformToUse;
					if (overrideRotationSpace == Space.World)
					{
						rotationTransform = inAnimator.transform;
					}

					_spawnedObj.rotation = Quaternion.Euler(overrideRotation) * rotationTransform.rotation;
				}

				// A zero offset leaves the spawn position alone; otherwise the offset is converted
				// from the chosen transform's local space to world space.
				if (attachOffset != Vector3.zero )
				{
					if (attachOffsetSpace == Space.World)
					{
						_spawnedObj.position = inAnimator.transform.TransformPoint(attachOffset);
					}
					else
					{
						_spawnedObj.position = transformToUse.TransformPoint(attachOffset);
					}
				}

				if (string.IsNullOrWhiteSpace(bvTransformTarget) == false)
				{
					// The Character is looked up through the animator's parents here rather than
					// taken from inCharacter.
					inAnimator.GetComponentInParent<Character>().Blackboard.SetValue(bvTransformTarget, _spawnedObj);
				}
			}

			// playOnlyOnExit must equal exit, so an entry plays its effect either during updates
			// or on the exit call, not both. It plays once _spawnedObj exists and either this is
			// the exit call, the effect time is not after the spawn time, or the current time has
			// reached the effect time; e.g. spawn at 0.3 and effect at 0.7 plays at the first
			// update at or past 0.7.
			if ( playEffectController && playOnlyOnExit == exit && effectPlayed == false)
			{
				if (_spawnedObj != null && (exit || effectControllerNormalizedTime <= normalizedTime || effectControllerNormalizedTime <= inCurrentTime))
				{
					effectPlayed = true;
					var effectController = _spawnedObj.GetComponentInChildren<IEffectController>();
					if (effectController != null)
						effectController.PlayEffect(inAnimator.transform.position, Vector3.up);
				}
			}

			// spawnOnlyOnExit entries spawn on each exit call without checking spawned, and
			// random-time entries whose time was never reached spawn here instead. The steps
			// mirror the timed spawn above.
			if ((spawnOnlyOnExit == true && exit == true) || (useRandomTime && exit && spawned == false))
			{
				spawned = true;
				
				Component attachmentPointComponent = null;
				Transform transformToUse = null;
				
				if (attachmentPoint != "")
				{
					Transform attachmentPointTransform = inCharacter.GetAttachmentPoint(attachmentPoint);

					if (attachmentPointTransform != null)
					{
						attachmentPointComponent = attachmentPointTransform;
						transformToUse = attachmentPointTransform;
					}
				}
				
				_spawnedObj = TalneRexManager.PoolManager.ComponentSpawn(TalneRexManager.PoolManager.GetPoolManager(spawnObj.pool), spawnObj.transform, inAnimator.transform.position, inAnimator.transform.rotation, new Vector3(1,1,1), attachmentPointComponent, setAsChild);

				if (attachmentPointComponent == null)
				{
					transformToUse = inAnimator.transform;
				}

				if ( spawner != null && spawner.enabled )
					spawner.OnSpawn(_spawnedObj);

				var comps = _spawnedObj.GetComponents<IUseSpawnData>();

				for (int i = 0; i < comps.Length; ++i)
				{
					comps[i].OnSpawn(spawnObj.data, transformToUse);
				}

				if (overrideRotationSpace != Space.None)
				{
					Transform rotationTransform = transformToUse;
					if (overrideRotationSpace == Space.World)
					{
						rotationTransform = inAnimator.transform;
					}

					_spawnedObj.rotation = Quaternion.Euler(overrideRotation) * rotationTransform.rotation;
				}

				if (attachOffset != Vector3.zero )
				{
					if (attachOffsetSpace == Space.World)
					{
						_spawnedObj.position = inAnimator.transform.TransformPoint(attachOffset);
					}
					else
					{
						_spawnedObj.position = transformToUse.TransformPoint(attachOffset);
					}
				}

				if (string.IsNullOrWhiteSpace(bvTransformTarget) == false)
				{
					inAnimator.GetComponentInParent<Character>().Blackboard.SetValue(bvTransformTarget, _spawnedObj);
				}
			}

			// The transition check always reads animator layer 0, whichever layer this behavior
			// runs on.
			if ( (despawnOnExit && exit) || ( despawnOnTransitioningOut && inAnimator.IsInTransition(0) ) )
            {
				Despawn();
            }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Despawn()
        {
            if (_spawnedObj != null && _spawnedObj.gameObject.activeInHierarchy)
            {
                var comps = _spawnedObj.GetComponents<TalneRex.Data.SRSpawner>();

                for (int i = 0; i < comps.Length; ++i)
                    comps[i].OnDespawn(_spawnedObj, _spawnedObj.position);

                TalneRexManager.PoolManager.GameObjectDespawn(_spawnedObj);

                // Only entries with an effect controller can spawn again after a despawn without a
                // Reset.
                if (playEffectController)
                    spawned = false;
            }
        }
	}

    /// <summary>
    /// Reference frame for attachOffset and overrideRotation; None turns the rotation override off,
    /// while for the offset it behaves like Self.
    /// </summary>
    public enum Space
    {
        None,
        Self,
        World
    }

	public bool replayOnLoop = false;
	public SpawnGameObject[] gameObjects;
	/// <summary>
	/// Integer part of the normalized time at the last entry or reset; a change in it marks a new
	/// loop of the state.
	/// </summary>
	public int _currentLoop;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		if (layerIndex < 0)
			return;		

		if ( replayOnLoop )
        {
			Reset ();
        }
		
		// Example: entering at normalized time 0 stores loop 0; an update at 1.2 then floors to 1
		// and triggers Reset.
		_currentLoop = Mathf.FloorToInt (stateInfo.normalizedTime);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Reset()
	{
		for (int i = 0; i < gameObjects.Length; i++)
		{
            if ( gameObjects[i].playOnlyOnExit == false )
            {
                //We want to despawn the previous spawn
                if (gameObjects[i]._spawnedObj != null && gameObjects[i]._spawnedObj.gameObject.activeSelf)
                {
                    TalneRexManager.PoolManager.GameObjectDespawn(gameObjects[i]._spawnedObj);
                }
                gameObjects[i]._spawnedObj = null;

                //Reset spawn and effect values
                if (gameObjects[i].playEffectController == false || gameObjects[i].onlyResetIfBothSpawnedAndEffectPlayed == false || (gameObjects[i].playEffectController && gameObjects[i].effectPlayed) )
				{
					gameObjects [i].spawned = false;
					gameObjects [i].effectPlayed = false;
				}
            }
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		float normalizedTime = GetNormalizedTime(animator, stateInfo, layerIndex);
		
		// The frame that detects a new loop only resets; entries run again from the next update.
		if ( replayOnLoop && Mathf.FloorToInt(normalizedTime) != _currentLoop )
		{
			Reset ();
			_currentLoop = Mathf.FloorToInt (normalizedTime);
		}
		else if ( inCharacter != null )
		{
			bool dontSpawnOnTransitionOut = false;

			if (animator.IsInTransitioningOut (layerIndex))
				dontSpawnOnTransitionOut = true;
			
			for (int i = 0; i < gameObjects.Length; ++i)
			{
				// During a transition out, entries flagged dontSpawnOnTransitionOut are skipped
				// entirely, including their effect and despawn checks.
				if (!( gameObjects[i].dontSpawnOnTransitionOut && dontSpawnOnTransitionOut ) )
					gameObjects[i].Execute(animator, normalizedTime, inCharacter);
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		float normalizedTime = GetNormalizedTime(animator, stateInfo, layerIndex);

		if (inCharacter == null)
			return;

		if ( gameObjects.Length > 0 )
		{
			for (int i = 0; i < gameObjects.Length; ++i)
			{
				// This exit call gives each entry its last chance to spawn, play exit-only effects
				// and despawn.
				gameObjects[i].Execute(animator, normalizedTime, inCharacter, true);
			}
		}
	}
}
