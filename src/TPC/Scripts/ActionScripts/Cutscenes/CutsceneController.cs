/*
 * Runs a player-triggered cutscene on top of the inherited effect loop. Play saves scene values
 * and locks down the HUD, input, camera angles and physics. ExecuteEvent is then called repeatedly
 * while _started is set: its first pass registers an additive FOV controller, and later passes
 * widen the FOV until `time` has elapsed. Stop, which ExecuteEvent also calls on completion,
 * restores the player, HUD and camera. OnDisable also calls Stop, and the `_enabled` flag decides
 * whether the restore work runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;
using TPCamera;
using DG.Tweening;

public class CutsceneController : EffectController {

	#region Fields

	[HeaderAttribute("On Trigger")]

	public bool playOnPlayerEnterTrigger = false;
	public bool playOnPlayerExitTrigger = false;
	/// <summary>
	/// When set, a trigger starts the cutscene only while both _started and _enabled are false;
	/// ResetController clears them so it can fire again.
	/// </summary>
	public bool triggerOneTime = false;

	[HeaderAttribute("On Play")]

	public bool getSceneValues;

	/// <summary>
	/// Sets player.isGod in Play; Stop clears it.
	/// </summary>
	public bool godMode;

	/// <summary>
	/// Play zeroes the player's movement input and speed animation once; nothing here re-enables
	/// it.
	/// </summary>
	public bool moveControlsDisabled;

	[Tooltip("If true the HUD will turn off upon start and back on after. If false the HUD will turn off but you have to turn it back on.")]
	public bool autoToggleHUD = true;

	/// <summary>
	/// Fades the HUD out in Play and sets _toggleHUD so that OnDisable fades it back in.
	/// </summary>
	public bool _manualHUDToggling = false;
	
	[HeaderAttribute("On Stop")]

	public bool setSceneValues;

	#region LookAt Bridge

	[HeaderAttribute("")]
	

	public ThirdPersonCameraController tpcc;
	public AlignToSpline alignToSpline;
	public CurvySpline spline;
	public LookAt[] lookAtComponents;
	public Transform lookAt;
	public FullscreenFade blackFade;
	public FullscreenFade whiteFade;
	public FullscreenFade logoFade;
	/// <summary>
	/// Searches the children, inactive ones included, on every access, so cache the result when it
	/// is used often.
	/// </summary>
	public CutsceneTimelineController timelineController { get { return GetComponentInChildren<CutsceneTimelineController>(true); } }

	public bool _moveControlsDisabled = false;
	#endregion

	#region PFN COPY

	public Transform _cFocusTransform;
	public float _cMaxBlur;
	public float _cBoostPoint;
	public float _cNearBoostAmount;
	public float _cFarBoostAmount;
	public float _cStartDistance;
	public float _cDensity;
	public float _cMask;
	public float _cTimeOfDay;
	public float _cTimeOfDaySmooth;
	public float _cWeatherIntensity;
	public bool _toggleHUD;

	public bool playerPostEffects = true;
	public float _cFrostCoverage;
	public float _cFov;

	public AlignToSpline _cAlignToSpline;
	#endregion

	#region PFT COPY


	public Timer _splinePosition;

	public Timer _focusPlane;
	public Timer _focusRange;
	public Timer _fStops;

	public Timer _startDistance;
	public Timer _density;
	public Timer _mask;
	public Timer _timeOfDay;
	public Timer _weatherIntensity;

	public Timer _frostCoverage;

	public Timer _timeScale;

	public Timer _bloomIntensity;
	public Timer _bloomThreshold;
	public Timer _bloomSampleDistance;
	public Timer _vignettePower;
	public Timer _fov;

	public CameraEffectsManager _cameraEffectsManager;
	public WeatherManager _weatherManager;
	public AzureSky_Controller _skyControl;

	#endregion

	public bool _enabled = false;
	public bool _sequenceWait;
	#endregion

	#region Timer

	/// <summary>
	/// Linear interpolation over a fixed duration. For example, Start(2, 0, 10) followed by
	/// Update(0.5) gives value 2.5; once the accumulated time reaches 2, Update returns true and
	/// clears _started. Mathf.Lerp clamps, so the value never passes _endValue.
	/// </summary>
	[System.Serializable]
	public class Timer {
		
		public float _timer;
		public float _time;
		public float _startValue;
		public float _endValue;

		public bool _started;

		public AlignToSpline alignToSpline;

		public float Start(float time, float startValue, float endValue) {
			_started = true;

			_timer = 0f;
			_time = time;
			_startValue = startValue;
			_endValue = endValue;

			return startValue;
		}

		/// <summary>
		/// Returns true when timer is up
		/// </summary>
		/// <param name="deltaTime"></param>
		/// <param name="value"></param>
		public bool Update(float deltaTime, out float value) {
			_timer += deltaTime;

			value = Mathf.Lerp(_startValue, _endValue, _timer / _time);

			if (_timer >= _time) {
				_started = false;
				
				return true;
			}

			return false;
		}
	}

	#endregion
	#region Default Values

	/// <summary>
	/// When getSceneValues is set, captures global time, time speed, post-process weight, frost
	/// amount and far fade distance into the _c fields before the cutscene alters them.
	/// </summary>
	public void SetDefaultVariables() {
		if (tpcc == null) tpcc = ThirdPersonCameraController.inst;
		// Trying to keep this as minimal as possible
		switch (getSceneValues)	{
			case true:
				_cTimeOfDay = 						WeatherManager.inst.globalTime;
				_cTimeOfDaySmooth = 				WeatherManager.inst.globalSpeed;
				_cWeatherIntensity =				CameraEffectsManager.Inst.postProcessVolume.weight;
				_cFrostCoverage = 					CameraEffectsManager.Inst.frost.frostAmount;
				_cFarBoostAmount =					NatureRendererManager.inst.farFadeStartDistanceLayer1;
				break;
		}
	}

	/// <summary>
	/// Only time of day and its speed are written back from the captured fields, and only when
	/// setSceneValues is set.
	/// </summary>
	public void GetDefaultVariables() {
		// Trying to keep this as minimal as possible
		switch (setSceneValues)	{
			case true:
				
				WeatherManager.inst.globalTime =	_cTimeOfDay;
				WeatherManager.inst.globalSpeed = 	_cTimeOfDaySmooth;
				
				break;
		}
	}

	// A line across the top of the screen, such as a boss's defeat.
	public static void TopText(string inText) {
		GenericOnScreenMessage.DisplayMessage(inText);
	}

	public void ApplySceneValues() {
		GetDefaultVariables();
	}

	/// <summary>
	/// True hands the third-person camera to external control; false releases it through the
	/// camera's own method.
	/// </summary>
	public void EnableCutsceneCameraMode(bool inEnable) {
		if (inEnable) {
			tpcc._externalControl = true;
		}
		else {
			tpcc.DisableK_ExternalControl();
		}
	}

	#endregion

	#region Initialization

	/// <summary>
	/// Captured values must be read before anything here changes the scene, so SetDefaultVariables
	/// runs first.
	/// </summary>
	public override void Play() {
		SetDefaultVariables();

        if(blackFade != null)
            blackFade.FadeIn(2f, Color.black);
		InventoryManager.inst.CloseInventoryScreen();
		if (tpcc == null) {
			tpcc = ThirdPersonCameraController.inst;
		}
		if (player == null) player = Player.Instance;
		if (_cameraEffectsManager == null) _cameraEffectsManager = CameraEffectsManager.Inst;

		if (alignToSpline == null) {
			alignToSpline = tpcc.GetComponent<AlignToSpline>();
		}

		// Depends on alignToSpline, which comes from the camera resolved above, so these lookups
		// must stay in this order.
		if (lookAt == null) {
			lookAt = alignToSpline.LookAtWorldPosition;
		}

		if(godMode) {
			if (player == null) player = Player.Instance;
			player.isGod = true;
		}

		if(_manualHUDToggling) {
			UI_HUD.inst.GetComponent<TransparentGroup>().FadeOutObject();

			_cameraEffectsManager.globalFog.excludeFarPixels = true;
			_toggleHUD = true;
		}

		// Runs after the manual block, so when both flags are set _toggleHUD ends false. The HUD
		// is then reactivated by Stop rather than faded in by OnDisable.
		if(autoToggleHUD) {
			UI_HUD hud = UI_HUD.inst;
			hud.gameObject.SetActive(false);
			_toggleHUD = false;
		}

		if (moveControlsDisabled) {
			player.moving = false;
			player.InputAxis = Vector2.zero;
			player.normalizedMoveVector = Vector3.zero;
			_moveControlsDisabled = true;

			player.Animator.SetFloat("Speed_f", 0f);
			
		}

		player.Animator.SetBool("InCutscene", true);

		EnableCutsceneCameraMode(true);
		ApplySceneValues();
		
        if (playerPostEffects) {
            tpcc.frost.frostAmount = 0f;
			tpcc.frost.vignetteIntensity = 0.5f;
        }
		player._ikController.EnableHeadIKTarget(false);

		// Other collision modes keep their current look-down limits.
		switch (tpcc._cameraCollisonMode) {

			case ThirdPersonCameraController.CollisionMode.DontMove:
				tpcc.minLookDownAngle = -70f;
				tpcc.maxLookDownAngle = 85.9f;
				break;
			case ThirdPersonCameraController.CollisionMode.CollisionMove:
				tpcc.minLookDownAngle = -7f;
				tpcc.maxLookDownAngle = 85.9f;
				break;
		}

		player._ignorePhysics = true;
	}

	// Plays the cutscene, as its trigger does, and calls inOnFinish once it has run its time.
	public void Play(System.Action<CutsceneController> inOnFinish) {
		// StartEffect runs before Play, as in the trigger handlers, and the coroutine then waits
		// on the _started flag.
		StartEffect();
		Play();
		StartCoroutine(CallbackOnFinish(inOnFinish));
	}

	public IEnumerator CallbackOnFinish(System.Action<CutsceneController> inOnFinish) {
		// Polls each frame and invokes the callback once _started becomes false.
		yield return new WaitWhile(() => _started);
		inOnFinish(this);
	}

	#endregion

	#region Default Variable Values

	/// <summary>
	/// Returns early when tpcc was never resolved, so disabling a cutscene that never played
	/// touches nothing.
	/// </summary>
	public void OnDisable() {
		if (tpcc == null) return;
		EnableCutsceneCameraMode(false);

		if (_toggleHUD) {
			UI_HUD.inst.GetComponent<TransparentGroup>().FadeInObject();
		}

		Stop();
	}

	#endregion

	#region Destruction

	public void Stop() {
		// This limit is reset on every call. The rest of the restore runs only after
		// ExecuteEvent's first pass has set _enabled.
		tpcc.maxLookDownAngle = 55f;

		if (_enabled) {
			player.Animator.SetBool("InCutscene", false);
			if (godMode) player.isGod = false;
			if (autoToggleHUD) UI_HUD.inst.gameObject.SetActive(true);
			
			player.GetComponent<CinematicSideOffset>().DisableSideOffsets();

			// A dead player still holding an object has it released.
			if (player.IsDead) {
				InteractionHandler hand = player.GetComponent<InteractionHandler>();
				GameObject heldObject = hand.heldObject;

				if (heldObject) {
					hand.ReleaseNetworkObject(heldObject);
				}
			}

            UI_HUD.inst.GetComponent<TransparentGroup>().FadeInObject();

            player.characterController.enabled = true;
			
			tpcc.DisableK_ExternalControl();

			tpcc.frost.frostAmount = 0f;
			tpcc.frost.vignetteIntensity = 0f;
			_cameraEffectsManager.globalFog.excludeFarPixels = true;

			// Frost captured at start means the cutscene applied frost, so a transition component
			// is added to the damage overlay.
			if (_cFrostCoverage > 0f) {
				DisableTransition dT = UI_DamageTransition.inst.gameObject.AddComponent<DisableTransition>();
				dT._camOverride = 0.25f;
			}

			if (tpcc._cameraCollisonMode == ThirdPersonCameraController.CollisionMode.DontMove) {
				tpcc.minLookDownAngle = -55f;
			}

			tpcc.frost.frostAmount = 0f;
			player._ignorePhysics = false;
			// Clearing fov leaves the registered additive controller with no FOV override.
			fovValues.fov = null;
		}
        
	}

	public override void Stop(bool stopParticles = false) {
		Stop();
	}

	/// <summary>
	/// Clearing _enabled makes the next ExecuteEvent repeat its first-pass setup.
	/// </summary>
	public void ResetController() {
		_started = false;
		_enabled = false;
		_elapsedTime = 0f;
	}

	#endregion

	#region Effect Controller

	/// <summary>
	/// _sequenceWait stays true for `time` seconds of scaled time.
	/// </summary>
	public override IEnumerator SequenceWait(float time) {
		_sequenceWait = true;
		yield return new WaitForSeconds(time);
		_sequenceWait = false;
	}

	#endregion

	#region Scene Values

	public void OnTriggerEnter(Collider col) {

		if(playOnPlayerEnterTrigger) {
			if (col.CompareTag(TagManager.inst.names.player) && (!triggerOneTime || (!_started && !_enabled))) {
				StartEffect();
				Play();
			}
		}
	}

	public void OnTriggerExit(Collider col) {

		if (playOnPlayerExitTrigger) {
			if (col.CompareTag(TagManager.inst.names.player) && (!triggerOneTime || (!_started && !_enabled))) {
				StartEffect();
				Play();
			}
		}
	}
	public CameraEffectsManager.CameraValues fovValues;
	public int fovIndex;
	/// <summary>
	/// Returns true only on the frame that finishes the cutscene; it returns false while running or
	/// when not started.
	/// </summary>
	public override bool ExecuteEvent() {
		if (_started) {
			float currentTime = Time.deltaTime + _elapsedTime;

			// For first loop of effect
			if (!_enabled) {
				if (InventoryManager.inst._UIEnabled && InventoryManager.inst.curScreen == InventoryManager.UIScreen.Inventory) {
					InventoryManager.inst.CloseInventoryScreen();
				}

				//Do any set up here
				_cAlignToSpline = alignToSpline;
				if (blackFade != null)
					blackFade.FadeOut(2f, false);

				_cFov = tpcc.FOV;
				fovValues = new CameraEffectsManager.CameraValues();
				fovValues.additive = true;
				fovValues.priority = 0;
				fovIndex = _cameraEffectsManager.AddCameraController(fovValues);

				_enabled = true;
			}
			else {
				// Widens the FOV by up to 20% over the duration. For example, with _cFov = 60,
				// time = 10 and currentTime = 5, fov becomes 66.
				fovValues.fov = Mathf.Lerp(_cFov, _cFov * 1.2f, currentTime / time);
				
				_cameraEffectsManager.ChangeCameraController(fovIndex, fovValues);
				 
			}
			
			_splinePosition.alignToSpline = _cAlignToSpline;

			// Check if finished
			if (currentTime >= time) {
				Stop();
				if (_weatherManager == null) _weatherManager = WeatherManager.inst;
				_weatherManager.enableInsideToggle = true;
				return true;
			}

			_elapsedTime = currentTime;

			// Frost captured at start is reapplied every frame, overriding the zero set in Play.
			if (_cFrostCoverage > 0f) {

				tpcc.frost.frostAmount = _cFrostCoverage;
			}
		}

		return false;
	}

	#endregion
	#region LookAt and Player Position

	public Transform playerTransformTarget;

	#endregion

	#region Cinematic Cutscene Controller

	public bool cinematicCutscene;
	public MonoBehaviour cinematicCutsceneObject;
	public bool forceLeft;
	public bool forceRight;
	public bool forceCenter;

	/// <summary>
	/// Passes the force flags to the player's side-offset component, but only while the cinematic
	/// object is active.
	/// </summary>
	public void PostIKUpdate() {

		// Cinematic view prevention from clipping into terrain
		if(cinematicCutscene) {
			if(cinematicCutsceneObject.isActiveAndEnabled) {
				CinematicSideOffset cSO = player.GetComponent<CinematicSideOffset>();
				cSO._forceLeft = forceLeft;
				cSO._forceRight = forceRight;
				cSO._forceCenter = forceCenter;
			}
		}
	}

	#endregion
}
