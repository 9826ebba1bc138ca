using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TalneRex.Manager;
using RootMotion.Dynamics;
using PoolNames;

namespace TalneRex.Objects
{
    public class FireSystemReceiver : MonoBehaviour
    {
        public static readonly string poolName;
        public const string FireEffectsPool = "FireEffects";
        public Transform _fireVfx;

        // The receive bounds in the world: the center follows the object, the extents are already world sized.
        public Vector3 _minBounds { get { return transform.TransformPoint(receiveBounds.center) - receiveBounds.extents; } }
        public Vector3 _maxBounds { get { return transform.TransformPoint(receiveBounds.center) + receiveBounds.extents; } }
        [Header("Fire")]
        [Tooltip("Can we light this object on fire?")]
        public bool canLightOnFire = false;
        [Tooltip("If true the object will start on fire.")]
        public bool startOnFire = false;
        public bool fastMovingObject = false;
        [Tooltip("The amount of time the item takes to catch fire. This is only used when this item is put in another fire area. When used from inventory fire starts instantly.")]
        public float fireResistanceTime = 5f;
        [HideInInspector]
        public float overrideFireResistanceTime = -1f;
        /// <summary>
        /// Stays -1 until ResetFireResistance has run after enable.
        /// </summary>
        public float _fireResistanceCurrentTime = -1f;
        [Tooltip("The maximum amount of time this item can burn at one time in seconds. -1 is forever until it destroys from durability reaching zero")]
        public float maxTimePerBurn = -1f;
        public bool playFireExtinguishSound = false;
        public float _currentBurnTime = 0f;

        [Header("Fire Effect Attach, Assign Only One")]
        //The fire and smoke effects will be attached to this mesh. This will be automatically assigned
        //if this object is an item.
        [Tooltip("The fire and smoke vfx will attach to this mesh.")]
        public AssignableMesh fireEffectAttach;
        [Tooltip("If set a custom fire effect will be used instead of the standard one. The Campfire is a good example of this.")]
        public PoolManagerObj overrideFireEffect;
        public Transform _overrideFireEffect;
        [Tooltip("If set this sound will be used instead of the default one in ItemSystemManager")]
        public MasterAudioSound overrideFireIgniteSound;

        [Header("Applies to This Object")]
        [Range(0f, 10f)]
        [Tooltip("When taking damage from fire, how much damage is taken by this object per second")]
        public float thisOnDamageIntensity = 10f;
        [Header("Applies to Other Objects")]
        [Range(0f, 10f)]
        [Tooltip("When giving off heat how much heat is given off to other objects per second")]
        public float otherOnFireWarmIntensity = 5f;
        //set to true if this object should keep giving off heat even when the fire is paused
        public bool dontAllowWarmingPause = false;
        [Header("Item Specific")]
        [Tooltip("If set to true this item will destroy when its in water. Good for campfires.")]
        public bool inWaterDestroyItem = false;
        [Header("EffectController")]
        //when this object is in water should we play any collision sound
        public bool inWaterPlayCollision = false;
        [Header("Actor Specific")]
        [Tooltip("The amount of time inbetween taking damage")]
        public float damageIntervalTime = .25f;
        public float _damageIntervalCurTime = 0f;

        [Header("Blackboard")]
        [Tooltip("On enable this will look for the root blackboard owner and automatically assign it.")]
        public bool autoAssignBlackboardOnEnable = false;
        [Tooltip("The onwer of this trigger")]
        public NodeCanvas.Framework.Blackboard blackboardOwner;
        [Tooltip("The target Behavior Tree bool Variable we want to set to true when a projectile hit this trigger.")]
        public string bvBoolLitOnFire = "IsLitOnFire";

