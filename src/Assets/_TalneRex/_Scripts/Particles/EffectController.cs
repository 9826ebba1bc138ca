using System.Collections;
using System.Collections.Generic;
using TalneRex;
using UnityEngine;

public partial class EffectController : MonoBehaviour
{
    [HeaderAttribute("Activation")]
    public bool playOnEnable;
    public bool getPlayer;

    [Header("On Collision")]
    public LayerMask hitLayers;

    public bool spawnOnCollision;
    public bool spawnOnTriggerEnter;
    public bool onlySpawnOnce;
    public GameObject[] disableOnTriggerEnter;
    public Rigidbody[] setKinematicOnTriggerEnter;
    public Transform[] ignoreTransforms;
    public string[] ignoreTags;

    public PoolNames.PoolManagerObj spawnObj;
    public Transform[] spawnPoints;
    public int spawnCount;
    public bool setAsChild;
    public Transform setParent;
    public bool setParentToCurrentParent;
    public bool despawnOnCollision;
    public float despawnWaitTime;
    public ParticleSystem stopParticleSystemOnCollision;
    public GameObject[] disableOnCollision;
    public Rigidbody[] setKinematicOnCollision;
    public Collider[] setDisabledOnCollision;
    public bool _despawned;

    public bool despawnOnTriggerEnter;

    public Transform despawnOverride;
    public PoolNames.PoolManagerPoolNames pool;
    public bool seetKinematicOnCollision;
    public Rigidbody cacheRigidbody;

    [HideInInspector]
    public List<EffectValues> sequence;

    [HideInInspector]
    public int curIdx, startIdx;

    [HideInInspector]
    public bool stopSequenceAfterIndex;

    public bool playing;

    public bool Playing
    {
        get
        {
            return playing;
        }
    }

    public Player player;
    public bool stopAfterWait;
    public Transform _onPlayParent;
    public bool _particlesPaused;
    public bool _spawned;
    public bool _waitingForRegionLoader;

    public Animator animator;
    public int _skipAmount;

    public bool _lastReturnedStatus;
    public bool _statusSet;

    [System.Serializable]
    public class EffectValues
    {
        public EffectEventType type;
        public float floatValue;

        public float extraFloatValue;

        public int intValue;

        public float overTimeValue;

        public bool boolValue;

        public bool extraBoolValue;

        public bool angleBoolValue;

        public Animator animatorValue;

        public NodeCanvas.Framework.Blackboard blackboardValue;

        public TalneRex.Streaming.DynamicTimeline dynamicTimelineValue;

        public string stringValue;

        public string extraStringValue;

        public Transform transformValue;

        public Transform transformParentValue;

        public PoolNames.MasterAudioGroupNames soundGroup;

        public UnityEngine.Events.UnityEvent methodCall;

        public ParticleSystem particleSystemValue;

        public Vector3 vector3Value;

        public TPCamera.ThirdPersonCameraController tpccValue;

        public PoolNames.PoolManagerPoolNames poolValue;

        public RaycastDirections raycastDirection;

        public LayerMask layerMaskValue;

        public TargetAnimatorType targetAnimatorValue;

        public MUtility.TargetTransformType targetTransformValue;

        public MUtility.TargetTransformType targetTransformParentValue;

        public FullscreenFade.FadeType fadeTypeValue;

        public CurvySpline curvySplineValue;

        public FluffyUnderware.Curvy.AlignToSpline alignToSplineValue;

        public TalneRex.Data.EquipLocationType equipmentValue;

        public PlayerController.SimulationType simulationTypeValue;

        public Rigidbody rigidbodyValue;

        public ForceMode forcemodeValue;

        public GroundSurfaceType groundSurfaceType;

        public MusicManager.MusicClip musicClipValue;

        public TalneRex.Data.LocationType locationTypeValue;

        public UnityEngine.Playables.PlayableAsset playableAsset;

        public AudioSource audioSourceValue;

        public TalneRex.Data.SRSpawner spawnerValue;

        public Space spaceValue;

        public Vector2 vector2Value;

        public Vector2 extraVector2Value;

        public bool moveIndex;

        public bool ignore;
    }

    public enum TargetAnimatorType
    {
        ObjectField,
        Player,
        SceneReference
    }

    public enum RaycastDirections
    {
        Up,
        Down,
        Left,
        Right,
        Forward,
        Back,
    }

    public enum BossType
    {
        Tutorial,
        Parasite,
        Boar,
        Yeti,
        Phoenix
    }

    public enum EffectEventType
    {
        Wait = 0,

        //camera
        SplinePosition = 10,
        DofFocusTransform = 20,
        DofFocusPlane = 21,
        DofFStops = 22,
        DofFocusRange = 23,
        DofMaxBlur = 24,
        DofBoostPoint = 25,
        DofNearBoostAmount = 26,
        DofFarBoostAmount = 27,
        FogStartDistance = 30,
        FogDensity = 31,
        FogMask = 32,

        //Weather
        TimeOfDay = 40,
        Longitude = 41,
        PassTime = 42,
        WeatherIntensity = 50,
        WindYRotation = 51,
        WindXRotation = 52,
        ToggleWeatherManager = 53,
        PlaySoundGroup = 60,
        PlayMusicClip = 61,
        VolumeAllAudio = 62,
        VolumeAllSounds = 63,
        VolumeAllPlaylists = 64,
        StopAllSoundsOfTransform = 65,
        PlaySoundWithStartTime = 66,
        FadeOutMusicManagerMusic = 67,

        //PlayerPostEffect
        PlayerPostEffects = 70,
        FrostCoverage = 71,
        ToggleHUD = 72,
        BlackScreenOverlay = 73,

        //CameraController
        LookControl = 80,
        SetPOI = 81,
        SetLookAt = 82,
        StartCameraController = 83,
        SetSpline = 84,
        SetTargetTransform = 85,
        SmoothCameraMovement = 86,
        SetStamina = 87,
        FOV = 88,
        SetDrawDistance = 89,
        EndCameraController = 90,
        StartCamControllerInDistance = 91,
        ChangePointOfInterestRotSpeed = 92,
        LockUserCameraControl = 93,
        ToggleThirdPersonCamera = 94,
        AllowPauseMenu = 95,

        TimeScale = 100,

        //animator
        RestartAnimator = 110,
        SetAnimatorBool = 111,
        SetAnimatorTrigger = 112,
        SetAnimatorFloat = 113,
        SetAnimatorInt = 114,

        MethodCall = 120,

        FadeToFill = 130,
        FadeToClear = 131,

