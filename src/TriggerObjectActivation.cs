/*
 * Manages a list of scene or prefab objects that a player trigger prepares, shows and hides. Init,
 * run at Start or on a rebuild, spawns or prepares each entry whose conditions pass and records it
 * in _allTriggeredObjects. Entry activates passing entries and may set up dynamic resource
 * loaders. Exit either destroys everything and runs Init again when an external exit trigger is
 * set, or hides entries when enableOnExit is set. Entry can also flag an autosave, which Update
 * performs once the audio check passes, and _triggered with triggerOnce blocks later enters and
 * exits.
 */
using TalneRex;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using TalneRex.Audio;
using TalneRex.Data;
using TalneRex.Generics;
using TalneRex.Manager;
using System.Runtime.CompilerServices;

public class TriggerObjectActivation : TriggerOnlyByPlayer
{
	public TriggeredObject[] objects;
	public bool initOnStart;
	/// <summary>
	/// Once _triggered is true, both enter and the internal exit return at once.
	/// </summary>
	public bool triggerOnce;
	/// <summary>
	/// When set, entry enables it, and exit destroys and rebuilds the objects instead of hiding
	/// them.
	/// </summary>
	[Tooltip("We wan to use another trigger for exiting this")]
	public global::ExternalTrigger externalExitTrigger;
	/// <summary>
	/// When set, the internal exit hides qualifying entries and resets _triggered, and it leaves
	/// externalExitTrigger enabled.
	/// </summary>
	public bool enableOnExit = false;
	[Tooltip("Once triggered, activating again does nothing")]
	public bool activateOnlyOnceTriggered;
	[Tooltip("If this link data is valid and true, then we will auto save when we hit this trigger.")]
	public LinkBool linkDataOnAutoSave;

