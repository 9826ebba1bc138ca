/*
 * Runs a push-to-charge device. Each PushIn adds a share of maxPushPower to Power, capped at
 * totalSegment * segmentPower, then a coroutine animates the meter fill, plays segment or push-in
 * effects and calls Finish once power reaches the cap. Every frame, Update drains unfinished power
 * at a constant rate, fades the bell and meter emission, sets the light intensity and drops the
 * hand sync when the player's body part is gone or dead. Entering the trigger computes hand, foot
 * and body targets once and registers this switch on the player's grab point; exiting clears them.
 * OnEnable creates the material instances that Update and the meter methods use, and OnDestroy
 * destroys them.
 */
using System.Collections;
using NodeCanvas.Framework;
using System.Runtime.CompilerServices;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TalneRex;
using TalneRex.Data;
using TalneRex.Data.PublicEnum;
using TalneRex.UI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[System.Serializable]
public class PullSwitch : TriggerOnlyByPlayer
{
    /// <summary>
    /// Emission property name; the methods below pass the same name as string literals.
    /// </summary>
    public const string ShaderEmissionProperty = "_EmissionColor";
    /// <summary>
    /// Sound group that StartLoopingLocationSound plays at the main camera and
    /// StopLoopingLocationSound stops there.
    /// </summary>
    public const string LocationLoopingSound = "BellLocationLoop";

    /// <summary>
    /// Result of the last loop play; while it reports SoundPlayed, StartLoopingLocationSound
    /// returns without starting a second loop.
    /// </summary>
    public PlaySoundResult _locationLoopingSound;

    [Header("Logic")]
    [Description("Attach To Skin", "If you want to attach this to skin, not bone. Then you can add AttachPoint component", 2)]
    
    [Tooltip("Which behavior tree we want to set the target transform.")]
    public NodeCanvas.Framework.Blackboard blackboardOwner;

    [Tooltip("If the blackboard owner can't be reference directly you can try to get it using a scene reference.")]
    public string blackboardOwnerSceneRef;

    [Tooltip("The target Behavior Tree bool Variable we want to set to true when player push in this pull switch.")]
    [FormerlySerializedAs("targetString")]
    [FormerlySerializedAs("targetBoolParameter")]
    public string bvBoolPushIn;

    [Tooltip("The target Behavior Tree bool Variable we want to set to true when player start pulling and pushing this pull switch.")]
    public string bvBoolPullStarted;

    [Tooltip("The target Behavior Tree bool Variable we want to set to true when the player finishes the pullswitch")]
    public string bvBoolReachMaxPower;

    [Tooltip("How many power segment in this device")]
    [Range(1, 10)]
    public int totalSegment;

    [Tooltip("How many power value in each segment")]
    [Range(1, 100)]
    public float segmentPower;

    [Tooltip("What's the value when the player push in at maximum power")]
    [Range(1, 100)]
    public float maxPushPower;

    [Tooltip("Which data we want to link the power in order to save and load from? None: means no linking")]
    public LinkFloat linkDataPower;

    [Header("Positioning")]
    [Tooltip("The left hand target position relative to pull switch center with player local rotation")]
    public Vector3 leftHandLocal;

    [Tooltip("The right foot target position relative to pull switch center with player local rotation")]
    public Vector3 rightFootLocal;

    [Tooltip("The left foot target position relative to pull switch center with player local rotation")]
    public Vector3 leftFootLocal;

    [Tooltip("Player transform target position relative to pull switch center with player local rotation")]
    public Vector3 playerLocal;

    [Tooltip("How fast the bell lerp/reset back to original position. This is meter per second")]
    public float bellResetPositionSpeed;

    [Header("Effects")]
    [Tooltip("The image for the power meter")]
    public Image powerImage;

    [ColorUsage(true, true, 0f, 8f, 1f / 8, 3)]
    public Color powerGlowNormal;

    [ColorUsage(true, true, 0f, 8f, 1f / 8, 3)]
    public Color powerGlowSegmentFinished;

    [ColorUsage(true, true, 0f, 8f, 1f / 8, 3)]
    public Color powerFinished;

    [Tooltip("A point light that goes with the pullswitch glow")]
    public Light pullswitchLight;