        //player events
        SetPlayerAtTransform = 140,
        ChangeEquip = 141,
        ChangePlayerSimulation = 142,
        ForcePlayerLocomotion = 143,
        TogglePlayerGrounder = 144,
        ToggleMoveControl = 145,
        TeleportPlayer = 146,
        ChangePlayerHealthPostEffects = 147,
        ForceNockOrAimWait = 148,
        SetAllPlayerStatsFull = 149,

        //particle
        EmitParticle = 150,
        PlayParticleSystem = 151,
        StopParticleSystem = 152,

        //bloom
        BloomIntensity = 160,
        BloomThreshold = 161,
        BloomSampleDistance = 162,

        //vignette
        VignettePower = 170,
        VignetteChromaticAbberation = 171,
        VignetteBlurDistance = 172,
        VignetteBlurSpread = 173,

        //transform
        SetParent = 180,
        SetLocalPosition = 181,
        SetLocalEulerAngles = 182,
        SetPosition = 183,
        SetEulerAngles = 184,
        Rotate = 185,
        Destroy = 186,
        SetLocalScale = 187,

        ResetSnow = 190,

        ResetCloth = 191,

        SetParentToOnPlayParent = 200,

        RootForwardAndWorldUpAlign = 201,

        ParentForwardAndWorldUpAlign = 202,

        AlignToNormalPositionAtSurface = 203,

        AlignToNormal = 204,

        PositionAtSurface = 205,

        PerformLookAt = 206,

        PerformLookAtRandomArea = 207,

        RemoveRollRotations = 208,

        PositionAtSurfaceWithSnowDepth = 209,

        Despawn = 210,

        Spawn = 211,

        //instantiate
        Instantiate = 212,

        //SetActive
        ToggleGameObjectActive = 220,

        //Collider
        ToggleColliderEnabledBySceneReference = 221,

        //force
        AddForce = 230,
        AddRelativeForce = 231,
        AddForceAtPosition = 232,
        AddTorque = 233,
        AddRelativeTorque = 234,
        ToggleKinematic = 235,
        AddTargetedForce = 236,
        AddForceFromPivot = 237,

        SpawnOnGroundSurfaceType = 240,

        PlayEffectControllerBySceneReference = 250,

        ToggleRagdollObject = 251,

        ToggleDynamicBoneBySceneReference = 252,

        ToggleSplineFollowerBySceneReference = 253,

        SkipIfPreviousReturnedSuccess = 260,

        SaveGame = 270,

        ReloadGame = 271,

        LoadMenuScene = 272,

        SetLastBossDefeated = 273,

        TeleportWithSplashScreen = 280,

        SetBlackboardBoolValue = 290,

        PlayDynamicTimeline = 300,

        EnableNextBossTempleCutscene = 301,

        DisplayEndGameDialog = 303,

        DestroyBossObjectsAndTryFinish = 304,

        DisplayEndGameAndReturnToMenu = 305,

        DisplayCredits = 306,

        CloseCredits = 307,

        UpdateTemple = 308,

        FinishGame = 309,

        SetPlayerHealth = 310,
        SetPlayerCold = 311,
        SetPlayerExhaustion = 312,
        SetPlayerHunger = 313,

        SetPlayerHasSailCloth = 320,
        SetPlayerCanWhittle = 321,
        SetPlayerFirstMeleeEvent = 302,

        SpawnUsingSpawner = 330,
        GetAndEquipClub = 331,
        SpawnControllerForceAwakeAndSpawn = 332,

        QuitToMainMenu = 340,

        TriggerAchievement = 350
    }

    public virtual IEnumerator SequenceWait(float time)
    {
        yield return new WaitForSeconds(time);

        Stop();
    }

    // Check if given transform is in the ignore list
    public bool IsIgnore(Transform inTransform)
    {
        for (int i = 0; i < ignoreTransforms.Length; i++)
        {
            if (ignoreTransforms[i] == inTransform)
                return true;
        }

        return false;
    }

    // Check if given tag is in the ignore list
    public bool IsIgnore(string inTag)
    {
        for (int i = 0; i < ignoreTags.Length; i++)
        {
            if (ignoreTags[i] == inTag)
                return true;
        }

        return false;
    }

    public void OnTriggerEnter(Collider col)
    {
        if (((1 << col.gameObject.layer) & hitLayers.value) == 0)
            return;
        if (IsIgnore(col.transform) || IsIgnore(col.tag))
            return;

        if (despawnOnTriggerEnter)
        {
            DespawnParticle();
            stopSequenceAfterIndex = true;
        }

        if (spawnOnTriggerEnter)
            PlaySequence();

        if (disableOnTriggerEnter != null)
        {
            foreach (var g in disableOnTriggerEnter)
                g.SetActive(false);
        }

        if (setKinematicOnTriggerEnter != null)
        {
            foreach (var rb in setKinematicOnTriggerEnter)
                rb.isKinematic = true;
        }
    }

    public void DoCollisionEnter()
    {
        if (despawnOnCollision)
        {
            DespawnParticle();
        }

        if (spawnOnCollision)
            PlaySequence();

        if (disableOnTriggerEnter != null)
        {
            foreach (var g in disableOnTriggerEnter)
                g.SetActive(false);
        }

        if (setKinematicOnTriggerEnter != null)
        {
            foreach (var rb in setKinematicOnTriggerEnter)
                rb.isKinematic = true;
        }
    }

    public void OnCollisionEnter(Collision col)
    {
        DoCollisionEnter();
    }

    public void DespawnParticle()
    {
        if (_despawned == true)
        {
            return;
        }
        else
        {
            _despawned = true;
        }

        if (stopParticleSystemOnCollision != null)
            stopParticleSystemOnCollision.Stop(true);

        if (disableOnCollision != null)
        {
            foreach (var d in disableOnCollision)
                d.SetActive(false);
        }

        if (setKinematicOnCollision != null)
        {
            foreach (var d in setKinematicOnCollision)
                d.isKinematic = true;
        }

        if (setDisabledOnCollision != null)
        {
            foreach (var d in setDisabledOnCollision)
                d.enabled = false;
        }

        StartCoroutine("WaitToDespawn");
    }

    public IEnumerator WaitToDespawn()
    {
        yield return new WaitForSeconds(despawnWaitTime);

        DespawnToPool(transform);

        sequence = null;
        player = null;
    }

    // Play when enabled
    public void OnEnable()
    {
        if (pool == PoolNames.PoolManagerPoolNames.NoPool)
            return;

        if (playOnEnable)
            StartCoroutine(PlayAtEndOfFrame());
    }

    public IEnumerator PlayAtEndOfFrame()
    {
        yield return new WaitForEndOfFrame();

        Play();

        yield return null;
    }