	/// <summary>
	/// Holds every object Init spawned or prepared, plus any that ActivateTriggerObjectsByLinkBool
	/// added. Activate toggles this list, and a rebuild destroys it.
	/// </summary>
	public List<GameObject> _allTriggeredObjects = new List<GameObject>();
	public bool _triggered;
	public bool _autoSaved;
	/// <summary>
	/// Set together with _autoSaved on entry, so the save waits in Update for the audio controller
	/// check.
	/// </summary>
	public bool _delayAutoSave;
	/// <summary>
	/// Copied from the external trigger on exit; if set, destroying this component reloads the
	/// game.
	/// </summary>
	public bool _reloadGameOnExit;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Awake()
	{
		base.Awake();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Start()
	{
		// Without initOnStart, nothing fills the object list until something calls Init.
		if (initOnStart)
			Init();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnDestroy()
	{
		base.OnDestroy();

		if (_reloadGameOnExit)
			GameMain.inst.Reload();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DestroyAllObjectsAndReInit(bool inFlipDeadAlive)
	{
		// Runs as a coroutine so the rebuild happens after a short wait rather than in the same
		// frame.
		StartCoroutine(WaitToDestroyAllObjects(inFlipDeadAlive));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerator WaitToDestroyAllObjects(bool inFlipDeadAlive)
	{
		for (int j = 0; j < _allTriggeredObjects.Count; j++)
		{
			GameObject o = _allTriggeredObjects[j];
			// Deactivated first because Destroy only takes effect at the end of the frame; this
			// hides the object right away.
			o.SetActive(false);
			Destroy(o);
		}
		_allTriggeredObjects.Clear();

		// 0.1 s of scaled time passes before Init runs, by which time the destroyed objects are
		// gone.
		yield return new WaitForSeconds(.1f);

		// Cleared so that triggerOnce no longer blocks the rebuilt objects.
		_triggered = false;
		Init(inFlipDeadAlive);
	}

	/// <summary>
	/// inFlipDeadAlive inverts the link-bool checks, so a rebuild can spawn the set whose
	/// conditions are false.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init(bool inFlipDeadAlive = false)
	{
		for (int i = 0; i < objects.Length; i++)
		{
			TriggeredObject to = objects[i];
			if (!to.CheckCondition(inFlipDeadAlive))
				continue;
			if (to.instantiate)
			{
				// With load-on-Init, the prefab's own loader does the spawning, with this entry's
				// placement copied onto it; otherwise the prefab is instantiated here.
				if (to.loadDynamicResource == ExternalTrigger.Init)
				{
					TalneRex.DynamicResourceLoader dynamicResourceLoader = to.gameObject.GetComponent<TalneRex.DynamicResourceLoader>();
					dynamicResourceLoader.instantiate = to.instantiate;
					dynamicResourceLoader.activateOneDeepChildren = to.activateOneDeepChildren;

					if (to.setPositionAndRotation)
					{
						dynamicResourceLoader.positionAndRotation = to.setPositionAndRotation;
						dynamicResourceLoader.position = to.position;
						dynamicResourceLoader.rotation = to.rotation;
					}
					else
					{
						dynamicResourceLoader.positionAndRotation = false;
					}

					dynamicResourceLoader.Load();
				}
				else
				{
					GameObject go = to.gameObject.InstantiateAsyncOrNot();
					if (to.setPositionAndRotation)
					{
						go.transform.position = to.position;
						go.transform.eulerAngles = to.rotation;
					}
					// Only a spawned object that already has a parent goes through the collider
					// call and SetParentNoScale; a root object skips both.
					if (go.transform.parent != null)
					{
						Collider col = go.transform.parent.GetComponent<Collider>();
						if (col != null)
							Airship.IgnoreCollider(go.GetComponent<Collider>(), col, false);
						go.transform.SetParentNoScale(go.transform.parent);
					}
					if (to.activateOneDeepChildren)
						go.ActivateOneDeepChildren();
					to.spawnedGameObject = go;
					// For unload-on-Init, a loader is added that will not instantiate or activate
					// children again, since that just happened here.
					if (to.unloadDynamicResource == ExternalTrigger.Init)
					{
						TalneRex.DynamicResourceLoader dynamicResourceLoader = to.spawnedGameObject.AddComponent<TalneRex.DynamicResourceLoader>();
						dynamicResourceLoader.onlyLoadIfNotActive = false;
						dynamicResourceLoader.instantiate = false; //We dont want them to instantiate a second time.
						dynamicResourceLoader.activateOneDeepChildren = false; //Same as above
					}
				}
				_allTriggeredObjects.Add(to.spawnedGameObject);
			}
			else
			{
				// Scene objects that are not instantiated use spawnedGameObject directly. With
				// load-on-Init, its existing loader only loads, with placement and spawning turned
				// off.
				if (to.loadDynamicResource == ExternalTrigger.Init)
				{
					TalneRex.DynamicResourceLoader dynamicResourceLoader = to.spawnedGameObject.GetComponent<TalneRex.DynamicResourceLoader>();
					dynamicResourceLoader.instantiate = false;
					dynamicResourceLoader.activateOneDeepChildren = false;
					dynamicResourceLoader.positionAndRotation = false;
					dynamicResourceLoader.Load();

				}
				else
				{
					// Otherwise the object is switched on: either only its direct children or its
					// whole hierarchy.
					if (to.activateOneDeepChildren)
						to.spawnedGameObject.ActivateOneDeepChildren();
					else
						to.spawnedGameObject.SetActiveRecursively(true);

					if (to.unloadDynamicResource == ExternalTrigger.Init)
					{
						TalneRex.DynamicResourceLoader dynamicResourceLoader = to.spawnedGameObject.AddComponent<TalneRex.DynamicResourceLoader>();
						dynamicResourceLoader.onlyLoadIfNotActive = false;
						dynamicResourceLoader.instantiate = false;
						dynamicResourceLoader.activateOneDeepChildren = false;
					}
				}
				_allTriggeredObjects.Add(to.spawnedGameObject);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Activate(bool active)
	{
		// With activateOnlyOnceTriggered, turning on again after the first trigger is ignored;
		// turning off still works.
		if (active && _triggered && activateOnlyOnceTriggered)
		{
			return;
		}
		// Turning on first gathers entries whose conditions now pass, so the loop below includes
		// them.
		if (active)
			ActivateTriggerObjectsByLinkBool();
		for (int i = 0; i < _allTriggeredObjects.Count; i++)
		{
			GameObject go = _allTriggeredObjects[i];
			go.SetActive(active);
		}
	}

	// Objects whose link data now allow them join the triggered ones; the activation counts as the trigger.
	public void ActivateTriggerObjectsByLinkBool()
	{
		_triggered = true;
		for (int i = 0; i < objects.Length; i++)
		{
			TriggeredObject to = objects[i];
			// Contains keeps each object in the list only once, however often this runs.
			if (to.spawnedGameObject != null && to.CheckCondition() && !_allTriggeredObjects.Contains(to.spawnedGameObject))
				_allTriggeredObjects.Add(to.spawnedGameObject);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Update()
	{
		base.Update();

		// _autoSaved is a pending-save flag. It is cleared before saving, so each flagged entry
		// saves once.
		if (_autoSaved)
		{
			if (!_delayAutoSave)
			{
				_autoSaved = false;
				GameMain.inst.Save(true, true);
			}
			else
			{
				// With the delay, the save and its sound wait frame after frame until this check
				// returns true; until then the flag stays set.
				if (TriggerableAudio.IAvailableAudioControllerForPlayerCharacterIsAvailableStatusBecameTrue())
				{
					AudioManager audioSceneManager = SingletonManager.Get<AudioManager>();
					// The autosave sound plays on the HUD root just before the save.
					TriggerableAudio triggerableAudio = audioSceneManager.CreateTriggerableAudio(audioSceneManager.HUDRootObject);
					triggerableAudio.playSoundName = PoolNames.SoundFX.Autosave;
					triggerableAudio.Play();

					_autoSaved = false;
					GameMain.inst.Save(true, true);
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		// Enabled on every entry, before the triggerOnce check, so the external exit is armed even
		// when nothing else happens.
		if (externalExitTrigger != null)
		{
			externalExitTrigger.enabled = true;
		}

		if (_triggered && triggerOnce)
		{
			return;
		}

		// A null link or a false value means no autosave for this entry.
		if (linkDataOnAutoSave != null && linkDataOnAutoSave.Value)
		{
			_autoSaved = true;
			_delayAutoSave = true;
		}

		//set active
		for (int i = 0; i < objects.Length; i++)
		{
			TriggeredObject to = objects[i];
			if (!to.CheckCondition())
				continue;

			// Each passing entry is activated here, and after the steps below it ends active only
			// when alwaysActiveIfInst is false.
			to.spawnedGameObject.SetActive(true);

			// Loading on entry reuses the object's loader or adds one, and sets it only to load,
			// not to spawn or place.
			if (to.loadDynamicResource == ExternalTrigger.Enter)
			{
				TalneRex.DynamicResourceLoader dynamicResourceLoader = to.spawnedGameObject.GetComponent<TalneRex.DynamicResourceLoader>();
				if (dynamicResourceLoader == null)
					dynamicResourceLoader = to.spawnedGameObject.AddComponent<TalneRex.DynamicResourceLoader>();
				dynamicResourceLoader.onlyLoadIfNotActive = false;
				dynamicResourceLoader.instantiate = false;
				dynamicResourceLoader.activateOneDeepChildren = false;
				dynamicResourceLoader.positionAndRotation = false;
				dynamicResourceLoader.Load();

			}

			// For unload-on-Enter, the loader is prepared the same way but not asked to load.
			if (to.unloadDynamicResource == ExternalTrigger.Enter)
			{
				TalneRex.DynamicResourceLoader dynamicResourceLoader = to.spawnedGameObject.GetComponent<TalneRex.DynamicResourceLoader>();
				if (dynamicResourceLoader == null)
					dynamicResourceLoader = to.spawnedGameObject.AddComponent<TalneRex.DynamicResourceLoader>();
				dynamicResourceLoader.onlyLoadIfNotActive = false;
				dynamicResourceLoader.instantiate = false;
				dynamicResourceLoader.activateOneDeepChildren = false;
			}

			if (to.activateOneDeepChildren)
				to.spawnedGameObject.ActivateOneDeepChildren();

			to.spawnedGameObject.SetActive(!to.alwaysActiveIfInst);
		}
		// Set even when no entry passed its conditions.
		_triggered = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		if (externalExitTrigger != null)
		{
			// With an external exit trigger, every tracked object is destroyed and rebuilt, and
			// the game may reload when this component is destroyed. The internal exit below is
			// then skipped.
			_reloadGameOnExit = externalExitTrigger.destroyGameObjectsOnExit;
			DestroyAllObjectsAndReInit(externalExitTrigger.flipDeadAlive);
		}
		else
		{
			InteralExitTriggerAction();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InteralExitTriggerAction()
	{
		// Switched off again unless enableOnExit keeps it on.
		if (externalExitTrigger != null)
		{
			if (!enableOnExit)
				externalExitTrigger.enabled = false;
		}

		if (_triggered && triggerOnce)
		{
			return;
		}

		if (enableOnExit)
		{
			for (int i = 0; i < objects.Length; i++)
			{
				TriggeredObject to = objects[i];
				// Only scene objects that are not instantiated, are not marked alwaysActiveIfInst,
				// and still pass their conditions are hidden.
				if (!to.CheckCondition() || to.instantiate || to.alwaysActiveIfInst)
					continue;
				to.spawnedGameObject.SetActive(false);
			}
			// Cleared only here, so without enableOnExit _triggered stays true after exit.
			_triggered = false;
		}
	}

	// When a dynamic resource is loaded or unloaded: never, when the trigger sets its objects up, when the player enters.
	public enum ExternalTrigger
	{
		None,
		Init,
		Enter
	}

	[Serializable]
	public class TriggeredObject
	{
		[Tooltip("The prefab we want to instantiate.")]
		public GameObject gameObject;
		[Tooltip("The game object we spawn from prefab above or is in the scene already.")]
		public GameObject spawnedGameObject;
		/// <summary>
		/// When true, the entry spawns from the prefab in gameObject; when false, spawnedGameObject
		/// is an object already in the scene.
		/// </summary>
		public bool instantiate;
		public bool activateOneDeepChildren;
		/// <summary>
		/// When set, entry leaves the object inactive, and the internal exit leaves it alone.
		/// </summary>
		public bool alwaysActiveIfInst;
		public bool setPositionAndRotation;
		public Vector3 position;
		public Vector3 rotation;
		[Tooltip("Load dynamic resource when enter this trigger")]
		public ExternalTrigger loadDynamicResource;
		[Tooltip("Unload dynamic resource when exit this trigger")]
		public ExternalTrigger unloadDynamicResource;

		[Header("Save Data")]
		[Tooltip("The bool value from link data. we need to meet all the condition in order to Instantiate")]
		public LinkBool[] onlyInstIfLinkBools;

		public bool onlyInstIfNoSailCloth;
		public bool onlyInstIfNoFirstMeleeEvent;
		public bool onlyIfNoDemo;
		public bool onlyIfDemo;

		/// <summary>
		/// Every requirement that is set must hold: each link bool (a null link counts as true),
		/// then the sail cloth, first melee and demo flags. Flipping inverts each link value but
		/// not the flags. For example, with links true and false: unflipped, the second fails and
		/// the result is false; flipped, the first becomes false and stops the loop. With no links
		/// the loop is skipped, and only the flags decide.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CheckCondition(bool inFlipDeadAlive = false)
		{
			bool value = false;
			for (int i = 0; i < onlyInstIfLinkBools.Length; i++)
			{
				bool condition = onlyInstIfLinkBools[i] == null ? true : onlyInstIfLinkBools[i].Value;

				value = inFlipDeadAlive ? !condition : condition;
				if (value == false)
					break;
			}
			// Only returns early when there were links to check, since value starts out false.
			if (!value && onlyInstIfLinkBools.Length > 0)
				return value;

			value = onlyInstIfNoSailCloth == false ? true : !Kernel.sailcloth;
			if (!value)
				return value;

			value = onlyInstIfNoFirstMeleeEvent == false ? true : !Kernel.firstMeleeEvent;
			if (!value)
				return value;

			value = onlyIfNoDemo == false ? true : !Kernel.demoMode;
			if (!value)
				return value;

			// With both demo flags set, this can never pass.
			value = onlyIfDemo == false ? true : Kernel.demoMode;
			return value;
		}
	}
}
