/*
 * Lets the player pull a tethered object and fire it. Entering the trigger starts a pull: the
 * player is steered at this object, combat input is held off, the axe animation layer takes over,
 * IK is enabled, and the capsule grows to triggerPullRadius. The pull ends on exit, when
 * OnTriggerHit is called, or, with time dilation, after the hold time, and EndPushPull reverses
 * each setting. _inPushPullWithThis marks an active pull: Update reads it each frame to keep the
 * radius, slow motion, stamina burn and haptics in step, and OnDisable uses it to undo a pull left
 * open.
 */
using TalneRex;
using TalneRex.Data;
using TalneRex.Generics;
using RootMotion.FinalIK;
using UnityEngine;
using TalneRex.Manager;
using System.Runtime.CompilerServices;

public class TriggerPullableTetheredObject : TriggerPushPullObject
{
	/// <summary>
	/// triggerDefaultRadius is the radius whenever no pull is active; both Update and EndPushPull
	/// restore it.
	/// </summary>
	[Header("Player Distance")]
	[Tooltip("How big is the trigger when this is sitting idle, the Player has to enter the trigger for them to interact with it.")]
	public float triggerDefaultRadius = 4;

	[Tooltip("The Capsule Collider that is around the thing you pull, this radius will get changed dynamically when you start push pull")]
	public CapsuleCollider capsuleCollider;

	[Tooltip("How big the trigger becomes when the player starts pulling, This needs to be larger than the Player Force Move Forward Distance")]
	public float triggerPullRadius = 30;

	[Header("Projectile")]
	[Tooltip("A reference to the projectile")]
	public MeleeAttackReturnProjectileSpawner meleeAttackReturnProjectileSpawner;

	[Header("Aiming")]
	[Tooltip("Moving the view will move the player")]
	public bool aimWithView = false;

	public float aimWithViewLerpSpeed = 90f;

	[Tooltip("The min angle the player can aim")]
	public float minXAngleOnMinPullback = -45;

	[Tooltip("The max angle the player can aim")]
	public float maxXAngleOnMaxPullback = 45;

	[Tooltip("A transform that get rotated with aim, so you can put the aim particle as a child of this.")]
	public Transform angleAimGuide;

	[Tooltip("If true time will slwo down while aiming")]
	public bool useTimeDilation = false;

	[Tooltip("How much time slows")]
	public float timeDilationTimescale = .5f;

	/// <summary>
	/// Stamina drained per real second of slow-motion aiming: 10 at 60 fps is about 0.17 a frame.
	/// </summary>
	public float slowMotionStaminaBurn = 10;

	[Tooltip("The lowest local position of the lock on target when aiming down")]
	public Vector3 minLockOnTargetPosition;

	[Tooltip("The highest local position of the lock on target when aiming up")]
	public Vector3 maxLockOnTargetPosition;

	[Header("IK Setup")]
	[Tooltip("The IK this uses.")]
	public CCDIK targetCCDIK;

	[Tooltip("How the left hand moves to the pull position")]
	public EffectorCurve leftHandTargetEffectorCurve;

	[Tooltip("The left hand pull position, relative to the player.")]
	public Vector3 leftHandTargetLocalPosition;

	[Tooltip("How the right hand moves to the pull position")]
	public EffectorCurve rightHandTargetEffectorCurve;

	[Tooltip("The right hand pull position, relative to the player.")]
	public Vector3 rightHandTargetLocalPosition;

	[Tooltip("Where the object is IK'ing to. This is relative to the player.")]
	public Vector3 tetheredTargetPlayerLocalPosition;

	public Transform pullHeightTarget;

	[Tooltip("This determines how far underground the object will start and be pulled from. If 2.0, place the object on the surface, like normal, it will submerge itself on awake, and the player can pull it from the ground 2.0 meters.")]
	public float maxPullHeight = 2;

	[Tooltip("When the player is pull the IK object what is its position weight.")]
	public float maxPositionWeight = .2f;

	[Tooltip("The min distance from the object the player can be, this also determines at what distance the object is fully submerged.")]
	public float minPlayerLeashDistance = 4f;

	[Tooltip("The max distance from the object the player can be, this also determines at what distance the object is fully out of the ground.")]
	public float maxPlayerLeashDistance = 11f;

	[Tooltip("If the player happens to move further out than the Max Player Leash Distance, at this distance we force move the player back closer to the object.")]
	public float playerForceMoveForwardDistance = 20;

	[Tooltip("When the player distance from the object is further than Player Force Move Forward Distance, how fast do we move them forward. 0-1")]
	public float pushForwardOutOfRangeSpeed = .2f;

