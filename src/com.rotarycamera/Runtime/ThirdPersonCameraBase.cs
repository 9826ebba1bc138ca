/*
 * Holds the tuning settings and live state of a third-person camera as a Unity component. It has
 * no methods: its members are fields, constants, read-only properties and the small nested
 * CameraControl class. Public fields without NonSerialized are saved with the scene and edited in
 * the inspector, such as sensitivities, clamp angles, raycast distances, layer masks and animation
 * curves. Fields marked NonSerialized, and the Dictionary and delegate fields, which Unity does
 * not serialize, start empty, null or zero after each load. callbackControllers maps an int key to
 * a CameraControl holding a priority, a callback and an additive flag, and currentPriority,
 * idCount and the static controllerId are kept alongside it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using InControl;
using static MUtility;
using TalneRex.Camera;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TPCamera
{
	public class ThirdPersonCameraBase : MonoBehaviour
	{
		[Tooltip("When false the camera logic still runs to figure out position but the position won't be applied.")]
		public bool applyToTransform;
		[Tooltip("When toggled the default camera values will be set override any current controller.")]
		public bool forceDefault;
		[Tooltip("The GameObject name that has the Defaults for the camera. Should be in the scene, this will check each time a level is loaded.")]
		public string defaultSceneReference;
		/// <summary>
		/// NonSerialized keeps Unity from saving this reference, so after every load it is null
		/// until runtime code assigns it. HideInInspector keeps it out of the inspector as well.
		/// </summary>
		[NonSerialized, HideInInspector]
		public ThirdPersonCameraController defaulttpcc;

		/// <summary>
		/// idCount starts at 1, one above this value, so its starting value never equals
		/// unassignedId.
		/// </summary>
		public const int unassignedId = 0;
		public ThirdPersonCameraMode currentMode;
		public int idCount = 1;
		/// <summary>
		/// Static, so one value is shared by every instance of the component. ControllerId only
		/// reads it, but the field itself is public and can still be written directly.
		/// </summary>
		public static int controllerId;
		public static int ControllerId
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return controllerId; }
		}

		/// <summary>
		/// The Camera property returns this field as is, with no null check, so it is null until a
		/// camera is assigned in the inspector or in code.
		/// </summary>
		public Camera _camera;
		public Camera Camera
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return _camera; }
		}

		/// <summary>
		/// Unity does not serialize Dictionary fields, so this starts empty on every load and holds
		/// only entries added at runtime. Under standard Dictionary rules, Add with a key already
		/// present throws, while writing through the indexer replaces the existing entry.
		/// </summary>
		public Dictionary<int, CameraControl> callbackControllers = new Dictionary<int, CameraControl>();
		/// <summary>
		/// Not marked Serializable, and its Action field could not be saved by Unity anyway, so
		/// CameraControl entries exist only in memory at runtime.
		/// </summary>
		public class CameraControl
		{
			public int priority;
			public Action callback;
			public bool additive;
		}

		/// <summary>
		/// Being const, the value 4 is fixed at compile time and cannot be tuned per instance in
		/// the inspector.
		/// </summary>
		public const int raycastAmount = 4;
		public Transform cameraToLocation;
		public Transform CameraToLocation
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return cameraToLocation; }
		}

		public Transform cameraRaycastTarget;
		public Transform cameraRaycastStart;

		/// <summary>
		/// currentPriority has no initializer, so a newly added component starts it at 0 rather
		/// than at this value of -1.
		/// </summary>
		public const int unassignedPriority = -1;
		public int currentPriority;

		public int GetPriority
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return currentPriority; }
		}

		public Transform lookAtPOI;

		public Transform offsetRoot;
		public Vector3 raycastCollisionCheckStart;
		public CapsuleCollider playerCol;
		public Player player;
		public Transform oldRoot;

		public bool triggerCallback;
		public CameraEffectsManager cameraEffectsManager;

		public int suggestedPositionId;
		public int suggestedUpId;
		public Vector3 suggestedPosition;
		public Vector3 suggestedUp;

		public float resetTimer;

		public bool resettingCamera;

		/// <summary>
		/// Initialized to an empty array, so code that loops over it on a new component sees zero
		/// items instead of null.
		/// </summary>
		public Collider[] hidePlayerColliders = new Collider[0];

		/// <summary>
		/// A delegate is not serialized, so this is null until something subscribes at runtime.
		/// </summary>
		public Action onControlChange;


		//Inputs
		[Header("Inputs")]
		[Tooltip("Overall Sensitivity Multiplier for Joystick and Mouse. This value is changed during gameplay")]
		public float sensitivityMultiplier = 1;
		[Tooltip("Camera control sensitivity.")]
		public float horizontalViewSensitivity;
		public float verticalViewSensitivity;

		[Tooltip("Invert the camera control Vertical movement.")]
		public bool invertVertical;
		[Tooltip("Invert the camera control Vertical movement.")]
		public bool invertHorizontal;

		[Tooltip("Lock the camera so the player can't move it.")]
		public bool lockUserControl;

		[Header("Controller Movement")]
		public float controllerAccelTime;
		public float _curControllerAccelTime;
		public AnimationCurve controllerViewRemapCurve;


		public float cinematicSideOffsetScale;
		public bool useCinematicSideOffset;

		public float shakeIntensityScale = 1;

		public bool ignorePauseAndTimescale;
		[Tooltip("If true the camera behaviour will divide delta time by timescale to speed up motion as time slows down.")]
		public bool adjustToTimeDialation;

		[Header("Turn Speed Clamp")]
		public float yAxisTurnClamp;
		public float xAxisTurnClamp;

		[Header("Camera Reset")]
		public float resetTime;

		[Header("Limits Rotation Y Axis")]
		[Tooltip("The distance we raycast to check for walls to push the camera away from")]
		public float pushYCheckDistance;
		public float stopYCameraAngle;
		public float pushYAngle;
		public LayerMask pushYHitLayers;

		[Header("Limits Rotation X Axis")]
		[Tooltip("The distance we raycast to check for collision to push the camera away from")]
		public float pushXCheckDistance;
		public float stopXCameraAngle;
		public float pushXAngle;
		public LayerMask pushXHitLayers;

		[Header("Falling")]
		public float willBeFallDistance = 10;
		public float willBeFallMultiplier = 5;
		public float willBeFallPlayerSpeed = 40;

		[Header("Smoothing")]
		public CameraRootFollower cameraRootFollower;


		[Header("Auto Adjust Camera")]
		public float maxAngleThreshold = 10;

		public float moveTowardsResetTime;

		public float minMoveSpeed;
		public float autoBlendDownSpeed;

		public float suggestedPositionRotationSpeedNoUserControl;
		public float suggestedPositionRotationThreshold;
		public float suggestedPositionRotationSpeed;
		public float suggestedPositionLerpSpeed;

		public float suggestedPositionRotationThresholdHigh;
		public float suggestedPositionRotationSpeedHigh;
		public float suggestedPositionLerpSpeedHigh;

		public bool closeToPullSwitch;
		public bool setHighSuggestedPosition;

		public float pointOfInterestRotationSpeed;
		public float lockOnTargetRotationSpeed;

		public float resetRotationSpeed;

		[Space]
		public float angleRaycastCheckHeight;
		public float frontAngleRaycastCheckDistance;
		public float frontAngleRaycastCheckHeight;
		public float frontAngleRaycastOffset;

		public float angleRaycastCheckDistance;

		public float playerSpeedMaxForX;
		public float playerSpeedMaxForY;

		public float cameraLookAngleCompareUp;
		public float cameraLookAngleCompareDown;

		public LineOfSight playerEnemyLineOfSight;
		public LineOfSight playerObjLineOfSight;
		public LineOfSight playerGroundLineOfSight;

		public AnimationCurve pushRotCurve;

		public AnimationCurve pushXDistanceCurve;
		public float pushXDistanceReduceClamp;
		public float pushXMinClamp;

		public AnimationCurve pushXAngleCurve;

		public AnimationCurve stopXCameraAngleCurve;
		public bool useStopCameraFromCollisionX;

		public bool onlyPushDuringFall;

		public AnimationCurve pushYDistanceCurve;
		public AnimationCurve pushYAngleCurve;
		public AnimationCurve stopYCameraAngleCurve;
		public bool useStopCameraFromCollisionY;

		public AnimationCurve distanceScaleBasedOnXRotation;
		public AnimationCurve sideOffsetScaleBasedOnXRotation;
		public AnimationCurve fovBasedOnXRotation;
		/// <summary>
		/// Field initializers such as this 1 apply only when the component is first added or reset.
		/// After that, the value saved in the scene or prefab wins, so changing an initializer does
		/// not update instances that already exist.
		/// </summary>
		public float distanceScaleDistance = 1;
		public float overallDistanceScale = 1;
		public float distanceScaleHeightOffset;
		public float minXAngleBlendToDefaultOnDistanceScale;

		public bool disableSuggestedPositionCameraFacingOffset;

		[Header("Raycasting")]
		public float raycastRadius;
		public float headHeightFromCenter;

		public float pushRot = 1f;
		public float limitMovementDivider = 200f;

		public float maxSnowDepth = 0.25f;

		public Vector3 checkStartOffset;

		public float autoDisableRenderersDistance;

		[Header("Debug")]
		[Tooltip("Debug Logging useful for seeing what is controlling the camera.")]
		public bool logAddAndRemoveControl;

		public Transform userControlObj_y;
		public Transform userControlObj_x;
		public Transform userControlLookAtObj;
		public Vector3 userControlLookAtOffset;

		public Transform userControlRoot;

		public bool negYLimitHit;
		public bool posYLimitHit;
		public bool negXLimitHit;
		public bool posXLimitHit;

		public Controls controls;

		public float _distance;
		public float _heightOffset;
		public float _sideOffset;
		public float _scaleSpeed;
		public float _scaleSpeedScalable;


		public float _deltaTime;

		public Transform cameraGOsRoot;

		public Vector3 offsetLocalPosition;
		public Vector3 offsetPosition;
		public Vector3 offsetRotation;

		public int lastOffsetRootId;
		public Vector3 offsetRootAmount;

		public Vector3 _exactInLocalOffset;


		/// <summary>
		/// A new list is created for each instance, and because it is NonSerialized it is also
		/// empty after each load rather than null.
		/// </summary>
		[NonSerialized]
		public List<CameraValueTransform> cvTransforms = new List<CameraValueTransform>();
		/// <summary>
		/// This field and the other NonSerialized CameraValue fields below it have no initializer,
		/// so each is null after a load until runtime code assigns it.
		/// </summary>
		[NonSerialized, HideInInspector]
		public CameraValueTransform TargetTransform;
		[NonSerialized, HideInInspector]
		public CameraValueTransform Root;
		[NonSerialized, HideInInspector]
		public CameraValueTransform PointOfInterest;
		[NonSerialized, HideInInspector]
		public CameraValueTransform ResetTarget;

		public List<CameraValueFloat> cvFloats = new List<CameraValueFloat>();
		[NonSerialized, HideInInspector]
		public CameraValueFloat SideOffset;
		[NonSerialized, HideInInspector]
		public CameraValueFloat SideOffsetSpeed;
		[NonSerialized, HideInInspector]
		public CameraValueFloat Distance;
		[NonSerialized, HideInInspector]
		public CameraValueFloat Fov;
		[NonSerialized, HideInInspector]
		public CameraValueFloat HeightOffset;
		[NonSerialized, HideInInspector]
		public CameraValueFloat TransitionSpeed;
		[NonSerialized, HideInInspector]
		public CameraValueFloat ZRotation;
		[NonSerialized, HideInInspector]
		public CameraValueFloat SuggestedPositionRoatationSpeed;
		[NonSerialized, HideInInspector]
		public CameraValueFloat ClampRotationAroundXMin;
		[NonSerialized, HideInInspector]
		public CameraValueFloat ClampRotationAroundXMax;
		[NonSerialized, HideInInspector]
		public CameraValueFloat YRotationalClamp;
		[NonSerialized, HideInInspector]
		public CameraValueFloat SmoothTime;
		[NonSerialized, HideInInspector]
		public CameraValueFloat ExactInFadeOutTime;
		[NonSerialized, HideInInspector]
		public CameraValueFloat CollisionDetectionRadius;

		public List<CameraValueBool> cvBools = new List<CameraValueBool>();
		[NonSerialized, HideInInspector]
		public CameraValueBool UseManualPOI;
		[NonSerialized, HideInInspector]
		public CameraValueBool UseLimiters;
		[NonSerialized, HideInInspector]
		public CameraValueBool ClampRotationAroundY;
		[NonSerialized, HideInInspector]
		public CameraValueBool UseLookAt;
		[NonSerialized, HideInInspector]
		public CameraValueBool SuggestCameraYUp;
		[NonSerialized, HideInInspector]
		public CameraValueBool UseCollisionTesting;
		[NonSerialized, HideInInspector]
		public CameraValueBool UseSideOffset;

		[NonSerialized, HideInInspector]
		public CameraValueBool AllowUserControlRootChange;
		[NonSerialized, HideInInspector]
		public CameraValueBool UserControlRootChangeToTarget;
		[NonSerialized, HideInInspector]
		public CameraValueBool MatchUserControlToTarget;
		[NonSerialized, HideInInspector]
		public CameraValueBool MatchUserControlToRoot;
		[NonSerialized, HideInInspector]
		public CameraValueBool UserControlUsesLocalXAndZ;

		[NonSerialized, HideInInspector]
		public CameraValueBool ExactTargetTransform;
		[NonSerialized, HideInInspector]
		public CameraValueBool ClimbClamp;

		[NonSerialized, HideInInspector]
		public CameraValueBool ScaleDistanceBasedOnXRotation;
		[NonSerialized, HideInInspector]
		public CameraValueBool FadeOutExactIn;
		[NonSerialized, HideInInspector]
		public CameraValueBool AllowUserControl;

		[NonSerialized, HideInInspector]
		public CameraValueMask HitLayers;

		/// <summary>
		/// Has no initializer and is not saved, so the curve is null until assigned at runtime.
		/// </summary>
		[NonSerialized, HideInInspector]
		public AnimationCurve ExactInCurve;
		/// <summary>
		/// NonSerialized, so it is 0 after each load whatever value it held before.
		/// </summary>
		[NonSerialized, HideInInspector]
		public float ExactInTimer;

		public int fovIndex;
		public CameraEffectsManager.CameraValues fovValues;
	}
}