    [Tooltip("The intensity of the light when just the normal glow is active.")]
    public float pullswitchLightIntensity;

    [Tooltip("The intensity of the light when just pushed in.")]
    public float pullswitchLightSegmentFinishIntensity;

    [Tooltip("The effect that plays when a segment is finished.")]
    public PoolNames.PoolManagerObj segmentFinishedEffect;

    [Tooltip("The effect that plays when the pullswitch is finished in addition to segment finished.")]
    public PoolNames.PoolManagerObj pullswitchFinishedEffect;

    [Tooltip("The speed of the glow fade when a segment is hit.")]
    public float powerGlowFadeSpeed;

    /// <summary>
    /// Update drains 0.2 power per second while power is above zero and below the cap, so 1 power
    /// takes 5 seconds to drain.
    /// </summary>
    public const float PowerReduceSpeed = 0.2f;
    /// <summary>
    /// Lerp rate for the single fade step toward powerGlowNormal on the frame the drain reaches
    /// zero.
    /// </summary>
    public const float PowerFinishedFadeSpeed = 0.8f;

    /// <summary>
    /// Finish deactivates each non-null entry.
    /// </summary>
    public GameObject[] disableOnFinish;

    [Tooltip("The effect that plays when a non segment finished push in is finished.")]
    public PoolNames.PoolManagerObj pushInFinishedEffect;

    [Tooltip("The renderer of the bell so it can glow when the player is in position.")]
    public Renderer bellRenderer;

    public Renderer bellHolderRenderer;
    public Material bellOffMaterial;
    public Material bellHolderOffMaterial;

    /// <summary>
    /// Finish assigns this as the shared material of bellHolderRenderer when both are set.
    /// </summary>
    public Material bellHolderOnMaterial;

    [Tooltip("The speed of the glow fade when the player is in range.")]
    public float bellGlowFadeSpeed;

    [ColorUsage(true, true, 0f, 8f, 1f / 8, 3)]
    public Color bellGlowNormal;

    [ColorUsage(true, true, 0f, 8f, 1f / 8, 3)]
    public Color bellGlowPlayerOn;

    [Tooltip("The smoke particle to spawn when this pull switch is finished")]
    public PoolNames.PoolManagerObj smoke;

    /// <summary>
    /// Smoke instance parented to this switch. While it is non-null, Co_OnEnableSmoke will not
    /// spawn another.
    /// </summary>
    public Transform _smoke;
    /// <summary>
    /// AttachPoint on the spawned smoke; SmokeAttachDisable reads it.
    /// </summary>
    public AttachPoint _smokeAttachPoint;

    [Tooltip("A godray gameobject, the ray itself should be controlled by its own code, but when put here it will disable when pullswitch is finished.")]
    public GameObject godray;

    /// <summary>
    /// Added in Awake when a godray exists. While it is null and a godray is set, Update
    /// deactivates the godray every frame.
    /// </summary>
    public DistanceFadeInAndOutMaterial _godrayScript;

    [Tooltip("Warming that hits the player instantly on finishing the pullswitch")]
    public string coldDecreaseOnFinishDifficulty;

    [Tooltip("Warming that hits the player instantly on finishing the pullswitch")]
    public string exhaustionDecreaseOnFinishDifficulty;

    [Tooltip("Warming that hits the player instantly on finishing the pullswitch")]
    public string hungerDecreaseOnFinishDifficulty;

    [Tooltip("Warming that hits the player instantly on finishing the pullswitch")]
    public string staminaIncreaseOnFinishDifficulty;

    [Tooltip("Warming that hits the player instantly on finishing the pullswitch")]
    public string healthIncreaseOnFinishDifficulty;

    /// <summary>
    /// Finish subtracts this and the next two values from the player's stats and adds the last two.
    /// </summary>
    public float _coldDecreaseOnFinish;
    public float _exhaustionDecreaseOnFinish;
    public float _hungerDecreaseOnFinish;
    public float _staminaIncreaseOnFinish;
    public float _healthIncreaseOnFinish;

    [Tooltip("While near this pullswitch reduce weather effects.")]
    public float coldMultiplier;

    [Header("Camera Simple")]
    public bool enableCameraChange;

    public Transform cameraLookAt;

