/*
 * Base component for pooled actors. It keeps an actor's health in its ActorData and applies every
 * health change through AffectHealth, which scales the amount through virtual hooks, clamps it,
 * plays hit effects and sounds, and reacts when health first reaches zero. Awake must run first:
 * PreAwake caches the transform that Start and Despawn later use, and ProcessStaticID settles the
 * static ID. Start records a despawn pose for actors placed without a known location. Destroy
 * fires the onDeath handlers once, and Despawn moves the actor back under despawnRoot at that
 * recorded pose.
 */
using System;
using UnityEngine;
using TalneRex.Data;
using TalneRex.Manager;
using PathologicalGames;
using DarkTonic.MasterAudio;
using RootMotion.FinalIK;
using System.Runtime.CompilerServices;
using UnityEngine.Serialization;

public partial class Actor : MonoBehaviour, ISpawnable { public enum Type { Player, Character }

	public const float AnimFadeTime = 0.5f;

	[Header("Actor Class Variables")]
	[Tooltip("What's the static data ID for this")]
	public string staticDataID = "";

	[Tooltip("What's the root tranform we want to attach back when we despawn this.")]
	public Transform despawnRoot;

	[FormerlySerializedAs("zeroHealthGameObjectDestroy")]
	[Tooltip("When this actor is 0 health we want to automatic call Destroy. Otherwise outside force like NodeCanvas will take care Destroy.")]
	public bool zeroHealthAutoDestroy = false;

	public Actor.Type m_Type;

	// The item system whose settings the actor follows (fire spread among them).
	public ItemSystemManager _iss { get { return ItemSystemManager.Inst; } }

	//Sound//	
	public Transform hitEffectAttach;
    /// <summary>
    /// Each effect and sound pair below is chosen by SpawnHitEffect for the matching OnHitType, and
    /// a placeHolder value means nothing is spawned or played.
    /// </summary>
    public PoolNames.PoolManagerObj onStabHitEffect = PoolNames.PoolManagerObj.placeHolder; //In
    public PoolNames.MasterAudioSound onStabHitSound;
	public PoolNames.PoolManagerObj onSlashHitEffect = PoolNames.PoolManagerObj.placeHolder; //slash
	public PoolNames.MasterAudioSound onSlashHitSound = PoolNames.MasterAudioSound.placeHolder; 
	public PoolNames.PoolManagerObj onSlashDamagedHitEffect = PoolNames.PoolManagerObj.placeHolder; //slashdamaged
	public PoolNames.MasterAudioSound onSlashDamagedHitSound = PoolNames.MasterAudioSound.placeHolder; 
	public PoolNames.PoolManagerObj onArrowHitEffect = PoolNames.PoolManagerObj.placeHolder;//arrow
	public PoolNames.MasterAudioSound onArrowHitSound = PoolNames.MasterAudioSound.placeHolder; 
	public PoolNames.PoolManagerObj onBluntHitEffect = PoolNames.PoolManagerObj.placeHolder;//blunt
	public PoolNames.MasterAudioSound onBluntHitSound = PoolNames.MasterAudioSound.placeHolder; 
	public PoolNames.PoolManagerObj onBluntDamagedHitEffect = PoolNames.PoolManagerObj.placeHolder; //bluntdamaged
	public PoolNames.MasterAudioSound onBluntDamagedHitSound = PoolNames.MasterAudioSound.placeHolder; 

	//Misc
	public PoolNames.MasterAudioSound onAggroSound = PoolNames.MasterAudioSound.placeHolder;
	public PoolNames.MasterAudioSound onHurtSound = PoolNames.MasterAudioSound.placeHolder;
	public PoolNames.PoolManagerObj onDeathEffect = PoolNames.PoolManagerObj.placeHolder;
	public PoolNames.MasterAudioSound onDeathSound = PoolNames.MasterAudioSound.placeHolder;
	[Tooltip("Used with FootstepAnimationEvent, called from AnimationEvent in an Animation")]
	public PoolNames.MasterAudioSound footstepSound = PoolNames.MasterAudioSound.placeHolder;

	public bool despawnArrowOnDeath = false;