	[Tooltip("X = distance, Y = the max speed clamp -1-0, fade the lowest speed higher, this makes it harder to move fast in reverse.")]
	public AnimationCurve pullbackBackSpeedReverseClamp;

	public AnimationCurve pullbackBackSpeedForwardClamp;

	[Header("Sounds/FX")]
	public PoolNames.MasterAudioSound onReleaseSound;
	public PoolNames.PoolManagerObj onReleaseFX;

	[Header("Behaviour")]
	public bool resetParentPuzzleDamageableObjectOnFired = false;
	public bool despawnOnFired = false;

	public float sackRefillTime = 3;

	/// <summary>
	/// Only counted with useTimeDilation, and reaching it fires the shot by itself.
	/// </summary>
	[Tooltip("The amount of time the player has to aim for the shot to actually happen, so the player doesn't just click and let go by accident.")]
	public float minTimeRequiredToShoot = 3;

	public VibrationManager.TriggerEffectParams hapticTrigger;

	public Vector3 _startPosition;

	public bool _inPushPullWithThis;
	/// <summary>
	/// Seconds held in the current pull; reset at both start and end.
	/// </summary>
	public float _holdTimer;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnEnable()
	{
		if (capsuleCollider == null)
			capsuleCollider = GetComponent<CapsuleCollider>();

		_startPosition = transform.position;
		// Runs one Update at once so the capsule radius and the pull-height target are right on
		// the first frame.
		Update();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnDisable()
	{
		base.OnDisable();
		// A pull cut short by disabling restores combat input, camera follow, aim lock and
		// vibration here, and zeroes the camera look vector.
		if (_inPushPullWithThis)
		{
			_inPushPullWithThis = false;
			InputControlManager.instance.SetInputAllowed(InputControlManager.PlayerInputAllowed.Combat, true);
			SingletonManager.Get<CameraManager>().activeCamera.unlockFollowTarget = false;
			MelleBooster.aimLocked = false;
			SingletonManager.Get<VibrationManager>().ResetAll();
			SingletonManager.Get<CameraManager>().lookVector = new Vector2();
		}
	}

	// The player's combat while pulling: held off until the pull ends, as OnDisable lets it back.
	public void EnableCat(bool inEnable)
	{
		InputControlManager.instance.SetInputAllowed(InputControlManager.PlayerInputAllowed.Combat, inEnable);
	}

	// The player's trigger reached the object: any pull on it ends there.
	public void OnTriggerHit(Player inPlayer)
	{
		EndPushPull(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		base.EnterTriggerAction();
		// Entering starts the pull straight away, after the base lock-on.
		StartPushPull();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		base.ExitTriggerAction();
		// Leaving ends the pull as not released, so the return animation plays.
		EndPushPull(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void StartPushPull()
	{
		_inPushPullWithThis = true;
		_holdTimer = 0;
		MelleBooster.aimLocked = true;
		PlayerController player = PlayerController.Instance;
		// While the pull lasts, the motor turns with and moves toward this transform.
		player.cMotor.rotateWithTrigger = transform;
		SingletonManager.Get<CameraManager>().activeCamera.unlockFollowTarget = true;
		player.cMotor.movementControl = CharacterMotor.MovementControl.Target;
		player.cMotor.movementTarget = this.transform;
		player.cMotor.headLookingWithBody = false;
		targetCCDIK.enabled = true;
		Animator playerAnimator = player.GetComponentInChildren<Animator>();
		// Blends over 0.5 s into the two-weapon draw.
		playerAnimator.CrossFade(PlayerParameters.Instance.unsheathBothMeleeAnimHash, .5f);

		playerAnimator.SetBool(PlayerParameters.Instance.sheatheAfterHitUnsheathAnimHash, false);

		// Default layer off, axe layer on; EndPushPull swaps the weights back.
		playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex(player.DefaultLayerName), 0);
		playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex(player.AxeLayerName), 1);
		MeleeAttackReturnProjectileSpawner projectile = meleeAttackReturnProjectileSpawner;
		// The spawner's OnEnable is called directly, running its enable logic without toggling the
		// component.
		projectile.OnEnable();

		EnableCat(false);

		// Grown so the player can back away from the object without leaving the trigger and ending
		// the pull.
		capsuleCollider.radius = triggerPullRadius;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EndPushPull(bool inWasReleased)
	{
		// Exit, a hit and the timer can each call this; the flag makes only the first call take
		// effect.
		if (!_inPushPullWithThis)
			return;

		_inPushPullWithThis = false;

		targetCCDIK.enabled = false;

		EnableCat(true);

		PlayerController player = PlayerController.Instance;

		player.cMotor.rotateWithTrigger = null;
		player.cMotor.movementControl = CharacterMotor.MovementControl.Manual;
		player.cMotor.movementTarget = null;
		player.cMotor.headLookingWithBody = true;

		SingletonManager.Get<CameraManager>().activeCamera.unlockFollowTarget = false;
		MelleBooster.aimLocked = false;
		SingletonManager.Get<VibrationManager>().ResetAll();

		Animator playerAnimator = player.GetComponentInChildren<Animator>();
		// Released pulls play the shoot animation, and the rest play the return animation.
		if (inWasReleased)
			playerAnimator.PlayStateAnimationIfWeaponExists(PlayerParameters.Instance.projectileShootAnimHash);
		else
			playerAnimator.PlayStateAnimationIfWeaponExists(PlayerParameters.Instance.projectileReturnAnimHash);

		playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex(player.DefaultLayerName), 1);
		playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex(player.AxeLayerName), 0);
		playerAnimator.SetBool(PlayerParameters.Instance.sheatheAfterHitUnsheathAnimHash, true);
		playerAnimator.SetBool(PlayerParameters.Instance.sheatheAfterHitUnsheathAnimHash, false);

		// When this flag is set, the parent must carry a PuzzleDamageableObject.
		if (resetParentPuzzleDamageableObjectOnFired)
			transform.parent.GetComponent<PuzzleDamageableObject>().ResetColliders();

		// Despawning hides this object, and the capsule's object is then hidden as well below.
		if (despawnOnFired)
			gameObject.SetActive(false);

		capsuleCollider.radius = triggerDefaultRadius;
		capsuleCollider.gameObject.SetActive(!despawnOnFired);

		_holdTimer = 0;

		// Invoked on every ended pull, released or not, when Inspector listeners exist;
		// GetPersistentEventCount does not count listeners added only from code.
		if (onReleaseEvent.GetPersistentEventCount() > 0)
			onReleaseEvent.Invoke();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Update()
	{
		PlayerController player = PlayerController.Instance;
		// While aiming with the view, the player's lock-on marker is parented under this object's
		// lockOnTarget, keeping its world position, and the motor is steered here again each
		// frame.
		if (aimWithView && _inPushPullWithThis)
		{
			Vector3 target = player.lockOnTarget.transform.position;
			player.lockOnTarget.transform.parent = lockOnTarget;
			player.lockOnTarget.transform.position = target;

			player.cMotor.movementControl = CharacterMotor.MovementControl.Target;
			player.cMotor.movementTarget = this.transform;
		}
		if(_inPushPullWithThis)
		{
			if (useTimeDilation)
			{
				// Counted in scaled time (Time.deltaTime), while the stamina burn below uses
				// unscaled time.
				_holdTimer += Time.deltaTime;
				// For example, with minTimeRequiredToShoot at 3, the shot fires by itself once the
				// counter reaches 3, and the pull ends as released.
				if (_holdTimer >= minTimeRequiredToShoot)
				{
					TalneRex.Achievements.AchievementManager.WriteAchievement(TalneRex.Achievements.AchievementManager.SLOW_MOTION);
					EndPushPull(true);
				}

				// Written on every frame of an aimed pull.
				Kernel.timeDilationScale = timeDilationTimescale;
				player.consumableAttributes.DepleteStat(slowMotionStaminaBurn * Time.unscaledDeltaTime);
				if (capsuleCollider.radius != triggerPullRadius)
					capsuleCollider.radius = triggerPullRadius;
			}
			else
			{
				if (capsuleCollider.radius != triggerPullRadius)
					capsuleCollider.radius = triggerPullRadius;
			}
			// Haptics are fed the unscaled frame time.
			SingletonManager.Get<VibrationManager>().HandleOneShot(hapticTrigger, Time.unscaledDeltaTime);
			// The trigger strength differs by pad: 0.01 on PS4 and 0.001 on the others.
			VibrationManager.QueueStaticEffect(1f, VibrationManager.CreateTrigger(VibrationManager.GetCustomTrigger("Wrecking Ball"), InputDeviceManager.Instance.isPS4 ? .01f : .001f));
		}
		else
		{
			// Outside a pull, the capsule shrinks back to triggerDefaultRadius, so the player must
			// come close again to start one.
			if (capsuleCollider.radius != triggerDefaultRadius)
				capsuleCollider.radius = triggerDefaultRadius;
		}

		// Runs every frame, whether a pull is active or not.
		pullHeightTarget.position = transform.position;
	}
}