    // Deactivate when disabled
    public void OnDisable()
    {
        if (pool == PoolNames.PoolManagerPoolNames.NoPool)
            return;

        sequence = null;
        player = null;

        Collider col = GetComponent<Collider>();
        if (col != null)
            col.enabled = false;
    }

    #region Play Functions

    // Play sequence
    public virtual void Play()
    {
        if (animator == null)
            animator = GetComponent<Animator>();

        _despawned = false;

        if (GetComponent<Collider>() != null)
            GetComponent<Collider>().enabled = true;

        StopCoroutine("SequenceWait");

        ResetFunctions();

        curIdx = startIdx;

        playing = true;

        stopSequenceAfterIndex = false;

        _particlesPaused = false;

        _spawned = false;

        _onPlayParent = transform.parent;

        stopAfterWait = false;

        _skipAmount = 0;

        _lastReturnedStatus = true;

        _statusSet = false;

        _waitingForRegionLoader = false;

        if (getPlayer)
        {
            GetPlayer();
        }
    }

    // Get Player
    public void GetPlayer()
    {
        if (TalneRex.GameController.Instance != null)
            player = Player.Instance;

        if (player == null)
            Debug.LogWarning("Expected To Find A Player!");
    }

    // Pause Sequence
    public void Pause(bool pauseParticles = false)
    {
        playing = false;

        _particlesPaused = pauseParticles;
    }

    // Stop Sequence
    public virtual void Stop(bool stopParticles = false)
    {
        stopSequenceAfterIndex = false;

        if (stopParticles)
            _particlesPaused = true;
    }

    public IEnumerator WaitForReigonLoader()
    {
        playing = false;

        _waitingForRegionLoader = true;

        while (FindObjectOfType<SECTR_RegionLoader>() is SECTR_RegionLoader regionLoader && !regionLoader.IsRegionLoaded)
        {
            yield return null;
        }

        playing = true;

        _waitingForRegionLoader = false;

        _spawned = false;

        yield return null;
    }

    #endregion Play Functions

    #region Sequencing

    // Preform Raycast
    public RaycastHit PerformRaycast(LayerMask layerMask, RaycastDirections dir, float offset, bool setAtPosition, bool alignToNormal, bool checkSnowDepth)
    {
        Vector3 direction = new Vector3();

        switch (dir)
        {
            case RaycastDirections.Up:
                direction = transform.up;
                break;

            case RaycastDirections.Down:
                direction = -transform.up;
                break;

            case RaycastDirections.Left:
                direction = -transform.right;
                break;

            case RaycastDirections.Right:
                direction = transform.right;
                break;

            case RaycastDirections.Forward:
                direction = transform.forward;
                break;

            case RaycastDirections.Back:
                direction = -transform.forward;
                break;
        }

        //initial cast, special rules for objects with colliders.
        var col = GetComponent<Collider>();
        if (col != null)
        {

#if UNITY_EDITOR
            Gizmos.color = Color.yellow;
            Gizmos.DrawRay(col.bounds.center, direction);
#endif
            if (col.enabled == true)
            {
                Vector3 center = col.bounds.center;

                col.enabled = false;

                RaycastHit foundRaycast;

                bool foundHit = Physics.Raycast(center, direction, out foundRaycast, 1000, hitLayers);

                col.enabled = true;

                if (foundHit)
                {
#if UNITY_EDITOR
                    Gizmos.color = Color.blue;
                    Gizmos.DrawRay(center, foundRaycast.point);
#endif
                    if (setAtPosition)
                        transform.position = foundRaycast.point;

                    return foundRaycast;
                }
                else
                {
#if UNITY_EDITOR
                    this.gameObject.name.LogWarning();
#endif
                }
            }
        }

        //normal raycast
        RaycastHit rayHit;

#if UNITY_EDITOR
        Gizmos.color = Color.cyan;
        Gizmos.DrawRay(transform.position, direction);
#endif


        if (Physics.Raycast(transform.position, direction, out rayHit, 1000, hitLayers))
        {
#if UNITY_EDITOR
            Gizmos.color = Color.magenta;
            Gizmos.DrawRay(transform.position, rayHit.point);
#endif
            if (setAtPosition)
                transform.position = rayHit.point;

            return rayHit;
        }


        Vector3 raycastPosition;
        bool foundPosition = MUtility.FindRaycastPosition(Camera.main, transform.position, hitLayers, out raycastPosition);

        if (foundPosition)
            transform.position = raycastPosition;

        return new RaycastHit();
    }

    // Preform Specific Event Before The Event Is Execute
    public virtual bool PreEventCheck()
    {
        switch (curIdx)
        {
            case 0:
                if (sequence[curIdx].moveIndex)
                    curIdx++;
                break;

            default:
                break;
        }

        return true;
    }