	/// <summary>
	/// Destroy invokes this and then clears it, so the handlers run once per subscription. For
	/// non-despawnable, non-player actors, Start adds a handler that removes Data from the world
	/// data.
	/// </summary>
	public System.Action<Actor> onDeath;

	[Tooltip("If set, when this destroys the spawner will be used to determine what to spawn.")]
	public SRSpawner onDeathSpawner;

	[Tooltip("Should the on death spawner, spawn the item at the same rotation.")]
	public bool spawnAtSameRotation;

	[Tooltip("Optional, requires FBBIK to work and allows hit reactions based on point of hit and velocity")]
	public HitReaction onHitReaction;

	// Following are variable to handle Despawn properly, Actors are managed by NodeCanvas. 
	// During their PreDestroy, we must disconnect them, properly despawn them.
	// Their transfrom and rotation needs to be faithfully recorded & stored for future resource save system.
	public bool useCustomArrowBreakChance = false;
	public float arrowBreakChance = 0.5f;
	public float _arrowBreakChance;
	/// <summary>
	/// Start records the despawn pose for an actor found with no location, and Despawn applies it
	/// after reparenting to despawnRoot.
	/// </summary>
	public Vector3 _despawnLocalPosition = Vector3.zero;
	public Quaternion _despawnLocalRotation = Quaternion.identity;
	public Vector3 _despawnLocalScale = Vector3.zero;
	/// <summary>
	/// Start fills this only for non-players. Despawn deactivates the old parent only when it is
	/// set.
	/// </summary>
	public InGameMode _inGameMode;
	public InGameMode InGameMode { [MethodImpl(MethodImplOptions.NoInlining)] get { return _inGameMode; } }
	public string _poolName = "NPCPool";
	public SRActor _sdRecord;
	public virtual SRActor SDRecord
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return _sdRecord; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { _sdRecord = value; }
	}
	public ActorData _data;
	public ActorData Data { [MethodImpl(MethodImplOptions.NoInlining)] get { return _data; } }
	/// <summary>
	/// These read through Data, so Data must be assigned before they are used.
	/// </summary>
	public float MaxHealth { [MethodImpl(MethodImplOptions.NoInlining)] get { return Data.MaxHealth; } }
	public float Health { [MethodImpl(MethodImplOptions.NoInlining)] get { return Data.Health; } }

	public Transform _cacheForm = null;
	public Transform CacheForm { [MethodImpl(MethodImplOptions.NoInlining)] get { return _cacheForm; } }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual float ModifyAffectHealth(float inAmount) { return inAmount; }

	public enum OnHitType { Ignore, Stab, Slash, Arrow, Blunt, SlashDamaged, BluntDamaged }

    /// <summary> Applies health change to the target. Positive values mean the target is healed while negative values mean that the target receives damage.</summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual float AffectHealth(float inAmount, Vector3 inPosition, Vector3 inEulerAngle, Transform hit = null, OnHitType inHitType = OnHitType.Ignore, bool inTriggerOnHit = true, bool inDrown = false, bool inIgnoreKnockDown = false)
	{
		// A dead actor or one without data takes no change and returns 0, so this method cannot
		// heal a dead actor back.
		if (Data == null || IsDead)
			return 0f;
		// The area multiplier is applied before ModifyAffectHealth. Both default to identity, so a
		// plain actor passes the amount through unchanged.
		inAmount = ModifyAffectHealth(inAmount * AreaDamageMultiplierFor(hit, inHitType, inAmount));
		float before = Data.Health;
		// The upper bound is the larger of MaxHealth and the old health, so health already above
		// max is kept but never raised. With max 100 and before 120, a +10 heal clamps 130 to 120.
		// With before 80 and -30, health becomes 50.
		Data.Health = Mathf.Clamp(before + inAmount, 0f, Mathf.Max(MaxHealth, before));
		if (inAmount < 0f && inTriggerOnHit)
			SpawnHitEffect(inPosition, inEulerAngle, inHitType);
		// The value passed is the damage actually dealt after clamping: before 20 and -50 gives
		// health 0 and passes 20. A heal passes a negative value.
		if (inTriggerOnHit)
			TriggerOnHit(before - Data.Health);
		// This runs only on the crossing from positive health to zero, not on later hits.
		if (before > 0f && Data.Health <= 0f)
			OnZeroHealth();
		// Returns the real change, for example -20 in the case above, not the requested amount.
		return Data.Health - before;
	}

    // The multiplier of the area of the body that was hit; a plain actor has no areas.
	public virtual float AreaDamageMultiplierFor(Transform inHit, OnHitType inHitType, float inAmount) { return 1f; }

    // The reaction to a hit of that much damage; a plain actor has none.
	public virtual void TriggerOnHit(float inDamage) { }

    // Damage from the world (areas, traps): the hit's effect and sound play where it lands.
	public float TakeDamage(float inAmount, Vector3 inPosition, OnHitType inHitType, Transform inHit, Actor inAttacker, bool inTriggerOnHit, PoolNames.MasterAudioSound inSound, PoolNames.PoolManagerObj inEffect)
	{
		// The given effect and sound play at the hit point with the actor's own rotation.
		// AffectHealth may then also play the effect for the hit type. The amount is negated, so a
		// positive inAmount deals damage.
		EffectAndSound(inEffect, inSound, inPosition, transform.eulerAngles);
		return AffectHealth(-inAmount, inPosition, transform.eulerAngles, inHit, inHitType, inTriggerOnHit);
	}

	// Record a hit of an area on its mesh's hit info.
	public static void SetHitInfo(ref MeshCollision.AreaHitInfo ioInfo, string inAreaName, string inDetail, int inAttackerID, string inSource, int inDamageType, float inDamage, bool inEnvironment, bool inHighlight)
	{
		ioInfo.areaName = inAreaName;
		ioInfo.detail = inDetail;
		ioInfo.attackerID = inAttackerID;
		ioInfo.source = inSource;
		ioInfo.damageType = inDamageType;
		ioInfo.damage = inDamage;
		ioInfo.environment = inEnvironment;
		ioInfo.highlight = inHighlight;
	}

    /// <summary> Spawns effects by Actors. </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual GameObject SpawnHitEffect(Vector3 inPosition, Vector3 inEulerAngle, OnHitType inHitType)
	{
		// Ignore leaves both values as placeholders, so nothing spawns or plays for it.
		PoolNames.PoolManagerObj effect = PoolNames.PoolManagerObj.placeHolder;
		PoolNames.MasterAudioSound sound = PoolNames.MasterAudioSound.placeHolder;
		switch (inHitType)
		{
			case OnHitType.Stab: effect = onStabHitEffect; sound = onStabHitSound; break;
			case OnHitType.Slash: effect = onSlashHitEffect; sound = onSlashHitSound; break;
			case OnHitType.SlashDamaged: effect = onSlashDamagedHitEffect; sound = onSlashDamagedHitSound; break;
			case OnHitType.Arrow: effect = onArrowHitEffect; sound = onArrowHitSound; break;
			case OnHitType.Blunt: effect = onBluntHitEffect; sound = onBluntHitSound; break;
			case OnHitType.BluntDamaged: effect = onBluntDamagedHitEffect; sound = onBluntDamagedHitSound; break;
		}
		// When set, the attach point replaces the hit position for both the effect and the sound.
		if (hitEffectAttach != null)
			inPosition = hitEffectAttach.position;
		// Only the spawned effect is returned. The sound goes through EffectAndSound with a
		// placeholder object, so it only plays audio.
		GameObject spawned = effect != null && effect != PoolNames.PoolManagerObj.placeHolder ? InitObj(effect, inPosition, inEulerAngle) : null;
		EffectAndSound(PoolNames.PoolManagerObj.placeHolder, sound, inPosition, inEulerAngle);
		return spawned;
	}

    /// <summary> Triggers step sound effects by Actors. </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FootstepAnimationEvent()
	{
		EffectAndSound(PoolNames.PoolManagerObj.placeHolder, footstepSound, transform.position, transform.eulerAngles);
	}

    /// <summary> Spawns audio and effects by Actors. </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EffectAndSound(PoolNames.PoolManagerObj inObj, PoolNames.MasterAudioSound inSound, Vector3 inPosition, Vector3 inEulerAngle)
    {
		// placeHolder acts as the "none" value for both the object and the sound.
		if (inObj != PoolNames.PoolManagerObj.placeHolder)
			InitObj(inObj, inPosition, inEulerAngle);

		if (inSound != PoolNames.MasterAudioSound.placeHolder)
			inSound.PlayOneShot();
	}

    /// <summary> Set Actor to aggro, normally mobs only </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void SetAggro(Vector3 inSource) { }

	/// <summary>
	/// With no data, the actor counts as dead.
	/// </summary>
	public virtual bool IsDead { [MethodImpl(MethodImplOptions.NoInlining)]
	get { return Data == null || Data.Health <= 0f; } }

	public string ResourcesPath { [MethodImpl(MethodImplOptions.NoInlining)]
	get { return "Prefabs/Characters/Actor/" + staticDataID; } }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void PreAwake()
	{
		//Keeping watch over empty Actors
		if (GetComponent<Actor>().Data == null)
			Debug.LogError("Playable:" + name + " has missing Data");

		_cacheForm = transform;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void ProcessStaticID()
	{
		// With no ID set, the GameObject name is used and "(Clone)" is stripped from it, so
		// "Wolf(Clone)" becomes "Wolf".
		if (string.IsNullOrEmpty(staticDataID))
		{
			staticDataID = name;

			// Remove (Clone) string if it's part of the name.
			if (staticDataID.Contains("(Clone)"))
				staticDataID = staticDataID.Replace("(Clone)", string.Empty);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Awake()
	{
		// The transform is cached before anything else, and the static ID is settled before any
		// record lookup uses it.
		PreAwake();
		ProcessStaticID();

		if (SDRecord == null)
		{
			var inSourceRef = StaticDataManager.Instance.SDActor.GetRecord(staticDataID);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void ResetData(ObjectData inData) { _data = inData as ActorData; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void ResetValue() { }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Start()
	{
		// An actor already in the scene rather than placed by a spawner: its current local pose
		// becomes the despawn pose, and it is marked as WorldInRange. Players are skipped.
		if (Data != null && Data.CurrentLocation == ObjectData.Location.None && !(this is Player))
		{
			Debug.LogWarning("Actor: " + staticDataID + " is being spawned by an unknown manner");
			_despawnLocalPosition = _cacheForm.localPosition;
			_despawnLocalRotation = _cacheForm.localRotation;
			_despawnLocalScale = _cacheForm.localScale;
			Data.CurrentLocation = ObjectData.Location.WorldInRange;
		}

		// The "is Player" test is true when a Player component exists. The handler drops the
		// actor's data from the world data when it dies.
		if(!IsDeSpawnable() && !(GetComponent<Player>() is Player))
			onDeath += (inActor) => { if (inActor != null) DataManager.Instance.WorldData.Remove(inActor.Data); };
		if (!GetComponent<Player>())
			_inGameMode = FindObjectOfType<InGameMode>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Destroy()
	{
		// A second call still plays the death effect and sound, but it runs no handlers because
		// onDeath was cleared.
		EffectAndSound(onDeathEffect, onDeathSound, transform.position, transform.eulerAngles);
		if (onDeath != null)
		{
			onDeath(this);
			onDeath = null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void OutOfRange() { }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void InRange() { }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Despawn()
	{
		if (Data != null && !(this is Player))
		{
			// Only despawnable non-players are moved. Location resets to None, the transform
			// returns under despawnRoot with the recorded local pose, and the previous parent is
			// deactivated when an InGameMode was found.
			if (IsDeSpawnable())
			{
				Data.CurrentLocation = ObjectData.Location.None;
				//POOLING OPTIMIZATION STEP//
				var RootObj = _cacheForm.parent;
				_cacheForm.parent = despawnRoot;
				_cacheForm.localPosition = _despawnLocalPosition;
				_cacheForm.localRotation = _despawnLocalRotation;
				_cacheForm.localScale = _despawnLocalScale;
				if (_inGameMode != null)
					RootObj.gameObject.SetActive(false);
			}
		}
	}
}
