/*
 * Holds a pooled world item's durability, fire reaction and damage-state visuals. Awake caches
 * components, registers with FireSystemManager and deactivates the object. When it enters range,
 * AsyncSpawnablePoolDone and OnEnterInRange run static data setup and ResetData, which rebuilds
 * ItemData, the damage-state delegate and fire alterations. Collisions and attacks turn impacts
 * into fractions of current durability for AffectDurability, which also applies fire burn. At zero
 * durability, DestroyFromDurability writes a replacement record and a Destroyed record, drops loot
 * and hides the object. Despawn returns it to its pool, or destroys it when it was not
 * pool-spawned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.Objects;
using TalneRex.Streaming;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(FireSystemReceiver))]
public partial class Item : MonoBehaviour, ISpawnable
{
    public enum AttachEffect
    {
        None,
        Fire,
        Poison,
        Ice,
    }

    /// <summary>
    /// Despawn resolves its pool through this name. The enum member's ToString gives "Objects", the
    /// same pool name written as a literal elsewhere.
    /// </summary>
    public static readonly string poolName = PoolNames.PoolManagerPoolNames.Objects.ToString();
    public const float DamageToDurabilityModifer = 0.2f;

    [HideInInspector]
    public Item.AttachEffect attachEffect;

    [Tooltip("What's the static data ID for this")]
    public string staticDataID;

    [Tooltip("Which boss own this item. So the boss will control this item and this itme will not go through world data")]
    public Boss owner;

    /// <summary>
    /// CanBeCooked and CanBeSetOnFire are true only when the matching string is neither null nor
    /// empty.
    /// </summary>
    [System.Serializable]
    public class Consumable
    {
        public float healthAmount;
        public float coldAmount;
        public float hungerAmount;
        public float exhaustionAmount;

        [Tooltip("The consumable record this becomes once cooked, empty when it can't be cooked")]
        public string CookedRecord;
        [Tooltip("The object this becomes when set on fire, empty when it can't burn")]
        public string SetOnFireResourcePath;
        public UnityEngine.Events.UnityEvent OnUseInRest = new UnityEngine.Events.UnityEvent();
        public UnityEngine.Events.UnityEvent OnRecovery = new UnityEngine.Events.UnityEvent();
        public UnityEngine.Events.UnityEvent OnFat = new UnityEngine.Events.UnityEvent();
        public UnityEngine.Events.UnityEvent OnSicken = new UnityEngine.Events.UnityEvent();
        public Action OnUseInInventory;
        public Action OnUse;

        public bool CanBeCooked => !string.IsNullOrEmpty(CookedRecord);
        public bool CanBeSetOnFire => !string.IsNullOrEmpty(SetOnFireResourcePath);
    }

    [Tooltip("What using this item does")]
    public Consumable Effect = new Consumable();

    /// <summary>
    /// One visual stage per threshold. ResetValue sorts the stages by threshold and expects exactly
    /// one of the five targets to be set on each. The ResetData delegate switches a stage on
    /// whenever durability is at or below its threshold.
    /// </summary>
    [System.Serializable]
    public class DamageState
    {
        public float damageThreshold;
        public GameObject visibleGO;
        public GameObject hideGO;
        public PoolNames.PoolManagerObj onDamageStateChangeEffect;
        public Transform onDamageStateChangeEffectAttachPoint;

        public Animator animator;
        public string triggerOnAnimator;
        public EffectController playEffectController;
        public DynamicTimeline playDynamicTimeline;
    }

    [HeaderAttribute("Fire")]
    [Tooltip(
        "When started on fire change to a different GameObject that will also be on fire. (i.e. a log changing into a campfire), if left null no change will happen.")]
    public StaticDataType changeToObjectOnFireStartType = StaticDataType.Campfire;

    public string changeToObjectOnFireStartID = "Campfire";

    /// <summary>
    /// When the static record's fireContinuesAfterDestroy is false, each fire call to
    /// AffectDurability removes deltaTime * 2 * this value. For example, 0.02 * 2 * 1.5 = 0.06.
    /// </summary>
    [Range(0.1f, 4f)]
    [Tooltip(
        "Fire has a set durability reduce rate of 1 damage per second, this multiplies that rate. Setting it to 2 will make it destroy twice as fast. etc")]
    public float onFireDurabilityModifier = 1f;


    [HeaderAttribute("Durability")]
    [Tooltip(
        "When colliding the magnitude is calculated and effects durability, this only applies to items that aren't in inventory. (1 magnitude = 1 durability)")]
    public bool willDamageFromCollision = false;

    [Tooltip(
        "Being hit with attack damage effects durability, this only applies to items that aren't in inventory. (1 attack damage = 1 durability)")]
    public bool willDamageFromAttack = false;

    /// <summary>
    /// Compared against the already scaled damage, and a smaller amount becomes 0. A value of 0
    /// turns the check off.
    /// </summary>
    [Tooltip("If the applied damage amount is less than this amount don't do anything.")]
    public float minAmountOfDamageToApply = 0;

    [Tooltip("If above 0, this will prevent damage from being applied multiple times in quick sucession")]
    public int minFramesBetweenDamageApply = 0;

    /// <summary>
    /// Frame of the last accepted hit, shared by the collision and attack paths. With
    /// minFramesBetweenDamageApply 5 and a last hit on frame 100, hits on frames 101 to 104 are
    /// zeroed, and frame 105 is accepted and becomes the new value.
    /// </summary>
    public int _damageApplyFrame = 0;
    public DamageState[] damageStates;


    [HeaderAttribute("On Durability Zero")]
    [Tooltip(
        "When fire is the reason durability becomes zero, spawn something. This could be a burnt version of the item. This can also be left null to just destroy.")]
    public StaticDataType spawnOnDestroyFromFireType = TalneRex.Data.StaticDataType.Undefined;

    public string spawnOnDestroyFromFireID = "";

    [Tooltip(
        "When damage is the reason durability becomes zero, spawn something. For example a crate could drop wood shards which could be picked up. This can also be left null to just destroy.")]
    public StaticDataType spawnOnDestroyFromDamageType = TalneRex.Data.StaticDataType.Undefined;

    public string spawnOnDestroyFromDamageID = "";

    /// <summary>
    /// DestroyFromDurability uses this only to decide whether to spawn on a damage destruction. The
    /// ID it spawns comes from the data's owningSpawner or from spawnOnDestroyFromDamageID.
    /// </summary>
    [Tooltip("If set, when this destroys the spawner will be used to determine what to spawn.")]
    public SRSpawner spawnFromSpawnerOnDestroy;

    public Transform onDestroySpawnLocation;

    [Tooltip("If this is an item with a damaged version, this is the sound that will play when changing to that damaged version.")]
    public PoolNames.MasterAudioSound changeToDamagedSound;
    public PoolNames.MasterAudioSound overrideDestroySound;

    public bool useDestroyFromDamageEffect;
    public PoolNames.PoolManagerObj overrideDestroyFromDamageEffect;
    public bool useDestroyFromFireEffect;
    public PoolNames.PoolManagerObj overrideDestroyFromFireEffect;
    public bool useDifficultyBasedDurabilityMultiplier;


    [HeaderAttribute("Material Type")]
    [Tooltip("Determines the sound and fx that will play when this object takes damage, collides or destroys.")]
    public ItemSystemManager.MaterialType materialType;
    [Tooltip("When this item is damaged from an attack play the effect at the point and rotation of the hit, if they are passed in.")]
    public bool tryUseHitPointForDamageFromAttack;
    [Tooltip("When being damaged or destroyed the fx will attach to this mesh.")]
    [FormerlySerializedAs("destroyEffectAttach")]
    public AssignableMesh effectAttach;

    [HeaderAttribute("Is Kinematic")]
    public bool isKinematic;

    [Tooltip("This is use for small object like arrow. So when we spawn in range and not sleep nor kinematic, we will use Continuous collision detection to avoid it go through collision like terrain.")]
    public bool continuousNotSleeping;

    public bool _useEquippableDestroy = false;

    public FireSystemReceiver _fireSystemReceiver;
    public ItemSystemManager _ism;
    public FireSystemManager _fsm;
    public MasterAI _masterAi;
    public SRItem _sdRecord;
    public ItemData _data;
    public Collider _collider;
    public Transform _cacheForm;
    public Rigidbody _rb;
    public event Action OnChangeDamageState;
    /// <summary>
    /// Per-material scale from ItemSystemManager. It is refreshed in ResetData and on every
    /// collision that deals damage, and fetched again in ApplyDamage when it is 0.
    /// </summary>
    public float _durabilityMultiplier = 1;
    /// <summary>
    /// CheckingSleep registers for continuous detection only while this is false, and
    /// ClearContinuous unregisters only while it is true.
    /// </summary>
    public bool _hasContinuous;

    public float Durability
    {
        get { return Data.Durability; }
    }

    public FireSystemReceiver FireSystemReceiver
    {
        get { return _fireSystemReceiver; }
    }

    /// <summary>
    /// Without a static record the range is (0, float.MaxValue).
    /// </summary>
    public (float Min, float Max) DurabilityRange
    {
        get { return SDRecord != null ? (SDRecord.durabilityMin, SDRecord.durabilityMax) : (0f, float.MaxValue); }
    }

    // The item system whose settings the item follows.
    public ItemSystemManager _iss { get { return ItemSystemManager.Inst; } }

    /// <summary>
    /// Loaded by staticDataID on first use and cached. A null result is looked up again on the next
    /// access, because ?? sees null each time.
    /// </summary>
    public SRItem SDRecord
    {
        get { return _sdRecord ?? (_sdRecord = StaticDataManager.GetItemData<SRItem>(staticDataID)); }
    }

    public ItemData Data
    {
        get { return _data; }
    }

    public Collider CacheCollider
    {
        get { return _collider; }
    }

    public Transform CacheForm
    {
        get { return _cacheForm; }
    }

    public Rigidbody CacheRigidbody
    {
        get { return _rb; }
    }

    public string ResourcesPath
    {
        get { return staticDataID; }
    }

    /// <summary>
    /// Puts the configurable fields back to neutral values. changeToObjectOnFireStartType becomes
    /// Undefined, which turns off OnFireStart's replacement object. Both sounds are stopped before
    /// being replaced with new instances. damageStates is sorted by ascending threshold in place,
    /// so it must not be null. Each stage then logs an error unless exactly one target is set, for
    /// example a count of 2 when both visibleGO and hideGO are assigned.
    /// </summary>
    public virtual void ResetValue()
    {
        owner = null;
        materialType = ItemSystemManager.MaterialType.None;
        willDamageFromCollision = false;
        willDamageFromAttack = false;
        minAmountOfDamageToApply = 0;
        minFramesBetweenDamageApply = 0;
        changeToObjectOnFireStartType = StaticDataType.Undefined;
        spawnOnDestroyFromFireType = StaticDataType.Undefined;
        spawnOnDestroyFromDamageType = StaticDataType.Undefined;
        spawnFromSpawnerOnDestroy = null;
        onDestroySpawnLocation = null;
        isKinematic = false;
        useDestroyFromDamageEffect = false;
        overrideDestroyFromDamageEffect = PoolNames.PoolManagerObj.none;
        useDestroyFromFireEffect = false;
        overrideDestroyFromFireEffect = PoolNames.PoolManagerObj.none;
        if (changeToDamagedSound != null)
        {
          changeToDamagedSound.Stop();
        }
        changeToDamagedSound = new PoolNames.MasterAudioSound();
        if (overrideDestroySound != null)
        {
          overrideDestroySound.Stop();
        }
        overrideDestroySound = new PoolNames.MasterAudioSound();
        Array.Sort(damageStates, (x, y) => x.damageThreshold.CompareTo(y.damageThreshold));

        foreach (var damageState in damageStates)
        {
            var goCount = 0;
            if (damageState.visibleGO != null)
            {
                goCount++;
            }

            if (damageState.hideGO != null)
            {
                goCount++;
            }

            if (damageState.animator != null)
            {
                goCount++;
            }

            if (damageState.playEffectController != null)
            {
                goCount++;
            }

            if (damageState.playDynamicTimeline != null)
            {
                goCount++;
            }

            if (goCount != 1)
            {
                Debug.LogError("There should only be one GameObject that is use for changing damage state. Count: " +
                               goCount.ToString() + " Object Name: " + name);
            }
        }
    }

    /// <summary>
    /// OnValidate runs first so _fireSystemReceiver is cached before anything uses it. The object
    /// is left inactive and is shown again through the spawn path.
    /// </summary>
    public virtual void Awake()
    {
        OnValidate();

        _masterAi = FindObjectOfType<MasterAI>();
        _ism = ItemSystemManager.Inst;
        _fsm = FireSystemManager.Inst;
        _fsm.RegisterObject(this);

        _cacheForm = transform;
        _startLocalScale = transform.localScale;
        _collider = GetComponent<Collider>();

        _rb = GetComponent<Rigidbody>();
        // When a spawnable is spawn, the visible mesh is off but the collider is on. Making sure the collider is off for spawnables
        ClearContinuous();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A null inData, or one that is not ItemData, gives a fresh ItemData because "as" yields null.
    /// The delegate is assigned rather than added, so it replaces any earlier handler. It is
    /// invoked once immediately so visuals match the restored durability. With thresholds 20 and 50
    /// and durability 30, the 50 stage is shown and playing, and the 20 stage is hidden.
    /// </summary>
    public virtual void ResetData(ObjectData inData)
    {
        _data = inData as ItemData ?? new ItemData();
        _data.ResetItem(this);

        OnChangeDamageState = delegate
        {
            foreach (var damageState in damageStates)
            {
                if (_data.Durability <= damageState.damageThreshold)
                {
                    if (damageState.visibleGO != null)
                    {
                        damageState.visibleGO.SetActive(true);
                    }

                    if (damageState.hideGO != null)
                    {
                        damageState.hideGO.SetActive(false);
                    }

                    if (damageState.animator != null)
                    {
                        // The animator object is switched on only if it is inactive, but it is
                        // switched off unconditionally in the other branch.
                        if (!damageState.animator.gameObject.activeSelf)
                        {
                            damageState.animator.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    if (damageState.visibleGO != null)
                    {
                        damageState.visibleGO.SetActive(false);
                    }

                    if (damageState.hideGO != null)
                    {
                        damageState.hideGO.SetActive(true);
                    }

                    if (damageState.animator != null)
                    {
                        damageState.animator.gameObject.SetActive(false);
                    }
                }

                if (damageState.playEffectController != null)
                {
                    if (_data.Durability <= damageState.damageThreshold)
                    {
                        damageState.playEffectController.Play();
                    }
                    else
                    {
                        damageState.playEffectController.Stop();
                    }
                }
            }

            _data.OnDurabilityChange(_data.Durability);
        };

        OnChangeDamageState();

        FireSystemReceiver._fsm = FireSystemManager.Inst;


        // This should make sure that we return all altercations back to normal
        if (_fsm == null)
        {
            _fsm = FireSystemManager.Inst;
        }
        _fsm.AllAlterationsChanged(this);

        // Read after the data reset so collision and attack scaling follow the current material.
        _durabilityMultiplier = ItemSystemManager.Inst.GetDurabilityModifer(materialType);


        // Applies the kinematic setting only in play mode and only while not in continuous
        // detection. When isKinematic is false, the rigidbody's flag is left as it is.
        if (Application.isPlaying && !_hasContinuous)
        {
            if (isKinematic)
            {
                if (CacheRigidbody)
                {
                    CacheRigidbody.isKinematic = true;
                }
            }
        }
    }

    public void OnValidate()
    {
        _fireSystemReceiver = GetComponent<FireSystemReceiver>();
    }

    /// <summary>
    /// Continuous detection is prepared only for non-kinematic items flagged continuousNotSleeping.
    /// It uses the MasterAI found in Awake.
    /// </summary>
    public virtual void Start()
    {
        if (continuousNotSleeping && isKinematic == false)
        {
            _masterAi._cdsm.PrepareForContinuousDetection(this);
        }
    }

    /// <summary>
    /// The pooled visual prefab becomes a child aligned to this transform. Despawn later detaches
    /// the last child when the pool reports it as spawned.
    /// </summary>
    public void AsyncSpawnablePoolDone(SpawnPool inSpawnPool, Transform inPrefab)
    {
        // Done this way rather than instantiating the prefab directly, to allow for "more" Pooling in the future
        Transform instance = inSpawnPool.Spawn(inPrefab);
        instance.SetParent(transform);
        instance.position = transform.position;
        instance.rotation = transform.rotation;
        OnEnterInRange();
    }

    /// <summary>
    /// Static setup runs before ResetData, and both receive the same Data object. ResetData keeps
    /// it when it is ItemData and creates one otherwise. The fire manager's zone check then runs on
    /// the reset data.
    /// </summary>
    public virtual void OnEnterInRange()
    {
        if (string.IsNullOrEmpty(staticDataID) == false)
        {
            ProcessStaticID();
        }

        ResetData(Data);
        _fsm.CheckZoneTimeAndAltezaOnObjectInRange(this);
    }

    public virtual void ProcessStaticID()
    {
        ObjectDataSetup.SetupObject(Data, this);
    }

    public virtual void OnDestroy()
    {
        if (_fsm != null)
        {
            _fsm.UnregisterObject(this);
        }
    }

    /// <summary>
    /// For collision and attack damage, amount is a fraction of current durability: new = d - d *
    /// amount, so 80 with 0.25 gives 60. The result is written only if it is lower. A fire call
    /// then recomputes objectDurability from the stored value, so the burn is applied on top of any
    /// hit damage.
    /// </summary>
    public void AffectDurability(float amount, bool fromFire)
    {
        // Make sure everything is reset properly if the item falls out of the world and zero durability
        var isWithinOctTree = _fsm.FireOctreeSystem.IsWithinBounds(_cacheForm.position);
        if (!isWithinOctTree || double.IsNaN(amount))
        {
            amount = 0;
            _data.Durability = -1;
        }

        var objectDurability = _data.Durability;

        if (willDamageFromCollision || willDamageFromAttack)
        {
            if (amount != 0)
            {
                objectDurability = objectDurability - (objectDurability * amount);
                if (objectDurability < _data.Durability)
                    _data.Durability = objectDurability;
            }
        }

        if (fromFire)
        {
            // Items whose fire outlasts destruction burn at a fixed deltaTime * 2 and only while
            // durability is still positive. onFireDurabilityModifier is ignored here.
            if (SDRecord.fireContinuesAfterDestroy)
            {
                if (_data.Durability > 0)
                {
                    objectDurability = _data.Durability - (Time.deltaTime * 2);
                }
            }
            else
            {
                objectDurability = _data.Durability - (Time.deltaTime * (2 * onFireDurabilityModifier));
            }
        }

        // Commits only a real change. At or below 0 the item is destroyed; otherwise the
        // damage-state delegate is invoked, which needs ResetData to have run first.
        if (objectDurability != _data.Durability && Math.Abs(objectDurability - _data.Durability) > 0)
        {
            _data.Durability = objectDurability;
            if (_data.Durability <= 0)
            {
                DestroyFromDurability(fromFire);
            }
            else
            {
                OnChangeDamageState();
            }
        }
    }

    /// <summary>
    /// When a replacement type is set, a record with changeToObjectOnFireStartID is created 0.03
    /// below the item in state Default. The effect override applies whenever
    /// overrideDestroyFromFireEffect is not none. The item's own record is then written as
    /// Destroyed, loot drops unless the material is Stone, and the object is hidden with its
    /// rigidbody made dynamic and gravity on.
    /// </summary>
    public void OnFireStart()
    {
        var currentItemData = Data;
        ObjectData inData;
        if (changeToObjectOnFireStartType != StaticDataType.Undefined)
        {
            inData = DataHandler.Instance.CreateItemData(this,
                new Vector3(currentItemData.Position.x, currentItemData.Position.y + -0.03f,
                    currentItemData.Position.z),
                currentItemData.Rotation, ObjectState.Default, 10,
                false, changeToObjectOnFireStartID);

            if (overrideDestroyFromFireEffect != PoolNames.PoolManagerObj.none)
            {
                inData.effectData.overrideDestroyEffect = true;
                inData.effectData.overrideDestroyEffectColor = Color.white;
                inData.effectData.overrideDestroyEffectName = overrideDestroyFromFireEffect;
            }
        }

        inData = DataHandler.Instance.CreateItemData(this,
            currentItemData.Position, currentItemData.Rotation, ObjectState.Destroyed);

        if (useDestroyFromFireEffect)
        {
            inData.effectData.overrideDestroyEffect = true;
            inData.effectData.overrideDestroyEffectColor = Color.white;
            inData.effectData.overrideDestroyEffectName = overrideDestroyFromFireEffect;
        }

        if (!(materialType == ItemSystemManager.MaterialType.Stone))
        {
            SpawnLoot(currentItemData);
        }

        this.gameObject.SetActive(false);
        if (_rb != null)
        {
            _rb.isKinematic = false;
            _rb.useGravity = true;
        }
    }

    /// <summary>
    /// With an owning spawner, a spawn always happens. Otherwise it spawns when the spawn type for
    /// the given cause is set, or, when a static record exists, when that type differs from the
    /// item's own type or, for damage, when spawnFromSpawnerOnDestroy is assigned.
    /// </summary>
    public virtual void DestroyFromDurability(bool fire)
    {
        var currentItemData = Data;
        ObjectData inData;
        var shouldSpawnOnDestroy = false;
        if (currentItemData.owningSpawner != null)
        {
            shouldSpawnOnDestroy = true;
        }
        else
        {
            if ((fire == true && spawnOnDestroyFromFireType != StaticDataType.Undefined) ||
                (fire == false && spawnOnDestroyFromDamageType != StaticDataType.Undefined))
            {
                shouldSpawnOnDestroy = true;
            }

            if (SDRecord != null)
            {
                if ((fire == true && spawnOnDestroyFromFireType != currentItemData.StaticDataType) ||
                    (fire == false && spawnOnDestroyFromDamageType != currentItemData.StaticDataType) ||
                    (fire == false && spawnFromSpawnerOnDestroy != null))
                {
                    shouldSpawnOnDestroy = true;
                }
            }
        }

        if (shouldSpawnOnDestroy)
        {
            // The spawner path uses the ID of the first entry in the spawn table at the item's
            // position and applies the damage effect override.
            SRSpawner spawner = currentItemData.owningSpawner;
            if (spawner != null)
            {
                Transform inParentTransform;
                if (onDestroySpawnLocation == null)
                {
                    inParentTransform = transform;
                }
                else
                {
                    inParentTransform = onDestroySpawnLocation;
                }

                inData = DataHandler.Instance.CreateItemData(
                    this, currentItemData.Position, currentItemData.Rotation, ObjectState.Default,
                    0, true, spawner.spawnTable[0].spawnObjectID);

                if (overrideDestroyFromDamageEffect != PoolNames.PoolManagerObj.none)
                {
                    inData.effectData.overrideDestroyEffect = true;
                    inData.effectData.overrideDestroyEffectColor = Color.white;
                    inData.effectData.overrideDestroyEffectName =
                        overrideDestroyFromDamageEffect;
                }
            }
            else
            {
                inData = DataHandler.Instance.CreateItemData(
                    this,
                    new Vector3(currentItemData.Position.x, currentItemData.Position.y,
                        currentItemData.Position.z), currentItemData.Rotation, ObjectState.Default,
                    0, true, fire ? spawnOnDestroyFromFireID : spawnOnDestroyFromDamageID);

                if (fire == true)
                {
                    if (overrideDestroyFromFireEffect != PoolNames.PoolManagerObj.none)
                    {
                        inData.effectData.overrideDestroyEffect = true;
                        inData.effectData.overrideDestroyEffectColor = Color.white;
                        inData.effectData.overrideDestroyEffectName =
                            overrideDestroyFromFireEffect;
                    }
                }
                else
                {
                    if (overrideDestroyFromDamageEffect != PoolNames.PoolManagerObj.none)
                    {
                        inData.effectData.overrideDestroyEffect = true;
                        inData.effectData.overrideDestroyEffectColor = Color.white;
                        inData.effectData.overrideDestroyEffectName =
                            overrideDestroyFromDamageEffect;
                    }
                }
            }
        }

        // A Destroyed record for the item itself is always written, whether or not a replacement
        // spawned. The matching effect override is added only when the use flag for that cause is
        // on.
        inData = DataHandler.Instance.CreateItemData(this,
                                                     currentItemData.Position, currentItemData.Rotation, ObjectState.Destroyed);

        if (fire == true)
        {
            if (useDestroyFromFireEffect)
            {
                inData.effectData.overrideDestroyEffect = true;
                inData.effectData.overrideDestroyEffectColor = Color.white;
                inData.effectData.overrideDestroyEffectName = overrideDestroyFromFireEffect;
            }
        }
        else
        {
            if (useDestroyFromDamageEffect)
            {
                inData.effectData.overrideDestroyEffect = true;
                inData.effectData.overrideDestroyEffectColor = Color.white;
                inData.effectData.overrideDestroyEffectName = overrideDestroyFromDamageEffect;
            }
        }

        if (!(materialType == ItemSystemManager.MaterialType.Stone))
        {
            SpawnLoot(currentItemData);
        }

        // The object is only deactivated here. Returning it to its pool happens through Despawn.
        this.gameObject.SetActive(false);
    }

    public virtual void OutOfRange()
    {
        Despawn();
    }

    /// <summary>
    /// Does nothing for an inactive object. The item transform is despawned before its detached
    /// child. If the pool is missing or this transform was not spawned from it, the GameObject is
    /// destroyed instead.
    /// </summary>
    public virtual void Despawn()
    {
        if (gameObject.activeInHierarchy)
        {
            ObjectDataSetup.ClearObject(Data);

            Transform prefabChild = null;

            if (transform.childCount > 0)
            {
                //Seem that after changing prefabs for build objects the pools don't despawn the target instance if there isn't a child attached!!!
                int prefabIndex = transform.childCount - 1;
                if (PoolManager.Pools[poolName].IsSpawned(transform.GetChild(prefabIndex)))
                {
                    prefabChild = transform.GetChild(prefabIndex);
                    prefabChild.SetParent(null);
                }
            }

            SpawnPool spawnPool = PoolManager.Pools[poolName];

            if (spawnPool && PrefabPool.IsValidSpawn(spawnPool, transform))
            {
                PoolManager.Pools[poolName].Despawn(transform);

                if (prefabChild)
                {
                    spawnPool.Despawn(prefabChild);
                }
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Only layers 0, 12 and 13 can cause collision durability damage.
    /// </summary>
    public bool AcceptableLayerForCollisionDamage(int layer)
    {
        switch (layer)
        {
            case 0:
            case 12:
            case 13:
                return true;

            default:
                return false;
        }
    }

    #region Collided with something else

    /// <summary>
    /// Skipped while burning. Otherwise it runs only for accepted layers, targets that have no Item
    /// on themselves or a parent, an existing Player and a rigidbody on this item. When the other
    /// collider has a rigidbody, dif is the relative speed plus this item's mass.
    /// </summary>
    public void OnCollisionEnter(Collision collision)
    {
        if (_fireSystemReceiver.OnFire == false)
        {
            var colliderLayer = collision.collider.gameObject.layer;

            if (AcceptableLayerForCollisionDamage(colliderLayer) && this.AcceptableLayerForCollisionDamage(colliderLayer)
                && collision.transform.GetComponent<Item>() == false
                && collision.transform.GetComponentInParent<Item>() == false)
            {
                Player player = Player.Instance;
                if (player != null)
                {
                    if (CacheRigidbody)
                    {
                        var dif = 0f;
                        if (collision.rigidbody)
                        {
                            dif = collision.relativeVelocity.magnitude + CacheRigidbody.mass;

                            if (collision.gameObject.CompareTag("Character"))
                            {
                                // Stone needs dif squared above 50: mass 2 at relative speed 6
                                // gives dif 8, and 64 passes. Other materials always continue.
                                if ((materialType == ItemSystemManager.MaterialType.Stone &&
                                     Mathf.Pow(dif, 2) > 50f)
                                    || materialType != ItemSystemManager.MaterialType.Stone)
                                {
                                    // The normalized player-to-item vector has magnitude 1 unless
                                    // the two positions coincide. So force is the other body's
                                    // mass plus 3, minus the length of the combined velocity term.
                                    var force = (collision.rigidbody.mass +
                                                 (player.transform.position - this.transform.position)
                                                 .normalized.magnitude * 3) -
                                                collision.transform.InverseTransformDirection(
                                                    collision.relativeVelocity +
                                                    CacheRigidbody.velocity * CacheRigidbody.mass).magnitude;


                                    // A dynamic item deals its own speed as damage. A kinematic
                                    // item deals force clamped at 0.
                                    float damage;
                                    if (CacheRigidbody.isKinematic == false)
                                    {
                                        damage = CacheRigidbody.velocity.magnitude;
                                    }
                                    else
                                    {
                                        damage = Mathf.Max(force, 0f);
                                    }

                                    if (force < 0) force = 0;

                                    var itemForceDirection =
                                        (collision.rigidbody.transform.position -
                                         player.transform.position)
                                        .normalized * force;

                                    var negateDirection =
                                        (gameObject.transform.position -
                                         player.transform.position)
                                        .normalized * force;

                                    // Both bodies get velocities of length force, pointing from
                                    // their own position toward the player, which pushes them back
                                    // along the line to the player.
                                    CacheRigidbody.velocity = itemForceDirection * -1;
                                    collision.rigidbody.velocity = negateDirection * -1;

                                    if (collision.collider.CompareTag("Head"))
                                    {
                                        player.AffectHealth(-damage, collision.contacts[0].point, Vector3.zero, transform);
                                    }
                                    else
                                    {
                                        player.AffectHealth(-damage, collision.contacts[0].point, Vector3.zero, transform);
                                    }
                                }
                            }
                        }

                        else
                        {
                            // Without a rigidbody on the other collider, the physic material's
                            // instance name scales this item's velocity. "Ice(Instance)" keeps
                            // 60%. "BouncyMat(Instance)" moves deltaTime of the way toward a 10%
                            // bounce with y flipped. Any other material zeroes the velocity. A
                            // null material leaves the velocity unchanged.
                            var vel = CacheRigidbody.velocity;
                            if (collision.collider.material != null)
                            {
                                switch (collision.collider.material.name)
                                {
                                    case "Ice(Instance)":
                                        vel = CacheRigidbody.velocity * 0.6f;
                                        break;
                                    case "BouncyMat(Instance)":
                                        var bounce = CacheRigidbody.velocity * 0.1f;
                                        bounce.y *= -1;
                                        vel = Vector3.Lerp(CacheRigidbody.velocity, bounce, Time.deltaTime);
                                        break;
                                    default:
                                        vel = CacheRigidbody.velocity * 0;
                                        break;
                                }
                            }

                            dif = vel.magnitude + CacheRigidbody.mass;
                        }


                        var damageForDurabilityLoss = 0f;

                        if (CacheRigidbody.isKinematic == false)
                        {
                            damageForDurabilityLoss = CacheRigidbody.velocity.magnitude;
                        }
                        else
                        {
                            damageForDurabilityLoss = dif;
                        }


                        // The multiplier used here is the one from before the refresh below. A
                        // Character-tagged hit adds 20 unless this object's name contains
                        // "Ingredient": speed 3 with multiplier 2 gives 6 + 20 = 26.
                        var divider = damageForDurabilityLoss * _durabilityMultiplier;
                        if (collision.gameObject.tag == "Character" && gameObject.name.Contains("Ingredient") == false)
                        {
                            divider += 20;
                        }

                        // After the minimum-amount and frame filters, the damage is turned into a
                        // fraction of durability. 26 / 80 = 0.325, and AffectDurability turns that
                        // into 80 - 26 = 54, so the damage is subtracted as an absolute amount.
                        if (divider != 0)
                        {
                            if (divider < 0) divider = 0;
                            if (minAmountOfDamageToApply > 0)
                            {
                                if (divider < minAmountOfDamageToApply)
                                {
                                    divider = 0;
                                }
                            }

                            if (minFramesBetweenDamageApply > 0)
                            {
                                if (Time.frameCount < (_damageApplyFrame + minFramesBetweenDamageApply))
                                {
                                    divider = 0;
                                }
                                else
                                {
                                    _damageApplyFrame = Time.frameCount;
                                }
                            }

                            _durabilityMultiplier = ItemSystemManager.Inst.GetDurabilityModifer(materialType);

                            // Make sure everything is reset properly if the item falls out of the world and zero durability
                            var isWithinOctTree = _fsm.FireOctreeSystem.IsWithinBounds(_cacheForm.position);
                            if (!isWithinOctTree || double.IsNaN(divider))
                            {
                                _data.Durability = 0;
                                DestroyFromDurability(false);
                            }

                            float posNegDivide = divider > 0 ? divider : divider * -1;
                            AffectDurability(posNegDivide / _data.Durability, false);
                        }

                        // A second hit from a rigidbody: mass times the angle term is subtracted
                        // from durability, then divided by 200 and clamped to 0..1. With
                        // durability 54 and a term of 10, (54 - 10) / 200 = 0.22, so 54 becomes
                        // 42.12.
                        if (collision.rigidbody)
                        {
                            var forceDirection = -Vector3.Angle(collision.rigidbody.velocity,
                                                     collision.rigidbody.angularVelocity) +
                                                 Vector3.Angle(collision.rigidbody.transform.forward,
                                                     collision.contacts[0].point + collision.contacts[0].normal);
                            var divideObject = collision.rigidbody.mass * forceDirection;
                            if (divideObject != 0)
                            {
                                divider = _data.Durability - divideObject;
                                divider /= 200f;

                                if (divider > 1) divider = 1;
                                if (divider < 0) divider = 0;
                                AffectDurability(divider, false);
                            }
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region Was damaged however that may be, sword, projectile, arrow

    /// <summary>
    /// Returns false and changes nothing unless willDamageFromAttack is set. A dynamic body is
    /// pushed along inEulerAngle by amount divided by material mass. A raw amount above the
    /// multiplier destroys the item outright. Otherwise the scaled amount is filtered and applied
    /// as a fraction: multiplier 2 and amount 1.5 give 3, and 3 / 60 takes 60 to 57.
    /// </summary>
    public bool ApplyDamage(float inAmount, Vector3 inPosition, Vector3 inEulerAngle)
    {
        if (willDamageFromAttack)
        {
            if (_durabilityMultiplier == 0)
            {
                _durabilityMultiplier = ItemSystemManager.Inst.GetDurabilityModifer(materialType);
            }

            if (CacheRigidbody != null && CacheRigidbody.isKinematic == false)
            {
                CacheRigidbody.velocity += inEulerAngle * (inAmount / ItemSystemManager.Inst.GetItemMass(materialType));
            }

            if (inAmount > _durabilityMultiplier)
            {
                _data.Durability = 0;
                DestroyFromDurability(false);
            }
            else
            {
                inAmount *= _durabilityMultiplier;

                if (minAmountOfDamageToApply > 0)
                {
                    if (inAmount < minAmountOfDamageToApply)
                    {
                        inAmount = 0;
                    }
                }

                if (minFramesBetweenDamageApply > 0)
                {
                    if (Time.frameCount < (_damageApplyFrame + minFramesBetweenDamageApply))
                    {
                        inAmount = 0;
                    }
                    else
                    {
                        _damageApplyFrame = Time.frameCount;
                    }
                }

                AffectDurability(inAmount / _data.Durability, false);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Only when MasterAI's GameObject is active. The impulse is applied after 0.015 seconds of
    /// unscaled time.
    /// </summary>
    public void ApplyDelayedForceAtPosition(Vector3 inForce, Vector3 inPosition)
    {
        if (_masterAi.gameObject.activeSelf == true)
        {
            StartCoroutine(WaitToApplyForceAtPosition(inForce, inPosition));
        }
    }

    public IEnumerator WaitToApplyForceAtPosition(Vector3 inForce, Vector3 inPosition)
    {
        yield return new WaitForSecondsRealtime(0.015f);
        CacheRigidbody.AddForceAtPosition(inForce, inPosition, ForceMode.Impulse);
    }

    #endregion

    /// <summary>
    /// Every argument is optional, but a trigger name needs a non-null inAnimator. The pooled
    /// effect spawns at the attach point, or at the item's own pose when the attach point is null.
    /// </summary>
    public void ExecuteDamageState(DynamicTimeline inPlayDynamicTimeline, EffectController inPlayEffectController,
        string inTriggerAnimator, Animator inAnimator, PoolNames.PoolManagerObj inPoolManagerObj, Transform inAttachPoint)
    {
        if (inPlayDynamicTimeline != null)
        {
            inPlayDynamicTimeline.gameObject.SetActive(true);
        }

        if (inPlayEffectController != null)
        {
            inPlayEffectController.Play();
        }

        if (string.IsNullOrEmpty(inTriggerAnimator) == false)
        {
            inAnimator.SetTrigger(inTriggerAnimator);
        }

        if (inPoolManagerObj != PoolNames.PoolManagerObj.none)
        {
            PoolManager.Pools["Objects"].Spawn(inPoolManagerObj.transform,
                inAttachPoint == null
                    ? _cacheForm.transform.position
                    : inAttachPoint.position,
                inAttachPoint == null
                    ? _cacheForm.transform.rotation
                    : inAttachPoint.rotation);
        }

        if (!changeToDamagedSound.IsZero)
        {
            changeToDamagedSound.PlayStationary();
        }
    }

    /// <summary>
    /// Registers this transform with continuous detection and the fire manager's frequent list when
    /// the rigidbody is awake, or when there is no rigidbody and the item is not kinematic. A
    /// duplicate transform is kept out of the detection list.
    /// </summary>
    public void CheckingSleep()
    {
        if (CacheRigidbody != null)
        {
            if (CacheRigidbody.IsSleeping() == false)
            {
                if (_hasContinuous == false && continuousNotSleeping && isKinematic == false)
                {
                    if (_masterAi._cdsm.transformContinuousDetections.Contains(this.transform) == false)
                        _masterAi._cdsm.transformContinuousDetections.Add(this.transform);
                    _fsm.RegisterFrequentObject(this);
                }
            }
        }
        else if (this.isKinematic == false)
        {
            if (_hasContinuous == false && continuousNotSleeping && isKinematic == false)
            {
                if (_masterAi._cdsm.transformContinuousDetections.Contains(this.transform) == false)
                    _masterAi._cdsm.transformContinuousDetections.Add(this.transform);
                _fsm.RegisterFrequentObject(this);
            }
        }
    }

    /// <summary>
    /// Reverses the registration made in CheckingSleep, and only while _hasContinuous is set.
    /// </summary>
    public void ClearContinuous()
    {
        if (_hasContinuous == true)
        {
            if (_masterAi._cdsm.transformContinuousDetections.Contains(this.transform))
                _masterAi._cdsm.transformContinuousDetections.Remove(this.transform);
            _masterAi._cdsm.StopPreparingForContinuousDetection(transform);
            _fsm.UnregisterFrequentObject(this);
        }
    }
}