        [Header("Bounds Sizing")]
        [Tooltip("True means we want to ignore the collider and force to use receive bounds setting. Otherwise we will use the collider bounds if there is one in this game object")]
        public bool forceReceiveBounds = false;
        [Tooltip("The receive fire bounds. Center is in local space, but the extent is is world space")]
        public Bounds receiveBounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 1f));
        //when warming up an object this will cause the Bounds of the object to get wider in girth and height
        public float warmGirthFireAdd = 10f;
        public float warmHeightFireAdd = 10f;
        //when setting on fire this will cause the Bounds of the object to get wider in girth and height
        public float lightGirthFireAdd = 5f;
        public float lightHeightFireAdd = 0f;
        public float lightHeightFireOffset = .35f;
        //when warming someone up to their damage temp this will cause the Bounds of the object to get wider in girth and height
        public float damageGirthFireAdd = 3f;
        public float damageHeightFireAdd = 0f;
        //Should we draw the debug gizmos
        public bool drawDebug = false;

        public Vector3 _prevLightBoundsCenter = Vector3.zero;
        public Vector3 PrevLightBoundsCenter{get{return _prevLightBoundsCenter;} set{_prevLightBoundsCenter = value;}}
        //on fire start event
        public event System.Action OnFireStart = null;
        //on fire update event
        public event System.Action OnFireUpdate = null;
        //on fire finish
        public event System.Action OnFireFinish = null;
        //in warm bounds action - happens if the fire is lit of course
        public event System.Action<float> InWarmBoundsUpdate = null;
        //light on fire update
        public event System.Action InItemLightOnFireAreaUpdate = null;
        //for actors when we warm them up - eventually this should warm up the actor to temp we want them to reach (meaning damage in effect)
        public event System.Action<float> InActorLightOnFireAreaUpdate = null;

        public bool _awake = false;
        public AssignableMeshEffect _ameFire = null;
        public AssignableMeshEffect _ameSmoke = null;

        public FireSystemManager _fsm = null;
        public Transform _cacheForm = null;
        public Collider _collider = null;
        public Item _item = null;
        public EffectController _effectController = null;
        public Player _player = null;
        public Actor _actor = null;
        public AttachPoint _fireAttach = null;

        //interal: On fire if true this indiciates that we are lit on fire if false object is not on fire
        public bool _onFire = false;
        public bool OnFire{get{return _onFire;}}
        //interal: pause fire internal flag
        public bool _pauseFire = false;
        public bool PauseFire{get{return _pauseFire;} set{_pauseFire = value;}}
        //the fire bounds
        public Bounds ReceiveBounds{get{return receiveBounds;}}
        //is this object in water if so mitigate fire
        public bool _inWater = false;
        //not zero if this object is inside a light bounds
        public int _inLightOnFireAreaFrame = 0;

        //used on setOnFire so we don't set urself on fire after a frame
        public bool _fireStarting = false;
        //The amount of time the item takes to catch fire. This is only used when this item is put in another fire area.
        //When used from inventory fire starts instantly.
        public float FireResistanceTime{get{return fireResistanceTime;}}

        public class DrawCube
        {
            public Vector3 position;
            public Vector3 size;
            public Color color;
        }

        public void Awake()
        {
            // OnEnable calls Awake directly, and this flag makes the lookups run only once.
            if (_awake)
            {
                return;
            }
            _awake = true;
            _collider = GetComponent<Collider>();
            _item = GetComponent<Item>();
            _effectController = GetComponent<EffectController>();
            _player = GetComponent<Player>();
            _actor = GetComponent<Actor>();
            // Cached once. OnEnable and OnDisable use it without a null check, so
            // FireSystemManager.Inst must exist before this is enabled.
            _fsm = FireSystemManager.Inst;
        }

        public void OnEnable()
        {
            Awake();
            // Items burning loose in the world parent their fire effect under this level object.
            _cacheForm = GameController.Instance.GetLevelParent();
            if (fireEffectAttach != null)
            {
                _fireAttach = fireEffectAttach.GetComponentInChildren<AttachPoint>();
            }
            StartCoroutine(ResetFireResistance());
            // Guarded so re-enabling does not register the receiver twice.
            if (!_fsm._activeFireSystemForJobs.Contains(this))
                _fsm._activeFireSystemForJobs.Add(this);
        }

        public void OnDisable()
        {
            _fsm._activeFireSystemForJobs.Remove(this);
            // Putting the fire out returns the pooled effects, which would otherwise stay spawned
            // while this is disabled.
            if (_onFire)
            {
                PutOutFire();
            }
        }

        public bool InWater
		{
            get{return _inWater;}
            set{_inWater = value;}
		}
        /// <summary>
        /// Override fire resistance time if we are going to do it. After the fire has finished burning we will reset the fire resistance
        /// </summary>
        public IEnumerator ResetFireResistance()
        {
            // Waiting until end of frame lets code that spawns or enables this object set
            // overrideFireResistanceTime in the same frame.
            yield return new WaitForEndOfFrame();

            // -1 means no override. The override is used once and then cleared, so the next reset
            // falls back to fireResistanceTime.
            _fireResistanceCurrentTime = (overrideFireResistanceTime == -1f) ? fireResistanceTime : overrideFireResistanceTime;
            overrideFireResistanceTime = -1f;
        }

        /// <summary>
        /// Delay set on fire by a frame, so we can do any instantiate system setup
        /// </summary>
        public IEnumerator DelaySetOnFire()
        {
            yield return new WaitForEndOfFrame();

            // The flag must be cleared before the call, because SetOnFire ignores calls while
            // _fireStarting is true. _onFire is normally still true here, so this call only starts
            // a fire again if it was put out during the frame.
            _fireStarting = false;
            SetOnFire();
        }

        public void FireAttachDisable()
        {
            _fireAttach.AttachDynamic(false);
        }

        /// <summary>
        /// Sets this object on fire
        /// </summary>
        public void SetOnFire()
        {
            //prevent calling this twice
            if (!_onFire && !_fireStarting)
            {
                // Set first so a second call in the same frame is ignored.
                _fireStarting = true;

                StartCoroutine(DelaySetOnFire());
                _onFire = true;
                _fsm.AddFireLoopJob(this);
                if (!_fsm.ActiveFireSystem.Contains(this))
                    _fsm.ActiveFireSystem.Add(this);

                Transform parent = _cacheForm;
                // Actors carry their fire with them; other objects use the level parent.
                if (_actor != null)
                {
                    parent = transform;
                }
                Transform fireVfx = _fireVfx = PathologicalGames.PoolManager.Pools[FireEffectsPool].Spawn("FireVfx", transform.position, transform.rotation);
                // Keeps the world pose given at spawn instead of taking the parent's.
                fireVfx.SetParent(parent, true);

                if (overrideFireEffect.transform != null)
                {
                    // The override effect spawns as a child of the standard fire and sits at its
                    // origin.
                    _overrideFireEffect = PathologicalGames.PoolManager.Pools[overrideFireEffect.pool.ToString()].Spawn(overrideFireEffect.transform, fireVfx);
                    _overrideFireEffect.localPosition = Vector3.zero;
                }
                else
				{
                    _overrideFireEffect = null;
                }

                _ameFire = fireVfx.GetComponentInChildren<AssignableMeshEffect>();
                //copy static info from the props assign mesh to the fire
                _ameFire.assignableMesh.copySettings = fireEffectAttach.copySettings;
                _ameFire.assignableMesh.copyLocation = fireEffectAttach.copyLocation;
                _ameFire.assignableMesh.copyRotation = fireEffectAttach.copyRotation;
                _ameFire.assignableMesh.copyScale = fireEffectAttach.copyScale;

                // The fire prefab must contain a child named SmokeVfx with an
                // AssignableMeshEffect.
                _ameSmoke = _ameFire.transform.Find("SmokeVfx").GetComponent<AssignableMeshEffect>();

                //let the mesh get assigned the current static data form the other object
                _ameFire.assignableMesh.propRequestsMeshInfo.AddRequest();
                _ameFire.meshExtensions = fireEffectAttach.meshExtensions;

                // Removing before adding keeps repeated ignitions from attaching the handler more
                // than once.
                fireEffectAttach.OnAssignMeshDone -= FireAttachDisable;
                fireEffectAttach.OnAssignMeshDone += FireAttachDisable;

                _ameFire.SetMesh(fireEffectAttach);
                _ameSmoke.SetMesh(fireEffectAttach);

                //Let everyone know the fire started
                if (OnFireStart != null)
                {
                    OnFireStart();
                }
            }
        }

        /// <summary>
        /// In an item light on fire area call InLightOnFireArea with the amount of time in seconds
        /// since the last time this was called. Don't call every frame.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        public void InItemLightOnFireArea(float deltaTime)
        {
            // Stamps the frame so other code can tell whether the object was inside an area this
            // frame.
            _inLightOnFireAreaFrame = Time.frameCount;

            if(InItemLightOnFireAreaUpdate != null)
            {
                InItemLightOnFireAreaUpdate();
            }
        }

        /// <summary>
        /// Call this when the fire is not igniting this object but still giving off a warm glow
        /// </summary>
        public void InWarmArea(float deltaTime, float warmIntensity)
        {
            if(InWarmBoundsUpdate != null)
            {
                InWarmBoundsUpdate(deltaTime);
            }
        }

        /// <summary>
        /// In an actor light on fire area call InLightOnFireArea with the amount of time in seconds
        /// since the last time this was called. Don't call every frame.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        public void InActorLightOnFireArea(float deltaTime)
        {
            _inLightOnFireAreaFrame = Time.frameCount;

            if(InActorLightOnFireAreaUpdate != null)
            {
                InActorLightOnFireAreaUpdate(deltaTime);
            }
        }

        /// <summary>
        /// This receiver is connected to an item
        /// </summary>
        public bool VerifyItem()
        {
            // Items need both the Item component and an attach mesh, because SetOnFire uses
            // fireEffectAttach directly.
            if(_item != null && fireEffectAttach != null)
            {
                return true;
            }
            Debug.LogWarningFormat("Fire system {0} will not be used. fireEffectAttach is null", gameObject.name);
            return false;
        }

        /// <summary>
        /// This receiver is connected to an actor
        /// </summary>
        public bool VerifyActor()
        {
            return _actor != null;
        }

        public virtual void OnFireLoop()
        {
            if(OnFireUpdate != null)
            {
                OnFireUpdate();
            }
        }

        /// <summary>
        /// This is now meant to be called only when we are completely done with our fire. Not when we restart the effect over again.
        /// </summary>
        public void FireLoopDone()
        {
            if(OnFireFinish != null)
            {
                OnFireFinish();
            }
        }

        public void OnDrawGizmos()
        {
            Gizmos.DrawIcon(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z), System.IO.Path.Combine("Fire", "receiver.png"));
            if (fireEffectAttach != null)
			{
                Gizmos.color = Color.green;
                // Drawn in fireEffectAttach space with the collider's size; _collider is only set
                // once Awake has run.
                Gizmos.DrawWireCube(fireEffectAttach.transform.TransformPoint(receiveBounds.center), fireEffectAttach.transform.TransformVector(_collider.bounds.size));
            }
        }

        /// <summary>
        /// Grow the bounds object by the girth and height additions
        /// </summary>
        public static Bounds RescaleBounds(Bounds inBounds, float girthAdd, float heightAdd, float divider)
        {
            // Girth grows x and z, height grows y, and the center stays put. For example, size (1,
            // 2, 1) with girth 10, height 10 and divider 10 gives (2, 3, 2). The divider must not
            // be zero.
            return new Bounds(inBounds.center, new Vector3(inBounds.size.x + (girthAdd / divider), inBounds.size.y + (heightAdd / divider), inBounds.size.z + (girthAdd / divider)));
        }

        public void PutOutFire()
        {
            // Cleared first so the handlers raised below already see the object as not burning.
            _onFire = false;
            // Covers every AssignableMesh under this object, inactive ones included.
            AssignableMesh[] ams = transform.GetComponentsInChildren<AssignableMesh>(true);
            for (int i = 0; i < ams.Length; i++)
            {
                ams[i].OnAssignMeshDone -= FireAttachDisable;
            }

            if (_item != null)
            {
                if (_item._iss.realisticFireStartSpread)
                {
                    _item._iss.objectsOnFire.Remove(this);
                }
                if(_effectController != null)
				{
                    _effectController.CancelInvoke("PullBackFireball");
                }
            }
            if (_actor != null)
            {
                if (_actor._iss.realisticFireStartSpread)
                {
                    _actor._iss.actorsOnFire.Remove(this);
                }
            }

            //stop sounds playing
            if (_ameFire != null)
            {
                // Stopped before the despawn so pooled instances do not come back still playing.
                AudioSource[] audioSources = _ameFire.GetComponentsInChildren<AudioSource>(true);
                for (int i = 0; i < audioSources.Length; i++)
                {
                    audioSources[i].Stop();
                }
            }

            // Assumes SetOnFire spawned _fireVfx from FireEffectsPool. Nulling it afterwards drops
            // the reference to the pooled instance.
            PathologicalGames.PoolManager.Pools[FireEffectsPool].Despawn(_fireVfx);
            _fireVfx = null;

            if (_overrideFireEffect != null)
            {
                // Despawned to the pool named by overrideFireEffect.pool, the same pool SetOnFire
                // spawned it from.
                PathologicalGames.PoolManager.Pools[overrideFireEffect.pool.ToString()].Despawn(_overrideFireEffect);
                _overrideFireEffect = null;
            }

            // OnFireFinish is raised here and also by FireLoopDone, so listeners can get it from
            // either path.
            if (OnFireFinish != null)
            {
                OnFireFinish();
            }

            // Restores resistance for the next ignition and picks up any override set this frame.
            StartCoroutine(ResetFireResistance());
        }
    }
}