    [Tooltip("A scene refernce to the transform to look at.")]
    public string cameraLookAtSceneReference;

    [Range(1, 40)]
    public float cameraDistance;
    [Range(-2, 40)]
    public float cameraHeight;

    [Header("Camera Advanced")]
    [Tooltip("Position of the camera relative to the lookat.")]
    public Vector3 pullSwitchCameraPosition;
    public Transform pullSwitchCameraPositionTrans;

    [Space]
    [Tooltip("Position of the camera lookat relative to the pullswitch pivot.")]
    public Vector3 pullSwitchCameraLookAtPosition;
    /// <summary>
    /// Anchor for every target that BellSyncPlayerHand computes, so it must be assigned before the
    /// player enters.
    /// </summary>
    public Transform pullSwitchCameraLookAtPositionTrans;

    [Space]
    [Tooltip("Position of the camera relative to the lookat, for when the player is pulling.")]
    public Vector3 pullSwitchPullCameraPosition;
    public Transform pullSwitchPullCameraPositionTrans;

    [Space]
    [Tooltip("Position of the camera lookat relative to the pullswitch pivot, for when the player is pulling.")]
    public Vector3 pullSwitchPullCameraLookAtPosition;
    public Transform pullSwitchPullCameraLookAtPositionTrans;

    public TPCamera.ThirdPersonCameraController onFinishCamera;

    /// <summary>
    /// Per-renderer instance taken from bellRenderer.material in OnEnable and destroyed in
    /// OnDestroy; it must exist before Update runs.
    /// </summary>
    public Material _bellMat;
    public Material _powerImageMat;

    /// <summary>
    /// Set by co_FillImg when a push completes a segment. Update clears it once the meter
    /// emission's integer RGB parts match powerFinished.
    /// </summary>
    public bool _segmentGlow;
    /// <summary>
    /// Index of the highest completed segment (FinishedSegments - 1). When it equals totalSegment -
    /// 1, Update uses powerFinished for the glow.
    /// </summary>
    public int _segmentGlowCount;

    /// <summary>
    /// Deep child "ModelHolderPullSwitch" found under the player passed to PlayerGameObject.
    /// </summary>
    public Transform _cacheForm;
    /// <summary>
    /// Bell local position captured in OnEnable.
    /// </summary>
    public Vector3 _originalBellLocalPos;

    /// <summary>
    /// Meter fill fraction from 0 to 1 that co_FillImg has animated to. Its value at the start of a
    /// fill gives the number of segments already full.
    /// </summary>
    public float _preFillAmount;
    /// <summary>
    /// Backing field. Update drains it directly, bypassing the setter, so draining never touches
    /// the blackboard.
    /// </summary>
    public float _power;

    /// <summary>
    /// Every assignment rechecks the cap, including the zero written in OnEnable and ResetPower.
    /// The setter only ever writes true to the blackboard bool.
    /// </summary>
    public float Power
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _power; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _power = value;