    // Preform Specific Event
    public virtual bool ExecuteEvent()
    {
        bool successfulCall = true;

        switch (sequence[curIdx].type)
        {
            default:
                Debug.Log("THERE IS AN ERROR WITH THE EFFECT CONTROLLER");
                return true;

            case EffectEventType.Wait:

                playing = false;

                if (sequence[curIdx].floatValue <= 0)
                    Play();
                else
                    StartCoroutine(SequenceWait(sequence[curIdx].floatValue));

                return false;

            #region Transform

            case EffectEventType.SetParent:
                transform.parent = sequence[curIdx].transformParentValue;
                break;

            case EffectEventType.SetLocalPosition:

                if (sequence[curIdx].vector3Value == Vector3.zero && sequence[curIdx].transformParentValue != null)
                {
                    transform.position = sequence[curIdx].transformParentValue.position;
                }

                transform.localPosition = sequence[curIdx].vector3Value;

                if (sequence[curIdx].transformParentValue != null && sequence[curIdx].transformParentValue.name.IndexOf("player", System.StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    Vector3 dir = (transform.position - Camera.main.transform.position).normalized;

                    dir += transform.right * sequence[curIdx].extraFloatValue;
                    dir.Normalize();

                    transform.rotation = Quaternion.LookRotation(dir);
                }

                break;

            case EffectEventType.SetLocalEulerAngles:
                transform.localEulerAngles = sequence[curIdx].vector3Value;
                break;

            case EffectEventType.SetPosition:
                transform.position = sequence[curIdx].vector3Value;

                if (sequence[curIdx].transformValue != null && sequence[curIdx].transformValue.GetComponent<Terrain>() != null)
                {
                    Terrain terrain = sequence[curIdx].transformValue.GetComponent<Terrain>();

                    transform.position = new Vector3(transform.position.x, terrain.SampleHeight(transform.position), transform.position.z);
                }

                break;

            case EffectEventType.SetParentToOnPlayParent:
                transform.parent = _onPlayParent;
                break;


            case EffectEventType.SetLocalScale:
                transform.localScale = sequence[curIdx].vector3Value;
                break;


            case EffectEventType.SetEulerAngles:
                transform.eulerAngles = sequence[curIdx].vector3Value;
                break;

            case EffectEventType.Rotate:
                transform.Rotate(sequence[curIdx].vector3Value, sequence[curIdx].intValue == 0 ? Space.World : Space.Self);
                break;

            case EffectEventType.Destroy:
                Destroy(transform.gameObject);
                break;

            #endregion Transform

            #region ParticleSystem

            case EffectEventType.EmitParticle:
                sequence[curIdx].particleSystemValue.Emit(sequence[curIdx].intValue);
                break;

            case EffectEventType.PlayParticleSystem:
                sequence[curIdx].particleSystemValue.Play();
                break;

            case EffectEventType.StopParticleSystem:
                sequence[curIdx].particleSystemValue.Stop();
                break;

            #endregion ParticleSystem

            #region Animator

            case EffectEventType.RestartAnimator:
                sequence[curIdx].animatorValue.Rebind();
                break;

            case EffectEventType.SetAnimatorBool:
                sequence[curIdx].animatorValue.SetBool(sequence[curIdx].stringValue, sequence[curIdx].boolValue);
                break;

            case EffectEventType.SetAnimatorFloat:
                sequence[curIdx].animatorValue.SetFloat(sequence[curIdx].stringValue, sequence[curIdx].floatValue);
                break;

            case EffectEventType.SetAnimatorInt:
                sequence[curIdx].animatorValue.SetInteger(sequence[curIdx].stringValue, sequence[curIdx].intValue);
                break;

            case EffectEventType.SetAnimatorTrigger:
                sequence[curIdx].animatorValue.SetTrigger(sequence[curIdx].stringValue);
                break;

            #endregion Animator

            #region MethodCall

            case EffectEventType.MethodCall:
                sequence[curIdx].methodCall.Invoke();
                break;

            #endregion MethodCall

            #region Time

            case EffectEventType.TimeScale:
                Time.timeScale = sequence[curIdx].floatValue;
                break;

            #endregion Time

            #region Snow

            case EffectEventType.ResetSnow:
                if (SnowDepthCamera.Inst != null)
                    SnowDepthCamera.Inst.RemoveSnowAtPosition(sequence[curIdx].vector3Value, sequence[curIdx].floatValue, sequence[curIdx].extraFloatValue);
                break;

            #endregion Snow

            #region Cloth

            case EffectEventType.ResetCloth:

                if (sequence[curIdx].transformValue == null)
                {
                    Cloth[] cs = FindObjectsOfType<Cloth>();
                    foreach (Cloth c in cs)
                    {
                        c.ClearTransformMotion();
                    }
                }
                else
                {
                    sequence[curIdx].transformValue.GetComponent<Cloth>().ClearTransformMotion();
                }

                break;

            #endregion Cloth

            #region Rotations

            case EffectEventType.RootForwardAndWorldUpAlign:
                transform.rotation = Quaternion.FromToRotation(transform.forward, sequence[curIdx].transformValue.forward) * transform.rotation;
                transform.rotation = Quaternion.FromToRotation(transform.up, Vector3.up) * transform.rotation;
                break;

            case EffectEventType.ParentForwardAndWorldUpAlign:
                transform.rotation = Quaternion.FromToRotation(transform.forward, transform.parent.forward) * transform.rotation;
                transform.rotation = Quaternion.FromToRotation(transform.up, Vector3.up) * transform.rotation;
                break;

            case EffectEventType.AlignToNormalPositionAtSurface:
            case EffectEventType.AlignToNormal:
                RaycastHit align = PerformRaycast(hitLayers, sequence[curIdx].raycastDirection, sequence[curIdx].floatValue, false, true, false);
                transform.rotation = Quaternion.FromToRotation(Vector3.up, align.normal) * transform.rotation;

                if (sequence[curIdx].type == EffectEventType.AlignToNormalPositionAtSurface)
                {
                    PerformRaycast(hitLayers, sequence[curIdx].raycastDirection, 0, true, true, false);
                }

                break;

            case EffectEventType.PositionAtSurface:
                PerformRaycast(hitLayers, sequence[curIdx].raycastDirection, sequence[curIdx].floatValue, true, false, false);
                break;

            case EffectEventType.PositionAtSurfaceWithSnowDepth:
                PerformRaycast(hitLayers, sequence[curIdx].raycastDirection, sequence[curIdx].floatValue, true, false, true);
                break;

            case EffectEventType.PerformLookAt:
                transform.LookAt(sequence[curIdx].transformValue);
                break;

            case EffectEventType.PerformLookAtRandomArea:

                Vector3 vecD = (sequence[curIdx].vector3Value - transform.position).normalized;

                Debug.DrawRay(transform.position, vecD, Color.red, 2f);

                float x = Random.Range(sequence[curIdx].floatValue, sequence[curIdx].extraFloatValue);
                float y = Random.Range(sequence[curIdx].floatValue, sequence[curIdx].extraFloatValue);
                float z = Random.Range(sequence[curIdx].floatValue, sequence[curIdx].extraFloatValue);

                Quaternion rotationX = Quaternion.AngleAxis(x, transform.right);
                Quaternion rotationY = Quaternion.AngleAxis(y, transform.up);
                Quaternion rotationZ = Quaternion.AngleAxis(z, transform.forward);

                vecD = rotationX * rotationY * rotationZ * vecD;

                Debug.DrawRay(transform.position, vecD, Color.green, 2f);

                transform.LookAt(transform.position + vecD.normalized);

                break;

            case EffectEventType.RemoveRollRotations:
                Vector3 euler = transform.rotation.eulerAngles;
                transform.rotation = Quaternion.Euler(euler.x, euler.y, 0);
                break;

            #endregion Rotations

            #region Despawn

            case EffectEventType.Despawn:
                DespawnToPool(transform);
                break;

            case EffectEventType.Spawn:

                if (sequence[curIdx].transformParentValue != null)
                    transform.parent = sequence[curIdx].transformParentValue;
                else if (_onPlayParent != null)
                    transform.parent = _onPlayParent;

                SpawnFromPool(sequence[curIdx].poolValue.ToString(), name, transform.position, transform.rotation);
                break;

            #endregion Despawn

            #region Instantiate

            case EffectEventType.Instantiate:

                transform.parent = sequence[curIdx].transformParentValue != null ? sequence[curIdx].transformParentValue : GameController.Instance.GetLevelParent();

                transform.localPosition = sequence[curIdx].vector3Value;

                Vector3 lookPosition = sequence[curIdx].transformValue.position;

                if (sequence[curIdx].extraBoolValue)
                {
                    Vector2 v2Dirrection = new Vector2(lookPosition.x - transform.position.x, lookPosition.z - transform.position.z);

                    v2Dirrection = v2Dirrection.normalized * sequence[curIdx].extraVector2Value.y;

                    Vector2 v2SideDir = new Vector2(v2Dirrection.y, v2Dirrection.x);

                    v2SideDir *= Random.Range(-1f, 1f) * sequence[curIdx].extraVector2Value.x;

                    lookPosition = transform.position + new Vector3(v2Dirrection.x + v2SideDir.x, 0, v2Dirrection.y + v2SideDir.y);

                    RaycastHit hit;

                    if (Physics.Raycast(lookPosition + (Vector3.up * 100), Vector3.down, out hit, Mathf.Infinity, 1 << LayersAndTags.GroundLayer))
                    {
                        lookPosition = hit.point;
                    }
                    else
                    {
                        lookPosition = transform.position;
                    }

                }

                transform.LookAt(lookPosition);

                sequence[curIdx].spawnerValue.Spawn(transform.position, transform.rotation);

                break;

            #endregion Instantiate

            #region Collider

            case EffectEventType.ToggleColliderEnabledBySceneReference:
                sequence[curIdx].transformValue.GetComponent<Collider>().enabled = sequence[curIdx].boolValue;
                break;

            #endregion Collider

            #region GameObject

            case EffectEventType.ToggleGameObjectActive:

                switch (sequence[curIdx].targetTransformValue)
                {
                    default:

                        switch (sequence[curIdx].targetTransformParentValue)
                        {
                            case MUtility.TargetTransformType.SceneReference:
                                sequence[curIdx].transformValue.gameObject.SetActive(sequence[curIdx].boolValue);
                                break;

                            case MUtility.TargetTransformType.ObjectField:
                                transform.gameObject.SetActive(sequence[curIdx].boolValue);
                                break;
                        }

                        break;

                    case MUtility.TargetTransformType.SecondarySceneReference:
                        sequence[curIdx].transformValue.gameObject.SetActive(sequence[curIdx].boolValue);
                        break;
                }

                break;

            #endregion GameObject

            #region Camera

            case EffectEventType.DofNearBoostAmount:
                TalneRex.Camera.PerPixelDof.Instance.NearBoostAmount = sequence[curIdx].floatValue;
                break;

            case EffectEventType.DofFarBoostAmount:
                TalneRex.Camera.PerPixelDof.Instance.FarBoostAmount = sequence[curIdx].floatValue;
                break;

            case EffectEventType.DofBoostPoint:
                TalneRex.Camera.PerPixelDof.Instance.BoostPoint = sequence[curIdx].floatValue;
                break;

            case EffectEventType.DofMaxBlur:
                TalneRex.Camera.PerPixelDof.Instance.MaxBlurSize = sequence[curIdx].floatValue;
                break;

            case EffectEventType.DofFStops:
                TalneRex.Camera.PerPixelDof.Instance.FStops = sequence[curIdx].floatValue;
                break;

            case EffectEventType.DofFocusPlane:
                TalneRex.Camera.PerPixelDof.Instance.SetDofFocusPlane(sequence[curIdx].transformValue, sequence[curIdx].floatValue);
                break;

            case EffectEventType.DofFocusRange:
                TalneRex.Camera.PerPixelDof.Instance.FocusRange = sequence[curIdx].floatValue;
                break;

            case EffectEventType.DofFocusTransform:
                TalneRex.Camera.PerPixelDof.Instance.FocusTransform = sequence[curIdx].transformValue;
                break;

            case EffectEventType.FogStartDistance:
                RenderSettings.fogStartDistance = sequence[curIdx].floatValue;
                break;

            case EffectEventType.FogDensity:
                RenderSettings.fogDensity = sequence[curIdx].floatValue;

                if (sequence[curIdx].floatValue == 0)
                {
                    RenderSettings.fog = false;
                }
                else
                {
                    RenderSettings.fog = true;
                }
                break;
            #endregion Camera

            #region Weather

            case EffectEventType.TimeOfDay:
                WeatherManager.Instance.SetTimeOfDay(sequence[curIdx].floatValue);
                break;

            case EffectEventType.Longitude:
                WeatherManager.Instance.sunAngle.x = sequence[curIdx].floatValue;
                break;

            case EffectEventType.PassTime:
                WeatherManager.Instance.passTime = sequence[curIdx].floatValue;
                break;

            case EffectEventType.WeatherIntensity:
                WeatherManager.Instance.WeatherIntensity = sequence[curIdx].floatValue;
                break;

            case EffectEventType.WindYRotation:
                WeatherManager.Inst.windYRotation = sequence[curIdx].floatValue;
                break;

            case EffectEventType.WindXRotation:
                WeatherManager.Inst.windXRotation = sequence[curIdx].floatValue;
                break;

            case EffectEventType.PlaySoundGroup:
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransform(sequence[curIdx].soundGroup.ToString(), transform);
                break;

            case EffectEventType.PlayMusicClip:
                MusicManager.Inst.PlayMusic(sequence[curIdx].musicClipValue);
                break;

            case EffectEventType.VolumeAllAudio:
                DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = sequence[curIdx].floatValue;
                break;

            case EffectEventType.VolumeAllSounds:
                AudioManager.Instance.SetMasterSoundVolume(sequence[curIdx].floatValue);
                break;

            case EffectEventType.VolumeAllPlaylists:
                AudioManager.Instance.SetMasterMusicVolume(sequence[curIdx].floatValue);
                break;

            case EffectEventType.StopAllSoundsOfTransform:
                DarkTonic.MasterAudio.MasterAudio.StopAllSoundsOfTransform(transform);

                AudioSource main = transform.GetComponent<AudioSource>();
                if (main != null) main.Stop();

                break;

            case EffectEventType.PlaySoundWithStartTime:

                DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransform(sequence[curIdx].soundGroup.ToString(), transform, 1f, null, Random.Range(0f, sequence[curIdx].floatValue));

                break;

            case EffectEventType.FadeOutMusicManagerMusic:

                MusicManager.Inst.FadeOutMusic();

                break;


            #endregion Weather

            #region PlayerPostEffect

            case EffectEventType.PlayerPostEffects:
                CameraEffectsManager.Inst._playerPhysicalEffects = sequence[curIdx].boolValue;
                CameraEffectsManager.Inst._playerDisplacementEffects = sequence[curIdx].boolValue;
                CameraEffectsManager.Inst._playerStatEffects = sequence[curIdx].boolValue;

                StatBar.Instance.gameObject.SetActive(sequence[curIdx].boolValue);
                CameraEffectsManager.Inst.ModifyVignetteRendering(CameraEffectsManager.Inst._vignette, sequence[curIdx].boolValue);
                CameraEffectsManager.Inst.ToggleBloom(sequence[curIdx].boolValue);

                SafetyVolume.Instance.gameObject.SetActive(sequence[curIdx].boolValue);
                SafetyVolume.Instance.enabled = sequence[curIdx].boolValue;

                SafetyVolume.Instance.ResetPosition();
                break;


            case EffectEventType.ChangePlayerHealthPostEffects:
                SafetyVolume.Instance.gameObject.SetActive(sequence[curIdx].boolValue);
                SafetyVolume.Instance.enabled = sequence[curIdx].boolValue;

                SafetyVolume.Instance.ResetPosition();
                break;


            case EffectEventType.FrostCoverage:
                CameraEffectsManager.Inst.SetFrostRendering(sequence[curIdx].floatValue);
                break;

            case EffectEventType.ToggleHUD:
                Player.Instance.HeadUpDisplay.gameObject.SetActive(sequence[curIdx].boolValue);
                break;

            case EffectEventType.BlackScreenOverlay:
                FullscreenFade.Instance.SetState(sequence[curIdx].boolValue);
                break;

            #endregion PlayerPostEffect

            #region Bloom

            case EffectEventType.BloomIntensity:
                TalneRex.Camera.BloomOptimized.Instance._intensity = sequence[curIdx].floatValue;
                break;

            case EffectEventType.BloomThreshold:
                TalneRex.Camera.BloomOptimized.Instance._threshold = sequence[curIdx].floatValue;
                break;

            case EffectEventType.BloomSampleDistance:
                TalneRex.Camera.BloomOptimized.Instance._blurSize = sequence[curIdx].floatValue;
                break;

            #endregion Bloom

            #region Vignette

            case EffectEventType.VignettePower:
                TalneRex.Camera.Vignette.Instance.intensity = sequence[curIdx].floatValue;
                break;

            case EffectEventType.VignetteChromaticAbberation:
                TalneRex.Camera.Vignette.Instance.chromaticAberration = sequence[curIdx].vector3Value;
                break;

            case EffectEventType.VignetteBlurDistance:
                TalneRex.Camera.Vignette.Instance.blur = sequence[curIdx].floatValue;
                break;

            case EffectEventType.VignetteBlurSpread:
                TalneRex.Camera.Vignette.Instance.blurSpread = sequence[curIdx].floatValue;
                break;

            #endregion Vignette

            #region Rigidbody

            case EffectEventType.AddForce:
                sequence[curIdx].rigidbodyValue.AddForce(sequence[curIdx].vector3Value, sequence[curIdx].forcemodeValue);
                break;

            case EffectEventType.AddRelativeForce:
                sequence[curIdx].rigidbodyValue.AddRelativeForce(sequence[curIdx].vector3Value, sequence[curIdx].forcemodeValue);
                break;

            case EffectEventType.AddForceAtPosition:
                sequence[curIdx].rigidbodyValue.AddForceAtPosition(sequence[curIdx].vector3Value, transform.position, sequence[curIdx].forcemodeValue);
                break;

            case EffectEventType.AddForceFromPivot:

                if (sequence[curIdx].vector3Value == Vector3.zero)
                    sequence[curIdx].vector3Value = transform.forward;

                Vector3 finalForce = sequence[curIdx].transformParentValue.TransformDirection(sequence[curIdx].vector3Value);
                sequence[curIdx].rigidbodyValue.AddForceAtPosition(finalForce, transform.position, sequence[curIdx].forcemodeValue);
                break;

            case EffectEventType.AddTorque:
                sequence[curIdx].rigidbodyValue.AddTorque(sequence[curIdx].vector3Value, sequence[curIdx].forcemodeValue);
                break;

            case EffectEventType.AddRelativeTorque:
                sequence[curIdx].rigidbodyValue.AddRelativeTorque(sequence[curIdx].vector3Value, sequence[curIdx].forcemodeValue);
                break;

            case EffectEventType.ToggleKinematic:
                sequence[curIdx].rigidbodyValue.isKinematic = sequence[curIdx].boolValue;
                break;

            case EffectEventType.AddTargetedForce:
                AddTargetedForce(sequence[curIdx].rigidbodyValue, sequence[curIdx].transformValue);
                break;

            #endregion Rigidbody

            #region Spawn

            case EffectEventType.SpawnOnGroundSurfaceType:
                GroundSurfaceType surface = MapManager.MGR != null ? MapManager.MGR.GetSurfaceType(transform.position) : GroundSurfaceType.None;
                SpawnFromPool(sequence[curIdx].poolValue.ToString(), surface.ToString(), transform.position, Quaternion.identity);
                break;

            #endregion Spawn

            #region EffectController

            case EffectEventType.PlayEffectControllerBySceneReference:

                if (sequence[curIdx].transformValue == null)
                    return false;

                EffectController effect = sequence[curIdx].transformValue.GetComponent<EffectController>();

                if (effect != null)
                {
                    if (sequence[curIdx].boolValue == true)
                        effect.stopSequenceAfterIndex = true;

                    effect.Play();
                }

                break;

            #endregion EffectController

            #region Camera controller

            case EffectEventType.ForceNockOrAimWait:
                player.LeanOnWall = false;
                player.OverrideAim = false;

                player.ForceNock();
                player.LockForceNockTime(sequence[curIdx].floatValue);
                break;

            case EffectEventType.LookControl:

                if (sequence[curIdx].intValue == 2)
                    sequence[curIdx].tpccValue.unlockMouseSpeed = sequence[curIdx].vector2Value;

                sequence[curIdx].tpccValue.lookMode = (TPCamera.ThirdPersonCameraController.LookMode)sequence[curIdx].intValue;
                break;

            case EffectEventType.SetPOI:
                sequence[curIdx].tpccValue.pointOfInterest = sequence[curIdx].transformValue;
                break;

            case EffectEventType.SetLookAt:

                if (sequence[curIdx].intValue == 0)
                    sequence[curIdx].tpccValue.lookAtAngle = 0;
                else if (sequence[curIdx].intValue == 1)
                    sequence[curIdx].tpccValue.lookAtAngle = sequence[curIdx].floatValue;

                break;

            case EffectEventType.StartCameraController:
                player.CameraController = sequence[curIdx].tpccValue;
                break;

            case EffectEventType.SetSpline:
                sequence[curIdx].tpccValue.Spline = sequence[curIdx].curvySplineValue;
                sequence[curIdx].tpccValue.camAlignMode = sequence[curIdx].alignToSplineValue;
                break;

            case EffectEventType.SetTargetTransform:
                player.CameraController.animator.SetTargetTransform(sequence[curIdx].transformValue);
                player.CameraController.SetSplinePosition();
                break;

            case EffectEventType.SmoothCameraMovement:
                player.CameraController.robust = sequence[curIdx].boolValue;
                break;

            case EffectEventType.SetStamina:
                player.CameraController.lockOnExitByDistance = sequence[curIdx].floatValue;
                break;

            case EffectEventType.FOV:
                player.CameraController.FOV = sequence[curIdx].floatValue;
                break;

            case EffectEventType.SetDrawDistance:
                Camera.main.farClipPlane = sequence[curIdx].floatValue;
                break;

            case EffectEventType.ChangePointOfInterestRotSpeed:
                player.CameraController.poiSpeed = sequence[curIdx].floatValue;
                player.CameraController.clampMovement = sequence[curIdx].boolValue;
                break;

            case EffectEventType.LockUserCameraControl:
                player.CameraController.allowCursorPositionRotation = sequence[curIdx].boolValue;
                break;

            case EffectEventType.ToggleThirdPersonCamera:
                player.CameraController.gameObject.SetActive(sequence[curIdx].boolValue);
                break;

            case EffectEventType.StartCamControllerInDistance:

                {
                    float distance = Vector3.Distance(transform.position, player.CameraController.transform.position);

                    if (distance < sequence[curIdx].floatValue)
                    {
                        player.CameraController = sequence[curIdx].tpccValue;
                        player.CameraController.robust = sequence[curIdx].boolValue;
                    }
                }
                break;

            case EffectEventType.EndCameraController:

                player.CameraController.camAnimator.enabled = true;

                player.CameraController.clampMovement = true;

                player.CameraController.allowCursorPositionRotation = true;

                player.CameraController.poiSpeed = 6;

                player.CameraController.poiSpeed = 9;

                player.CameraController.clampMovement = false;

                player.CameraController.gameObject.SetActive(false);

                player.CameraController = player.RaceCamera;
                break;

            #endregion Camera controller

            #region Player

            case EffectEventType.SetPlayerAtTransform:
                player.characterController.transform.SetPositionAndRotation(transform.position, transform.rotation);

                player.transform.parent = transform.parent;

                player.SimulationMode = PlayerController.SimulationType.Walk;
                break;

            case EffectEventType.ChangeEquip:
                Item equipLogic = player.CharacterEquipment.itemsEquipped[(int)sequence[curIdx].equipmentValue];

                if (equipLogic == null)
                {
                    Debug.Log("No equip logic was found");
                    return true;
                }

                player.currentWeaponItem = equipLogic;
                break;

            case EffectEventType.ChangePlayerSimulation:
                player.SimulationMode = sequence[curIdx].simulationTypeValue;
                break;

            case EffectEventType.ForcePlayerLocomotion:
                if (sequence[curIdx].vector3Value != Vector3.zero)
                    player.Movement.ForceMovement(sequence[curIdx].vector3Value, sequence[curIdx].floatValue);
                else
                    player.Movement.ForceMovement(sequence[curIdx].floatValue);
                break;

            case EffectEventType.TogglePlayerGrounder:
                player.HandIKLeft.target = sequence[curIdx].transformValue;
                player.Grounder.enabled = sequence[curIdx].boolValue;
                break;

            case EffectEventType.ToggleMoveControl:
                player.EnableInput(sequence[curIdx].boolValue);
                break;

            case EffectEventType.TeleportPlayer:

                if (sequence[curIdx].moveIndex)
                    curIdx += sequence[curIdx].intValue;

                player.characterController.enabled = false;
                player.transform.position = transform.position;

                float yRot = transform.rotation.eulerAngles.y;

                player.transform.rotation = Quaternion.Euler(new Vector3(player.transform.eulerAngles.x, yRot, player.transform.eulerAngles.z));

                player.characterController.enabled = true;

                break;

            case EffectEventType.UpdateTemple:

                switch (sequence[curIdx].intValue)
                {
                    case 0:
                        TalneRex.GameController.Instance.templeManager.AddCampFire(transform.position);
                        break;

                    case 1:
                        TalneRex.GameController.Instance.templeManager.AddDoor(transform.position, transform.localEulerAngles.y);
                        break;
                }

                break;

            #endregion Player

            #region Ragdoll

            case EffectEventType.ToggleDynamicBoneBySceneReference:

                if (sequence[curIdx].transformValue.GetComponent<DynamicBone>() != null)
                    sequence[curIdx].transformValue.GetComponent<DynamicBone>().enabled = sequence[curIdx].boolValue;

                break;

            case EffectEventType.ToggleRagdollObject:
                foreach (Rigidbody rb in sequence[curIdx].transformValue.GetComponentsInChildren<Rigidbody>())
                {
                    rb.isKinematic = !sequence[curIdx].boolValue;
                }
                break;

            #endregion Ragdoll

            #region Splines

            case EffectEventType.ToggleSplineFollowerBySceneReference:

                SplineFollower st = sequence[curIdx].transformValue.GetComponent<SplineFollower>();

                if (st != null)
                    st.enabled = sequence[curIdx].boolValue;
                break;

            #endregion Splines

            #region Loop

            case EffectEventType.SkipIfPreviousReturnedSuccess:
                if (_lastReturnedStatus == true)
                    _skipAmount++;
                break;

            #endregion Loop

            #region Save/Load

            case EffectEventType.SaveGame:
                GameMain.Inst.Save(true, true);
                break;

            case EffectEventType.ReloadGame:

                GameMain.Inst.Reload();

                break;

            case EffectEventType.LoadMenuScene:
                GameMain.Inst.LoadEmptyThenMenu();
                break;

            case EffectEventType.SetLastBossDefeated:
                TalneRex.Manager.DataManager.Instance.BossData.lastBossDefeated = sequence[curIdx].intValue.ToString();
                break;

            #endregion Save/Load

            #region ApexAxeGuide


            case EffectEventType.FinishGame:
                GameMain.Inst.demoEndCutscene.PlayDyanmicTimeline();

                break;

            #endregion ApexAxeGuide


            #region RagdollDiscover

            case EffectEventType.SetPlayerHealth:
                Player.Instance.stats.Health = sequence[curIdx].floatValue;
                break;
            case EffectEventType.SetPlayerCold:
                Player.Instance.ColdResistance.value = sequence[curIdx].floatValue;
                break;

            case EffectEventType.SetPlayerExhaustion:
                Player.Instance.stats.Stamina = sequence[curIdx].floatValue;
                break;

            case EffectEventType.SetPlayerHunger:
                Player.Instance.stats.Hunger = sequence[curIdx].floatValue;
                break;

            case EffectEventType.SetPlayerHasSailCloth:
                Player.Instance.inventory.hasSailCloth = sequence[curIdx].boolValue;
                break;


            case EffectEventType.SetPlayerCanWhittle:
                Player.Instance.inventory.hasWhittledTool = sequence[curIdx].boolValue;
                break;
            case EffectEventType.SetPlayerFirstMeleeEvent:
                Player.Instance.PlayerData.FirstMeleeEvent = true;
                break;

            #endregion RagdollDiscover

            #region DynamicTimeline

            case EffectEventType.PlayDynamicTimeline:

                sequence[curIdx].dynamicTimelineValue.PlayDyanmicTimeline();

                break;

            #endregion DynamicTimeline

            #region Spawning

            case EffectEventType.SpawnUsingSpawner:
                sequence[curIdx].spawnerValue.Spawn(sequence[curIdx].transformValue.position, sequence[curIdx].transformValue.rotation);
                break;

            case EffectEventType.GetAndEquipClub:
                TearOffLimb[] foundComponents = Resources.FindObjectsOfTypeAll<TearOffLimb>();

                foreach (TearOffLimb t in foundComponents)
                {
                    if (t.gameObject.activeInHierarchy)
                    {
                        t.GetItem();

                        t.gameObject.SetActive(false);
                    }
                }

                break;

            case EffectEventType.SpawnControllerForceAwakeAndSpawn:

                sequence[curIdx].transformValue.GetComponent<SpawnPlacementController>().ForceAwakeAndSpawn();

                break;

            #endregion Spawning

            #region Quit

            case EffectEventType.QuitToMainMenu:
                GameMain.Inst.LoadEmptyThenMenu();
                break;

            #endregion Quit

            #region Steam

            case EffectEventType.TriggerAchievement:
                {
                    if (sequence[curIdx].stringValue != "")
                        TalneRex.Manager.DLCManager.Instance.TriggerAchievement(sequence[curIdx].stringValue);

                    Player.CharacterAttributes ca = player.MyCharacterAttributes;

                    string stat = sequence[curIdx].extraStringValue;

                    switch (stat)
                    {
                        default:
                            Debug.Log("Not Implemented");
                            break;

                        case "Kills":
                            ca.Kills++;
                            break;

                        case "SuccessfulCamps":
                            ca.SuccessfulCamps++;
                            break;

                        case "Whittles":
                            ca.Whittles++;
                            break;

                        case "ManaFilled":
                            ca.ManaFilled += sequence[curIdx].floatValue;
                            break;

                        case "ManaDrained":
                            ca.ManaDrained += sequence[curIdx].floatValue;
                            break;
                    }

                    ca.UpdateStats(TalneRex.Manager.DLCManager.Instance);
                }
                break;

                #endregion Steam
        }

        return successfulCall;
    }

    public void SetReturnStatus(bool status)
    {
        _lastReturnedStatus = status;

        _statusSet = true;
    }

    // Add force in pointed direction
    public void AddTargetedForce(Rigidbody rb, Transform target)
    {
        Vector3 direction = (target.position - transform.position).normalized;

        rb.AddForce(direction * sequence[curIdx].vector3Value.x, ForceMode.VelocityChange);
        rb.AddForce(transform.up * sequence[curIdx].vector3Value.y, ForceMode.VelocityChange);
        rb.AddForce(direction * sequence[curIdx].vector3Value.z, ForceMode.VelocityChange);
    }

    // Preform Specific Event After The Event Is Executed
    public virtual bool PostEventCheck()
    {
        bool killCoroutine = false;

        switch (sequence[curIdx].type)
        {
            default:
                break;

            case EffectEventType.DofFocusTransform:
            case EffectEventType.DofFocusPlane:
            case EffectEventType.DofFStops:
            case EffectEventType.DofMaxBlur:
            case EffectEventType.FogDensity:
            case EffectEventType.FogStartDistance:
            case EffectEventType.FogMask:
            case EffectEventType.WindXRotation:
            case EffectEventType.WindYRotation:
            case EffectEventType.VolumeAllAudio:
            case EffectEventType.VolumeAllSounds:
            case EffectEventType.VolumeAllPlaylists:
            case EffectEventType.FrostCoverage:
            case EffectEventType.ChangePlayerHealthPostEffects:
            case EffectEventType.BloomIntensity:
            case EffectEventType.BloomThreshold:
            case EffectEventType.BloomSampleDistance:
            case EffectEventType.VignettePower:
            case EffectEventType.VignetteChromaticAbberation:
            case EffectEventType.VignetteBlurDistance:
            case EffectEventType.VignetteBlurSpread:
            case EffectEventType.AddForce:
            case EffectEventType.AddRelativeForce:
            case EffectEventType.AddForceAtPosition:
            case EffectEventType.AddTorque:
            case EffectEventType.AddRelativeTorque:
            case EffectEventType.SetTargetTransform:
            case EffectEventType.SmoothCameraMovement:
            case EffectEventType.SetStamina:
            case EffectEventType.FOV:
            case EffectEventType.SetDrawDistance:
            case EffectEventType.ChangePointOfInterestRotSpeed:
            case EffectEventType.MethodCall:
            case EffectEventType.ToggleKinematic:
            case EffectEventType.AddForceFromPivot:
            case EffectEventType.TimeScale:
                killCoroutine = true;
                break;

            case EffectEventType.SetParentToOnPlayParent:

                if (sequence[curIdx].transformParentValue != null)
                    transform.parent = sequence[curIdx].transformParentValue;
                else
                    transform.parent = _onPlayParent;
                break;


            case EffectEventType.QuitToMainMenu:
                GameMain.Inst.LoadEmptyThenMenu();
                break;
        }

        return killCoroutine;
    }

    // Play sequence on start
    public virtual void PlaySequence()
    {
        if (_waitingForRegionLoader == true && _spawned == true)
        {
            return;
        }

        if (playing == true && _particlesPaused == true)
        {
            _particlesPaused = false;
            return;
        }

        if (playing == true)
            Stop();

        Play();
    }

    // Prevent the camera from controlling the player's movement direction
    public void ControllerDistanceCheck(TPCamera.ThirdPersonCameraController tpcc, float controllerDistanceCheck)
    {
        float dist = Vector3.Distance(Player.Instance.CameraController.transform.position, transform.position);

        if (dist < controllerDistanceCheck)
        {
            Player.Instance.CameraController.StartCoroutine(tpcc.ControllerDistanceCheck(controllerDistanceCheck, Player.Instance.CameraController));
        }
    }

    #endregion Sequencing
}