            if (bvBoolReachMaxPower != string.Empty && ReachMaxPower)
            {
                blackboardOwner.SetVariableValue(bvBoolReachMaxPower, true);
            }
        }
    }

    /// <summary>
    /// Power cap, for example 3 * 20 = 60.
    /// </summary>
    public float MaxPower
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return totalSegment * segmentPower; }
    }

    /// <summary>
    /// Exact float equality. It holds at the cap because PushIn clamps with Mathf.Min(…, MaxPower),
    /// which stores MaxPower itself.
    /// </summary>
    public bool ReachMaxPower
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return MaxPower == Power; }
    }

    /// <summary>
    /// Truncates, so Power 45 with segmentPower 20 gives 2 completed segments.
    /// </summary>
    public int FinishedSegments
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            int count = (int)(Power / segmentPower);
            return count;
        }
    }

    /// <summary>
    /// Only caches the model holder under the given player. A null value throws on value.transform.
    /// </summary>
    public override GameObject PlayerGameObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _cacheForm = value.transform.FindDeepChild("ModelHolderPullSwitch");
        }
    }

    /// <summary>
    /// Update sets this to FullyExit when the player's body part is gone. After that it skips the
    /// body-part checks.
    /// </summary>
    public TriggerStatus _status;

    /// <summary>
    /// While true, TriggerEnterExtraCheck fails and BellSyncPlayerHand does nothing, so targets are
    /// computed once per stay. ExitTriggerAction and Update reset it.
    /// </summary>
    public bool _syncPlayerHand;
    public bool SyncPlayerHand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _syncPlayerHand = value;
        }
    }

    /// <summary>
    /// While true, Update skips the bell fade and writes bellGlowPlayerOn at the end of every
    /// frame.
    /// </summary>
    public bool _bellGlow;
    public bool BellGlow
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _bellGlow = value;
        }
    }

    /// <summary>
    /// Adds the fade component to the godray if it is missing, so Update does not keep deactivating
    /// it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
        base.Awake();

        if (godray != null)
        {
            _godrayScript = godray.AddComponentIfDoesntExist<DistanceFadeInAndOutMaterial>();
        }
    }

    /// <summary>
    /// Renderer.material and Graphic.material hand back the instances cached here, so emission and
    /// fill changes stay on this switch. The smoke check runs on Level's coroutine runner.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        Power = 0f;

        if (godray != null)
        {
            godray.SetActive(false);
        }

        _bellMat = bellRenderer.material;
        _powerImageMat = powerImage.material;
        _originalBellLocalPos = bellRenderer.transform.localPosition;

        _bellMat.SetColor("_EmissionColor", powerGlowNormal);
        _powerImageMat.SetColor("_EmissionColor", powerGlowNormal);
        Level.Instance.StartCoroutine(Co_OnEnableSmoke());
    }

    // A switch that comes back finished (loaded power) smokes again once its frame is set up.
    public IEnumerator Co_OnEnableSmoke()
    {
        // Waits one frame before reading ReachMaxPower.
        yield return null;
        // The _smoke check stops a second spawn when both OnEnable and Finish schedule this.
        if (ReachMaxPower && smoke != null && smoke.transform != null && _smoke == null)
        {
            _smoke = Instantiate(smoke.transform, transform.position, transform.rotation, transform);
            _smokeAttachPoint = _smoke.GetComponent<AttachPoint>();
        }
    }

    // Fills the power meter up to the new power, glows finished segments and finishes the switch at max power.
    public IEnumerator co_FillImg(float inPercent)
    {
        // Segments already full before this fill. For example, 0.5 * 60 / 20 = 1.5 truncates to 1.
        int segmentsBefore = (int)(_preFillAmount * MaxPower / segmentPower);
        // Captured before the animation, so Finish runs only if this push brought power to the
        // cap.
        bool finishing = ReachMaxPower;
        // Target fill fraction, with a guard against dividing by a zero cap.
        float target = MaxPower > 0f ? Power / MaxPower : 0f;
        while (_powerImageMat != null && _preFillAmount < target)
        {
            // Fill rises by inPercent / 100 * 2 per second. A 50 percent push moves 1.0 per
            // second, so a 0.5 rise takes half a second. The loop ends early if the material is
            // destroyed.
            _preFillAmount = Mathf.MoveTowards(_preFillAmount, target, Time.deltaTime * (inPercent / 100f) * 2f);
            _powerImageMat.SetFloat("_FillAmount", _preFillAmount);
            yield return null;
        }
        // Snaps to the exact target whether the loop finished or stopped early.
        _preFillAmount = target;
        // A new segment counts only if truncated segments rose. Going from 1 to 2 sets the glow
        // with count 1; otherwise the push-in effect plays.
        if (FinishedSegments > segmentsBefore)
        {
            _segmentGlow = true;
            _segmentGlowCount = FinishedSegments - 1;
            if (segmentFinishedEffect != null && segmentFinishedEffect.transform != null)
                Instantiate(segmentFinishedEffect.transform, transform.position, transform.rotation);
        }
        else if (pushInFinishedEffect != null && pushInFinishedEffect.transform != null)
        {
            Instantiate(pushInFinishedEffect.transform, transform.position, transform.rotation);
        }
        if (finishing)
        {
            // Finish also plays on top of the segment effect chosen above.
            Finish();
        }
    }

    // Full power: finish effects, the objects to turn off, the smoke, and the warmth it gives the player.
    public void Finish()
    {
        if (pullswitchFinishedEffect != null && pullswitchFinishedEffect.transform != null)
            Instantiate(pullswitchFinishedEffect.transform, transform.position, transform.rotation);
        if (disableOnFinish != null)
            foreach (GameObject go in disableOnFinish)
                if (go != null)
                    go.SetActive(false);
        if (godray != null)
            godray.SetActive(false);
        if (bellHolderRenderer != null && bellHolderOnMaterial != null)
            bellHolderRenderer.sharedMaterial = bellHolderOnMaterial;
        // Runs on this component, so the smoke spawns on the next frame only if this object is
        // still active.
        StartCoroutine(Co_OnEnableSmoke());
        Player player = Player.Instance;
        if (player != null)
        {
            // Applies the configured stat changes once to Player.Instance, if one exists.
            player.stats.Cold -= _coldDecreaseOnFinish;
            player.stats.Hunger -= _hungerDecreaseOnFinish;
            player.stats.current.exhaustion.value -= _exhaustionDecreaseOnFinish;
            player.stats.Stamina += _staminaIncreaseOnFinish;
            player.stats.Health += _healthIncreaseOnFinish;
        }
    }

    public void PlayResetSwitch(string inSoundGroup)
    {
        // Plays the sound only for a non-empty group name, then zeroes power and fill either way.
        if (!string.IsNullOrEmpty(inSoundGroup))
            MasterAudio.PlaySound3DAtTransform(inSoundGroup, transform);
        ResetPower();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDestroy()
    {
        base.OnDestroy();

        // Destroys the instances created in OnEnable so they don't outlive this switch.
        UnityEngine.Object.Destroy(_bellMat);
        UnityEngine.Object.Destroy(_powerImageMat);

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool TriggerEnterExtraCheck(Collider other)
    {
        // Passes when other is null (the bounds-check path) or is the player, the body part exists
        // and is not dead, hands are not yet synced, and the child at that path is inactive. That
        // child must exist under this switch.
        return (other == null || other.transform == Level.Player.transform) && Level.Player.bodyPart != null &&
               !Level.Player.bodyPart.colliderOnDeath && !_syncPlayerHand && transform.Find("RootGlow/kao_sword_skelton_01/root/body/hand_r/additionalHandR/Bow").gameObject.activeInHierarchy == false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        // in case it is called by bounds check, need to check everything again
        if (!TriggerEnterExtraCheck(null))
        {
            return;
        }

        // Turns the glow on before syncing hands. Update then shows bellGlowPlayerOn.
        BellGlow = true;

        BellSyncPlayerHand();
        // Registers this switch as the one the player's grab point uses.
        Level.Player.grabSwitchPoint.currPlayerPullSwitch = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        // Clearing the sync lets the next entry compute targets again. IK offsets reset and the
        // grab point stops pointing here.
        SyncPlayerHand = false;
        Level.Player.IKOffsetReset();
        Level.Player.grabSwitchPoint.currPlayerPullSwitch = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TryGetSceneRefBlackboardOwner()
    {
        // When the lookup fails, the name stays set, so a later call can try again.
        if (string.IsNullOrEmpty(blackboardOwnerSceneRef))
        {
            return;
        }

        GameObject reference = GameObjectSceneReferences.GetGameObjectRef(blackboardOwnerSceneRef);
        if (reference != null)
        {
            blackboardOwner = reference.GetComponent<NodeCanvas.Framework.Blackboard>();

            //If we used scene reference, then that means the pull switch is in runtime
            //If we don't clear the scene ref it will keep looking for it in its OnEnable and keep changing it
            // - Try and Get reference one time only as it is never gonna be spawned again during runtime
            blackboardOwnerSceneRef = string.Empty;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PushIn(float inPercent)
    {
        // Once at the cap, pushes add nothing and start no fill animation.
        if (ReachMaxPower)
        {
            return;
        }

        float percent = inPercent / 100;
        float pressPower = maxPushPower * percent;

        // Clamped to the cap. Power 50 plus a 20 push with MaxPower 60 stores 60, which makes
        // ReachMaxPower true.
        Power = Mathf.Min(Power + pressPower, MaxPower);

        if (Level.Player.bodyPart != null)
        {
            Level.Player.bodyPart.CutOff(0.5f, 0.01f, 0.5f, true, true);
        }

        Tools.Rumble(this, RumbleType.BellPush);

        // Runs on Level's coroutine runner rather than on this component.
        Level.Instance.StartCoroutine(co_FillImg(inPercent));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowPullPreFill(float inPercent)
    {
        // Divides the raw value by the cap with no zero guard; 30 with a cap of 60 shows 0.5.
        float percent = inPercent / (segmentPower * totalSegment);
        _powerImageMat.SetFloat("_PreFillAmount", percent);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemovePreFill()
    {
        _powerImageMat.SetFloat("_PreFillAmount", 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetPower()
    {
        // Goes through the setter, then clears the meter fill.
        Power = 0f;
        _powerImageMat.SetFloat("_FillAmount", 0);
    }

    // Update is called once per frame
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
        base.Update();

        // Drops the hand sync when the body part is gone, the player is dead or the player object
        // is inactive. A missing body part also makes the collider solid.
        if (_status != TriggerStatus.FullyExit)
        {
            if (Level.Player.bodyPart == null)
            {
                _status = TriggerStatus.FullyExit;
                GetComponent<Collider>().isTrigger = false;
                SyncPlayerHand = false;
            }
            else if (Level.Player.bodyPart.colliderOnDeath)
            {
                SyncPlayerHand = false;
            }
            else if (_playerGameObject.activeInHierarchy == false)
            {
                SyncPlayerHand = false;
            }
        }


        if (_godrayScript == null && godray != null)
        {
            godray.SetActive(false);
        }

        // Clears the body part's _arrowDidPush flag every frame while hands are synced.
        if (_syncPlayerHand && Level.Player.bodyPart != null)
        {
            Level.Player.bodyPart._arrowDidPush = false;
        }

        // Fades toward bellGlowNormal's RGB while keeping the current alpha. The factor uses
        // fixedDeltaTime.
        if (!_bellGlow)
        {
            Color currentGlow = _bellMat.GetColor("_EmissionColor");
            Color toGlow = new Color(bellGlowNormal.r, bellGlowNormal.g, bellGlowNormal.b, currentGlow.a);

            Color currentEmission = Color.Lerp(currentGlow, toGlow, Time.fixedDeltaTime * bellGlowFadeSpeed);
            _bellMat.SetColor("_EmissionColor", currentEmission);
        }


        // Exact colour equality: the bell is visible only while its emission differs from
        // bellGlowNormal.
        if (_bellMat.GetColor("_EmissionColor") == bellGlowNormal)
        {
            bellRenderer.enabled = false;
        }
        else
        {
            bellRenderer.enabled = true;
        }

        // Exact equality with the segment-finished colour picks the brighter light intensity.
        if (_powerImageMat.GetColor("_EmissionColor") == powerGlowSegmentFinished) //Below Finished power
        {
            pullswitchLight.intensity = pullswitchLightSegmentFinishIntensity;
        }
        else
        {
            pullswitchLight.intensity = pullswitchLightIntensity;
        }

        if (_segmentGlow && _powerImageMat != null)
        {
            Color currentPower = _powerImageMat.GetColor("_EmissionColor");
            Color currentSegmentColor = powerGlowSegmentFinished;
            Color targetSegmentColor = powerGlowNormal;
            // The last segment uses powerFinished both as the fade colour and as the value
            // compared below.
            if (_segmentGlowCount == totalSegment - 1)
            {
                currentSegmentColor = powerFinished;
                targetSegmentColor = powerFinished;
            }
            // Fades toward powerGlowSegmentFinished, or powerFinished on the last segment, by
            // deltaTime * powerGlowFadeSpeed each frame.
            Color currentEmission = Color.Lerp(currentPower, currentSegmentColor, Time.deltaTime * powerGlowFadeSpeed);

            _powerImageMat.SetColor("_EmissionColor", currentEmission);

            // The glow stops only when the truncated RGB components equal powerFinished's.
            if ((int)currentEmission.r == (int)powerFinished.r && (int)currentEmission.g == (int)powerFinished.g && (int)currentEmission.b == (int)powerFinished.b)
            {
                _segmentGlow = false;
            }
        }

        if (_power > 0 && !ReachMaxPower)
        {
            // Subtracts the smaller of the frame's drain and the remaining power, so power never
            // goes negative.
            _power -= (Time.deltaTime * PowerReduceSpeed) >= _power ? _power : (Time.deltaTime * PowerReduceSpeed);

            if (_power <= 0f)
            {
                if (_powerImageMat != null)
                {
                    // Takes one fade step toward the normal glow on the frame power hits zero.
                    Color currentPower = _powerImageMat.GetColor("_EmissionColor");
                    Color toPower = powerGlowNormal;

                    Color currentEmission = Color.Lerp(currentPower, toPower, Time.deltaTime * PowerFinishedFadeSpeed);

                    _powerImageMat.SetColor("_EmissionColor", currentEmission);
                }

                _power = 0f;
            }

            if (powerImage != null)
            {
                // Meter fill is power over the cap; 12 of 60 gives 0.2.
                float percent = _power.ConvertTo<float>() / (segmentPower * totalSegment).ConvertTo<float>();
                _powerImageMat.SetFloat("_FillAmount", percent);
            }
        }

        // This unconditional write sets the bell emission to one of the two colours every frame.
        // The next frame's fade and equality test start from that value.
        _bellMat.SetColor("_EmissionColor", _bellGlow ? bellGlowPlayerOn : bellGlowNormal);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartLoopingLocationSound()
    {
        // Skips starting another loop while the last one reports it is still playing.
        if (_locationLoopingSound != null && _locationLoopingSound.SoundPlayed)
        {
            return;
        }

        // Plays at the main camera's transform, not at this switch.
        _locationLoopingSound = MasterAudio.PlaySound3DAtTransform(LocationLoopingSound, Camera.main.transform);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StopLoopingLocationSound()
    {
        // Stops the group on the same camera transform it was started on.
        MasterAudio.StopSoundGroupOfTransform(Camera.main.transform, LocationLoopingSound);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SmokeAttachDisable()
    {
        PullSwitch pullSwitch = this;
        // Deferred to Level's run-once actions. _smokeAttachPoint must be set by the time the
        // action runs.
        Level.Instance.AddRunOnceAction(() =>
        {
            pullSwitch._smokeAttachPoint.Disable();
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BellSyncPlayerHand()
    {
        if (!_syncPlayerHand)
        {
            _syncPlayerHand = true;

            // Each target is a fixed world-space offset from the camera look-at transform's
            // position.
            leftHandLocal = new Vector3(pullSwitchCameraLookAtPositionTrans.position.x - 0.3346199f,
                pullSwitchCameraLookAtPositionTrans.position.y - 0.1858f,
                pullSwitchCameraLookAtPositionTrans.position.z + 0.1056f);

            rightFootLocal = new Vector3(pullSwitchCameraLookAtPositionTrans.position.x + 0.14f,
                pullSwitchCameraLookAtPositionTrans.position.y,
                pullSwitchCameraLookAtPositionTrans.position.z - 0.094f);

            leftFootLocal = new Vector3(pullSwitchCameraLookAtPositionTrans.position.x - 0.145f,
                pullSwitchCameraLookAtPositionTrans.position.y,
                pullSwitchCameraLookAtPositionTrans.position.z - 0.221f);

            // The body target takes x and z from this switch and y from the look-at transform.
            playerLocal = new Vector3(transform.position.x,
                pullSwitchCameraLookAtPositionTrans.position.y,
                transform.position.z);

            const float Addition = 0.25f;

            // Shifts all four targets 0.25 toward negative world z.
            leftHandLocal.z -= Addition;
            rightFootLocal.z -= Addition;
            leftFootLocal.z -= Addition;
            playerLocal.z -= Addition;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrawGizmos()
    {
        // Draws the synced targets as world-space points, only while hands are synced.
        if (_syncPlayerHand)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(leftHandLocal, 0.0125f);
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(rightFootLocal, 0.0125f);
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(leftFootLocal, 0.0125f);
            Gizmos.color = Color.white;
            Gizmos.DrawLine(leftHandLocal, rightFootLocal);
            Gizmos.DrawLine(leftFootLocal, playerLocal);
        }
    }
}
