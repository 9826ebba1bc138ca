/*
 * Runs a photo mode session in a UI window. On enable it seeds the sliders, loads saved values and
 * resets most of them, and three Update calls later StartPhotoMode puts in a free-flying camera,
 * raises its own post-process volume above the game's, hides screen overlays and re-parents the
 * player's aim IK targets. While active, ProcessInput moves the free camera's character controller
 * and handles speed, collision, reset, tab, hide-UI and exit input, and Update switches the camera
 * between manual and automatic turning. Float-taking setters convert slider ranges into
 * post-processing profile values and refresh their labels. EndPhotoMode, reached from exit input,
 * Close and OnDisable, saves the sliders to PlayerPrefs once per session, resets them, and
 * restores what StartPhotoMode changed.
 */
using TPCamera;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class PhotoModeMenu : TalneRex.UI.UIWindow
{
	public ThirdPersonCameraController freeCamera;
	public CharacterController freeCameraCharacterController;
	public PostProcessVolume postProcessVolume;
	public Transform leash;
	/// <summary>
	/// Holds the free camera controller's snow height values while collision is off; the
	/// CollisionDetection setter fills these when switching off and writes them back when switching
	/// on.
	/// </summary>
	public float characterControllerSnowHeight;
	public float characterControllerSnowHeightAdd;

	[Header("Tabs")]
	public Toggle cameraControlToggle;
	public Toggle postEffectsToggle;
	public Toggle colorGradingToggle;
	public Toggle depthOfFieldToggle;
	public Toggle playerControlToggle;

	[Header("Mouse Keyboard")]
	public GameObject mouseRotate;

	[Header("Camera Controls")]
	public Slider rollSlider;
	public Text rollValue;
	public Slider fovSlider;
	public Text fovValue;

	[Header("Post Effects")]
	public Slider aoIntensity;
	public Text aoIntensityValue;
	public Slider bloomIntensity;
	public Text bloomIntensityValue;
	public Slider chromaticAberrationIntensity;
	public Text chromaticAberrationIntensityValue;
	public Slider vignetteIntensity;
	public Text vignetteIntensityValue;
	public Slider grainIntensity;
	public Text grainIntensityValue;

	public float _aoIntensity;
	public float _bloomIntensity;
	public float _chromaticAberrationIntensity;
	public float _vignetteIntensity;
	public float _grainIntensity;

	/// <summary>
	/// Slider-to-profile factors: the setters divide by these, and LoadPrefsValues multiplies the
	/// profile value back for its fallback, so an AO slider of 10 gives intensity 1 and intensity 1
	/// loads as slider 10.
	/// </summary>
	public const float _aoMultiplier = 10f;
	public const float _bloomMultiplier = 5f;
	public const float _vignetteMultiplier = 40f;

	public bool
		_aoAdded = false,
		_aoIntensityToggled = false,

		_bloomAdded = false,
		_bloomIntensityToggled = false,

		_chromaticAberrationAdded = false,
		_chromaticAberrationIntensityToggled = false,

		_vignetteAdded = false,
		_vignetteIntensityToggled = false,

		_grainAdded = false,
		_grainIntensityToggled = false;

	[Header("Color Grading")]
	public Dropdown postProcessPresetDropdown;
	public Slider temperature;
	public Text temperatureValue;
	public Slider tint;
	public Text tintValue;
	public Slider hueShift;
	public Text hueShiftValue;
	public Slider saturation;
	public Text saturationValue;
	public Slider brightness;
	public Text brightnessValue;
	public Slider contrast;
	public Text contrastValue;

	public float _temperature;
	public float _tint;
	public float _hueShift;
	public float _saturation;
	public float _brightness;
	public float _contrast;

	public bool
		_colorGradingAdded = false,
		_temperatureToggled = false,
		_tintToggled = false,
		_hueShiftToggled = false,
		_saturationToggled = false,
		_brightnessToggled = false,
		_contrastToggled = false;

	[Header("Depth Of Field")]
	public Slider distance;
	public Text distanceValue;
	public AnimationCurve distanceCurveScale;
	public Slider aperture;
	public Text apertureValue;
	public Slider focalLength;
	public Text focalLengthValue;

	public float _distance;
	public float _aperture;
	public float _focalLength;

	public bool
		_dofAdded = false,
		_distanceToggled = false,
		_apertureToggled = false,
		_focalLengthToggled = false;
	/// <summary>
	/// FocalLength divides the slider by this, so a slider of 50 sets a focal length of 5;
	/// LoadPrefsValues multiplies by it for its fallback.
	/// </summary>
	public const float _focalLengthDivider = 10f;
	/// <summary>
	/// Cleared whenever the camera controls are reset.
	/// </summary>
	public string _lastSet = "";

	[Header("Player Control")]
	public Dropdown emoteDropdown;
	public Slider lookAtCamera;
	public Text lookAtCameraValue;

	public GameObject cameraControlScrollView;
	public GameObject postEffectsScrollView;
	public GameObject colorGradingScrollView;
	public GameObject depthOfFieldScrollView;
	public GameObject playerControlScrollView;

	/// <summary>
	/// PlayerPrefs keys shared by LoadPrefsValues and SavePrefsValues.
	/// </summary>
	public const string prefsRoll = "PhotoMode_Roll";
	public const string prefsFOV = "PhotoMode_FOV";

	//	PostEffects
	public const string prefsAOIntensity = "PhotoMode_AOIntensity";
	public const string prefsBloomIntensity = "PhotoMode_BloomIntensity";
	public const string prefsChromaticAberrationIntensity = "PhotoMode_ChromaticAberrationIntensity";
	public const string prefsVignetteIntensity = "PhotoMode_VignetteIntensity";
	public const string prefsGrainIntensity = "PhotoMode_GrainIntensity";

	//	Color Grading
	public const string prefsPostProcessPreset = "PhotoMode_PostProcessPreset";
	public const string prefsTemperature = "PhotoMode_Temperature";
	public const string prefsTint = "PhotoMode_Tint";
	public const string prefsHueShift = "PhotoMode_HueShift";
	public const string prefsSaturation = "PhotoMode_Saturation";
	public const string prefsBrightness = "PhotoMode_Brightness";
	public const string prefsContrast = "PhotoMode_Contrast";

	//	Depth Of Field
	public const string prefsDistance = "PhotoMode_Distance";
	public const string prefsAperture = "PhotoMode_Aperture";
	public const string prefsFocalLength = "PhotoMode_FocalLength";

	//	Player Control
	public const string prefsEmote = "PhotoMode_Emote";
	public const string prefsLookAtCamera = "PhotoMode_LookAt";

	/// <summary>
	/// Scales free camera movement in ProcessInput; buttons step it by 0.25 with a floor of 0.25,
	/// and StartPhotoMode sets it back to 1.
	/// </summary>
	public float _speedMultiplier = 1f;

	/// <summary>
	/// Minimum move-stick magnitude at which Update puts the free camera into manual turning.
	/// </summary>
	public float _analogInputThreshold = 0.2f;

	public bool _useAsFreeCam = true;

	/// <summary>
	/// Update calls left before StartPhotoMode runs; OnEnable sets it to 3 and Update starts the
	/// session when it reaches 0.
	/// </summary>
	public int _photoModeWaitFrameCount = 3;
	public bool _active = false;

	public Controls _controls;
	public ThirdPersonCamera _thirdPersonCamera;
	public Player _player;
	/// <summary>
	/// Set once EndPhotoMode has saved and reset, so later calls in the same session skip that
	/// step; StartPhotoMode clears it.
	/// </summary>
	public bool _wasSavedAndReset = false;
	public bool _uiHidden = false;
	public bool _dofOn = false;

	/// <summary>
	/// Aim IK target parents recorded by StartPhotoMode and put back by EndPhotoMode.
	/// </summary>
	public Transform
		_previousBowAimParent,
		_previousGrapplingHookAimParent;

	public Vector3
		_previousOffsetLocalPosition,
		_previousOffsetPosition,
		_previousOffsetRotation;

	/// <summary>
	/// Overlay and player renderer states recorded before StartPhotoMode turns them off, so
	/// EndPhotoMode can restore them as they were.
	/// </summary>
	public bool
		_frostWasEnabled = false,
		_screenOverlayWasEnabled = false,
		_screenOverlay2WasEnabled = false,
		_radialBlurWasEnabled = false,
		_playerRenderersWereEnabled = false;

	public bool _caOn = false;
	public int _currentTab = 0;
	/// <summary>
	/// Whole-number FOV step taken from the FOV slider by FOV; a camera reset sets it to 1.
	/// </summary>
	public int _fovIndex;
	public CameraEffectsManager.CameraValues _fovValues;
	public bool UIHidden
	{
		get {return _uiHidden;}
	}

	public float SpeedMultiplier
	{
		set
		{
			_speedMultiplier = value;
		}
		get {return _speedMultiplier;}
	}

	/// <summary>
	/// Switching off stores the controller's two snow heights and zeroes them; switching on writes
	/// the stored values back. The getter reads the collider state, not a field.
	/// </summary>
	public bool CollisionDetection
	{
		set
		{
			freeCameraCharacterController.GetComponent<PlayerCollider>().ToggleColliders(value);

			if (!value)
			{
				characterControllerSnowHeight = freeCameraCharacterController.GetComponent<EntityAI_PlayerController>()._snowHeight;
				characterControllerSnowHeightAdd = freeCameraCharacterController.GetComponent<EntityAI_PlayerController>()._snowHeightAdd;
				freeCameraCharacterController.GetComponent<EntityAI_PlayerController>()._snowHeight = 0f;
				freeCameraCharacterController.GetComponent<EntityAI_PlayerController>()._snowHeightAdd = 0f;
			}
			else
			{
				freeCameraCharacterController.GetComponent<EntityAI_PlayerController>()._snowHeight = characterControllerSnowHeight;
				freeCameraCharacterController.GetComponent<EntityAI_PlayerController>()._snowHeightAdd = characterControllerSnowHeightAdd;
			}
		}
		get
		{
			return freeCameraCharacterController.GetComponent<PlayerCollider>().CollidersOn;
		}
	}

	/// <summary>
	/// Passes the flag to the free camera's collider and, when a player exists, to the player's; if
	/// the free camera's colliders are off it runs the CollisionDetection off path so the snow
	/// heights are zeroed as well.
	/// </summary>
	public bool UseAsFreeCam
	{
		set
		{
			_useAsFreeCam = value;

			freeCameraCharacterController.GetComponent<PlayerCollider>()._useAsFreeCam = value;
			if (_player)
				_player.GetComponent<PlayerCollider>().UseAsFreeCam = value;

			if (freeCameraCharacterController.GetComponent<PlayerCollider>().CollidersOn != true)
				CollisionDetection = false;
		}
		get {return _useAsFreeCam;}
	}

	public bool Active
	{
		get {return _active;}
	}

	/// <summary>
	/// Order matters: GetDefaultValues seeds the sliders that LoadPrefsValues uses as fallbacks,
	/// and the reset then puts the camera, post-effect and depth-of-field sliders back to defaults,
	/// leaving the loaded color grading and player control values in place.
	/// </summary>
	public override void OnEnable ()
	{
		base.OnEnable ();

		_active = false;
		// StartPhotoMode runs on the third Update after this.
		_photoModeWaitFrameCount = 3;

		if (GameManager.Instance != null)
			GameManager.Instance.pauseGame = false;

		if (PlayerCamera.Instance != null)
			_thirdPersonCamera = PlayerCamera.Instance._thirdPersonCamera;
		if (Player.Instance != null)
			_player = Player.Instance;

		GetDefaultValues (postProcessVolume);
		LoadPrefsValues ();
		ResetToDefaultValues (true, true, true, true, true);

		if (Cursor.lockState != CursorLockMode.Locked)
			Cursor.lockState = CursorLockMode.Locked;
	}

	/// <summary>
	/// Resets first and then saves, so the defaults are what persist.
	/// </summary>
	public void ResetProfileSettings()
	{
		ResetToDefaultValues (true, true, true, true, true);
		SavePrefsValues ();
	}

	/// <summary>
	/// Ends the session before the base class disables the window, then pauses the game again after
	/// OnEnable unpaused it.
	/// </summary>
	public override void OnDisable ()
	{
		EndPhotoMode ();

		base.OnDisable ();
		if (GameManager.Instance != null)
			GameManager.Instance.pauseGame = true;
	}

	public override void Open ()
	{
		base.Open ();

		cameraControlToggle.Select ();
		_currentTab = 0;
	}

	/// <summary>
	/// inIndex must be a valid index into the preset list. The preset switches color grading, AO,
	/// bloom, chromatic aberration and grain on or off; vignette and depth of field are left as
	/// they are.
	/// </summary>
	public void PostProcessPresetChanged (int inIndex)
	{
		var colorGrading = postProcessVolume.profile.GetSetting<ColorGrading> ();
		PostProcessPreset postProcessPreset = Main.Instance.saveLoadManager.PostProcessPresets [inIndex];
		colorGrading.enabled.value = postProcessPreset.colorGrading;
		postProcessVolume.profile.GetSetting<AmbientOcclusion> ().enabled.value = postProcessPreset.ao;
		postProcessVolume.profile.GetSetting<Bloom> ().enabled.value = postProcessPreset.bloom;
		postProcessVolume.profile.GetSetting<ChromaticAberration> ().enabled.value = postProcessPreset.chromaticAberration;
		postProcessVolume.profile.GetSetting<Grain> ().enabled.value = postProcessPreset.grain;
		ResetToDefaultValues (false, false, true, false, false);
	}

	public void LoadPrefsValues ()
	{
		//======
		//	Camera Controls
		rollSlider.value = PlayerPrefs.GetFloat (prefsRoll, rollSlider.value);
		fovSlider.value = PlayerPrefs.GetFloat(prefsFOV, fovSlider.value);

		//======
		//	PostEffects
		aoIntensity.value = PlayerPrefs.GetFloat (prefsAOIntensity, postProcessVolume.profile.GetSetting<AmbientOcclusion> ().intensity.value * _aoMultiplier);
		bloomIntensity.value = PlayerPrefs.GetFloat (prefsBloomIntensity, postProcessVolume.profile.GetSetting<Bloom> ().intensity.value * _bloomMultiplier);
		vignetteIntensity.value = PlayerPrefs.GetFloat (prefsVignetteIntensity, postProcessVolume.profile.GetSetting<Vignette> ().intensity.value * _vignetteMultiplier);
		grainIntensity.value = PlayerPrefs.GetFloat (prefsGrainIntensity, postProcessVolume.profile.GetSetting<Grain> ().intensity.value);

		//======
		//	Color Grading
		postProcessPresetDropdown.value = PlayerPrefs.GetInt (prefsPostProcessPreset, postProcessPresetDropdown.value);
		temperature.value = PlayerPrefs.GetFloat (prefsTemperature, postProcessVolume.profile.GetSetting<ColorGrading> ().temperature.value);
		tint.value = PlayerPrefs.GetFloat (prefsTint, postProcessVolume.profile.GetSetting<ColorGrading> ().tint.value);
		hueShift.value = PlayerPrefs.GetFloat (prefsHueShift, postProcessVolume.profile.GetSetting<ColorGrading> ().hueShift.value);
		saturation.value = PlayerPrefs.GetFloat (prefsSaturation, postProcessVolume.profile.GetSetting<ColorGrading> ().saturation.value);
		brightness.value = PlayerPrefs.GetFloat (prefsBrightness, postProcessVolume.profile.GetSetting<ColorGrading> ().postExposure.value);
		contrast.value = PlayerPrefs.GetFloat (prefsContrast, postProcessVolume.profile.GetSetting<ColorGrading> ().contrast.value);

		//======
		//	Depth Of Field
		distance.value = PlayerPrefs.GetFloat (prefsDistance, FindTimeFromValue (distanceCurveScale, distance.value));
		aperture.value = PlayerPrefs.GetFloat (prefsAperture, postProcessVolume.profile.GetSetting<DepthOfField> ().aperture.value);
		focalLength.value = PlayerPrefs.GetFloat (prefsFocalLength, (postProcessVolume.profile.GetSetting<DepthOfField> ().focalLength.value * _focalLengthDivider));

		//======
		//	Player Control
		emoteDropdown.value = PlayerPrefs.GetInt (prefsEmote, emoteDropdown.value);
		lookAtCamera.value = PlayerPrefs.GetFloat (prefsLookAtCamera, lookAtCamera.value);
	}

	public void SavePrefsValues ()
	{
		//======
		//	Camera Controls
		PlayerPrefs.SetFloat (prefsRoll, rollSlider.value);
		PlayerPrefs.SetFloat (prefsFOV, fovSlider.value);

		//======
		//	Post Effects
		PlayerPrefs.SetFloat (prefsAOIntensity, aoIntensity.value);
		PlayerPrefs.SetFloat (prefsBloomIntensity, bloomIntensity.value);
		PlayerPrefs.SetFloat (prefsChromaticAberrationIntensity, chromaticAberrationIntensity.value);
		PlayerPrefs.SetFloat (prefsVignetteIntensity, vignetteIntensity.value);
		PlayerPrefs.SetFloat (prefsGrainIntensity, grainIntensity.value);

		//======
		//	Color Grading
		PlayerPrefs.SetInt (prefsPostProcessPreset, postProcessPresetDropdown.value);
		PlayerPrefs.SetFloat (prefsTemperature, temperature.value);
		PlayerPrefs.SetFloat (prefsTint, tint.value);
		PlayerPrefs.SetFloat (prefsHueShift, hueShift.value);
		PlayerPrefs.SetFloat (prefsSaturation, saturation.value);
		PlayerPrefs.SetFloat (prefsBrightness, brightness.value);
		PlayerPrefs.SetFloat (prefsContrast, contrast.value);

		//======
		//	Depth Of Field
		PlayerPrefs.SetFloat (prefsDistance, distance.value);
		PlayerPrefs.SetFloat (prefsAperture, aperture.value);
		PlayerPrefs.SetFloat (prefsFocalLength, focalLength.value);

		//======
		//	Player Control
		PlayerPrefs.SetInt (prefsEmote, emoteDropdown.value);
		PlayerPrefs.SetFloat (prefsLookAtCamera, lookAtCamera.value);
	}

	/// <summary>
	/// Each tab toggle is selected in turn, and the player control toggle is selected last.
	/// </summary>
	public void StartPhotoMode ()
	{
		cameraControlToggle.Select ();
		postEffectsToggle.Select ();
		colorGradingToggle.Select ();
		depthOfFieldToggle.Select ();
		playerControlToggle.Select ();

		postProcessVolume.weight = 1f;
		// The game volume's priority plus 2 keeps this volume on top, whatever the sign of that
		// priority.
		postProcessVolume.priority = Mathf.Abs (GameManager.Instance.postProcessVolume.priority) + 2;
		SoundListener.Instance.transform.position = _player.transform.position;
		// Places the free camera 3 units along world X and 2 up from the player, facing the way
		// the player faces, and puts its controller at the same spot.
		freeCamera.transform.position = new Vector3 (_player.transform.position.x + 3f, _player.transform.position.y + 2f, _player.transform.position.z);
		freeCamera.transform.rotation = _player.transform.rotation;
		freeCameraCharacterController.transform.position = freeCamera.transform.position;
		ThirdPersonCamera.ApplyController (freeCamera);
		leash.parent = Main.Instance.transform;
		freeCameraCharacterController.enabled = true;

		_uiHidden = false;
		UseAsFreeCam = true;
		ResetToDefaultValues (true, true, true, true, true);
		SpeedMultiplier = 1f;
		KeyboardControl keyboardControl = mouseRotate.GetComponent<KeyboardControl> ();
		keyboardControl.joyX.FlipSign = false;
		keyboardControl.joyY.FlipSign = false;
		CollisionDetection = true;
		// Drops any fraction so the FOV slider sits on a whole step.
		fovSlider.value = (float)Mathf.FloorToInt (fovSlider.value);
		rollSlider.value = 0f;

		_active = true;
		// Points the gravity restore at the free camera controller for the length of the session.
		Main.Instance._restoreGravity.GravityPointObject = freeCameraCharacterController.GetComponent<GravityPointObject> ();

		// These states are recorded before the overlays are turned off below; recording them
		// afterwards would store false for every one.
		_frostWasEnabled = Main.Instance._mainCanvas._frost.enabled;
		_screenOverlayWasEnabled = Main.Instance._mainCanvas._screenOverlay.enabled;
		_screenOverlay2WasEnabled = Main.Instance._mainCanvas._screenOverlay2.enabled;
		_radialBlurWasEnabled = Main.Instance._mainCanvas._radialBlur.enabled;
		_playerRenderersWereEnabled = GameManager.Instance._cameraEffectsManager._playerRenderersAreEnabled;

		Main.Instance._mainCanvas._frost.enabled = false;
		Main.Instance._mainCanvas._screenOverlay.enabled = false;
		Main.Instance._mainCanvas._screenOverlay2.enabled = false;
		Main.Instance._mainCanvas._radialBlur.enabled = false;

		GameManager.Instance._cameraEffectsManager.ToggleFrostedCanvasHand (false);
		GameManager.Instance._cameraEffectsManager.TogglePlayerRenderers (true);

		// Both aim targets are re-parented to the volume's transform, after their current parents
		// are stored for EndPhotoMode.
		_previousBowAimParent = _player._bowHandler._aimIK.solver.target.parent;
		_previousGrapplingHookAimParent = _player._grapplingHookHandler._aimIK.solver.target.parent;
		_player._bowHandler._aimIK.solver.target.parent = postProcessVolume.transform;
		_player._grapplingHookHandler._aimIK.solver.target.parent = postProcessVolume.transform;

		_wasSavedAndReset = false;

		Cursor.visible = false;
	}

	/// <summary>
	/// Does nothing and returns true when there is no free camera; otherwise it handles photo mode
	/// input and returns false.
	/// </summary>
	public override bool ProcessInput (Controls inControl)
	{
		if (freeCamera)
		{
			// With the UI hidden, tabs can only be changed while the camera, post-effects or color
			// grading tab is on.
			if (cameraControlToggle.isOn || postEffectsToggle.isOn || colorGradingToggle.isOn || !UIHidden)
			{
				if (inControl.UI.ChangeWindowLeft.WasPressed)
					ChangeTab (-1);
				else if (inControl.UI.ChangeWindowRight.WasPressed)
					ChangeTab (1);
			}
			if (mouseRotate.activeInHierarchy == false)
				mouseRotate.SetActive (true);

			Vector2 moveValue;
			moveValue.x = inControl.PhotoMode.MoveX.Value;
			moveValue.y = inControl.PhotoMode.MoveY.Value;

			// The ResetFOV control is used as a condition here: while it is held, the vertical
			// speed input is halved.
			float speed = inControl.PhotoMode.ResetFOV ? inControl.PhotoMode.SpeedIncrease.Value / 2 : inControl.PhotoMode.SpeedIncrease.Value;

			if (moveValue != Vector2.zero)
			{
				Vector3
					f = freeCamera.transform.forward,
					r = freeCamera.transform.right,
					u = freeCamera.transform.up;

				// Horizontal steps are not scaled by frame time, while the vertical term is: with
				// speed 1, multiplier 1 and a fixed step of 0.02 it rises 1 × (1 + 1) × 1 × 0.02 =
				// 0.04, and speed 0 gives no vertical move.
				Vector3 position = freeCamera.transform.position + (f * SpeedMultiplier * moveValue.y) + (r * SpeedMultiplier * moveValue.x) + (u * SpeedMultiplier * ((speed * SpeedMultiplier) + 1f) * speed * Time.fixedDeltaTime);

				// Only the controller and the sound listener are moved here; the free camera is
				// not moved directly.
				freeCameraCharacterController.transform.position = position;
				SoundListener.Instance.transform.position = position;
			}

			// Turning input is passed on only while Update has the camera in manual mode.
			if (freeCamera.Manual)
			{
				freeCamera.Turn (inControl.Move.Axis);
			}
			
			if (inControl.PhotoMode.ResetFOV.WasPressed)
			{
				// Also turns collision off, not only the FOV and roll.
				fovSlider.value = 1f;
				rollSlider.value = 0f;
				CollisionDetection = false;
			}

			// Pressing reset clears the post effects and releasing it clears the camera controls,
			// so one press and release resets both over two frames.
			if (inControl.PhotoMode.ResetValue.WasReleased)
				ResetToDefaultValues (true, false, true, false, false);
			else if (inControl.PhotoMode.ResetValue.WasPressed)
				ResetToDefaultValues (false, true, false, false, false);

			if (inControl.PhotoMode.IncreaseSpeed.WasPressed)
				SpeedMultiplier += 0.25f;
			else if (inControl.PhotoMode.DecreaseSpeed.WasPressed)
				SpeedMultiplier -= SpeedMultiplier == 0.25f ? 0f : 0.25f;

			if (inControl.PhotoMode.Collision.WasPressed)
				CollisionDetection = !CollisionDetection;

			if (inControl.PhotoMode.ResetAll.WasPressed)
				ResetToDefaultValues (true, true, true, true, true);

			// UnhideUI returns false when the UI was already visible, so the same button toggles
			// between hiding and showing.
			if (inControl.UI.ShowUI.WasPressed)
			{
				if (!UnhideUI ())
					HideUI ();
			}

			// Ends the session before the menu turns the window off; the second EndPhotoMode call
			// from OnDisable then skips the save.
			if (inControl.PhotoMode.Exit.WasPressed)
			{
				EndPhotoMode ();
				Menu.Instance.TogglePhotoModeMenuOff ();
			}

			return false;
		}
		return true;
	}

	public void ChangeTab (int inChange)
	{
		// Wraps across five tabs: -1 from tab 0 goes to 4 and +1 from tab 4 goes to 0.
		int nextTab = _currentTab + inChange;
		if (nextTab < 0)
			nextTab = 4;
		else if (nextTab > 4)
			nextTab = 0;
		switch (nextTab)
		{
		case 0:
			cameraControlToggle.Select ();
			_currentTab = 0;
			break;
		case 1:
			postEffectsToggle.Select ();
			_currentTab = 1;
			break;
		case 2:
			colorGradingToggle.Select ();
			_currentTab = 2;
			break;
		case 3:
			depthOfFieldToggle.Select ();
			_currentTab = 3;
			break;
		case 4:
			playerControlToggle.Select ();
			_currentTab = 4;
			break;
		}
	}

	public void ToggleCameraControlScrollView (bool inToggle)
	{
		cameraControlScrollView.SetActive (inToggle);
	}

	public void TogglePostEffectsScrollView (bool inToggle)
	{
		postEffectsScrollView.SetActive (inToggle);
	}

	public void ToggleColorGradingScrollView (bool inToggle)
	{
		colorGradingScrollView.SetActive (inToggle);
	}

	public void ToggleDepthOfFieldScrollView (bool inToggle)
	{
		depthOfFieldScrollView.SetActive (inToggle);
	}

	public void TogglePlayerControlScrollView (bool inToggle)
	{
		playerControlScrollView.SetActive (inToggle);
	}

	/// <summary>
	/// Runs the start countdown, then while active keeps auto-rotate off on the free camera.
	/// </summary>
	public virtual void Update ()
	{
		if (_photoModeWaitFrameCount > 0)
		{
			_photoModeWaitFrameCount--;
			
			if (_photoModeWaitFrameCount == 0)
				StartPhotoMode ();
		}

		if (_active)
		{
			freeCamera._autoRotate = false;

			if (_analogInputThreshold <= Controls.Instance.MoveInput.InputValue.magnitude)
			{
				freeCamera.BeginManualMode ();
			}
			else if (GameManager.Instance.pauseGame == false && _analogInputThreshold > Controls.Instance.MoveInput.InputValue.magnitude)
			{
				freeCamera.EndManualMode ();
			}
		}
	}

	public override void Close (bool inRemoveFromStack = false)
	{
		EndPhotoMode ();
		base.Close (inRemoveFromStack);
	}

	/// <summary>
	/// Prefs are saved before the reset; in the other order the defaults would be saved over the
	/// user's values.
	/// </summary>
	public void EndPhotoMode ()
	{
		if (!_wasSavedAndReset)
		{
			_wasSavedAndReset = true;
			SavePrefsValues ();
			ResetToDefaultValues (true, true, true, true, true);
		}

		// The cursor and the active flag are reset on every call, even when the save and reset
		// step is skipped.
		Cursor.visible = true;

		_active = false;

		// Without a controller, the volume, camera, renderers and overlays are left as they are.
		if (!freeCameraCharacterController)
			return;

		postProcessVolume.weight = 0f;
		// Mirrors StartPhotoMode: the game volume's priority minus 2, with weight 0.
		postProcessVolume.priority = Mathf.Abs (GameManager.Instance.postProcessVolume.priority) - 2;
		leash.parent = freeCameraCharacterController.transform;
		freeCameraCharacterController.enabled = false;
		// Puts the scene's main camera controller back in place of the free camera.
		ThirdPersonCamera.ApplyController (ThirdPersonCameraController.inst);

		GameManager.Instance._cameraEffectsManager.TogglePlayerRenderers (_playerRenderersWereEnabled);

		Main.Instance._mainCanvas._frost.enabled = _frostWasEnabled;
		Main.Instance._mainCanvas._screenOverlay.enabled = _screenOverlayWasEnabled;
		Main.Instance._mainCanvas._screenOverlay2.enabled = _screenOverlay2WasEnabled;
		Main.Instance._mainCanvas._radialBlur.enabled = _radialBlurWasEnabled;

		// Without a player, the aim targets keep the volume as their parent.
		if (!_player)
			return;

		_player._bowHandler._aimIK.solver.target.parent = _previousBowAimParent;
		_player._grapplingHookHandler._aimIK.solver.target.parent = _previousGrapplingHookAimParent;
	}

	/// <summary>
	/// Sets roll to 0, the AO, bloom, vignette and grain sliders to their maximum, and depth of
	/// field to distance 1, aperture 0.05 and focal 5.
	/// </summary>
	public void GetDefaultValues (PostProcessVolume inPostProcessVolume)
	{
		//	Camera Controls
		rollSlider.value = 0f;

		//	Post Effects
		aoIntensity.value = aoIntensity.maxValue;
		bloomIntensity.value = bloomIntensity.maxValue;
		vignetteIntensity.value = vignetteIntensity.maxValue;
		grainIntensity.value = grainIntensity.maxValue;

		//======
		//	Depth Of Field
		distance.value = 1f;
		aperture.value = 0.05f;
		focalLength.value = 5f;
	}

	/// <summary>
	/// Walks the keys in order and returns the time of a key whose value equals inValue; while keys
	/// are above inValue it keeps the latest one's time and stops at the first key below it. For
	/// keys (0,5), (1,3), (2,1) and value 2 it returns 1; an empty curve or a first key below the
	/// value gives 0.
	/// </summary>
	public float FindTimeFromValue (AnimationCurve inAnimationCurve, float inValue)
	{
		float time = 0f;

		foreach (Keyframe key in inAnimationCurve.keys)
		{
			if (key.value == inValue)
				return key.time;
			else if (key.value > inValue)
			{
				time = key.time;
				continue;
			}
			else
				break;
		}
		return time;
	}

	public void ResetToDefaultValues (bool inResetCameraControl, bool inResetPostProcess, bool inResetColorGrading, bool inResetDOF, bool inResetPlayerControl)
	{
		if (inResetCameraControl)
		{
			// Without the quality handler the method returns here, so the post-effect and
			// depth-of-field resets are skipped as well.
			if (TerrianSceneQualityHandler.Instance == null)
				return;

			_fovValues = TerrianSceneQualityHandler.Instance._polyQuality._fovSet;

			//	Camera Controls
			rollSlider.value = 0f;

			// Step 1 is the 100° setting in FOV.
			fovSlider.value = 1;
			_fovIndex = 1;

			_lastSet = "";
		}

		if (inResetPostProcess)
		{
			//	Post Effects
			aoIntensity.value = aoIntensity.maxValue;
			bloomIntensity.value = bloomIntensity.maxValue;
			chromaticAberrationIntensity.value = chromaticAberrationIntensity.maxValue;
			vignetteIntensity.value = vignetteIntensity.maxValue;
			grainIntensity.value = grainIntensity.maxValue;

			// Also clears the chromatic aberration slider, which GetDefaultValues leaves alone.
			_caOn = false;
		}

		//======
		if (inResetDOF)
		{
			//	Depth Of Field
			distance.value = 2f;
			aperture.value = 0.05f;
			focalLength.value = 5f;

			_dofOn = false;
		}
	}

	public void AOIntensity (float inFloat)
	{
		// Slider 10 gives intensity 1; the label shows the raw slider value.
		postProcessVolume.profile.GetSetting<AmbientOcclusion> ().intensity.value = inFloat / _aoMultiplier;

		aoIntensityValue.text = aoIntensity.value.ToString () + "%";
	}

	public void BloomIntensity (float inFloat)
	{
		postProcessVolume.profile.GetSetting<Bloom> ().intensity.value = inFloat / _bloomMultiplier;

		// Rounding covers the whole expression, which comes to inFloat / 5: a slider of 250 gives
		// intensity 50 and the label "50%".
		float value = Mathf.Round ((((inFloat / 500f * 100f) * 100f)) / 100f);
		bloomIntensityValue.text = value.ToString () + "%";
	}

	public void ChromaticAberrationIntensity (float inFloat)
	{
		// Slider 200 gives intensity 0.5, and the label uses the same inFloat / 5 scale as bloom,
		// showing "40%".
		postProcessVolume.profile.GetSetting<ChromaticAberration> ().intensity.value = inFloat / 400;

		float value = Mathf.Round ((((inFloat / 500f * 100f) * 100f)) / 100f);
		chromaticAberrationIntensityValue.text = value.ToString () + "%";
	}

	public void VignetteIntensity (float inFloat)
	{
		// Slider 20 gives intensity 0.5; the label shows the slider value itself.
		postProcessVolume.profile.GetSetting<Vignette> ().intensity.value = inFloat / _vignetteMultiplier;

		vignetteIntensityValue.text = vignetteIntensity.value.ToString () + "%";
	}

	public void GrainIntensity (float inFloat)
	{
		// Slider 50 gives intensity 0.5.
		postProcessVolume.profile.GetSetting<Grain> ().intensity.value = inFloat / 100;

		grainIntensityValue.text = grainIntensity.value.ToString () + "%";
	}

	/// <summary>
	/// Temperature and the five setters after it only record the value in their fields.
	/// </summary>
	public void Temperature (float inFloat)
	{
		_temperature = inFloat;
	}

	public void Tint (float inFloat)
	{
		_tint = inFloat;
	}

	public void HueShift (float inFloat)
	{
		_hueShift = inFloat;
	}

	public void Saturation (float inFloat)
	{
		_saturation = inFloat;
	}

	public void Brightness (float inFloat)
	{
		_brightness = inFloat;
	}

	public void Contrast (float inFloat)
	{
		_contrast = inFloat;
	}

	/// <summary>
	/// The slider value goes through distanceCurveScale to give the focus distance; below 1 the
	/// label shows one decimal and "meter", so 0.5 shows "0.5 meter", and otherwise it shows two
	/// decimals and "meters".
	/// </summary>
	public void Distance (float inFloat)
	{
		_distance = distanceCurveScale.Evaluate (inFloat);
		postProcessVolume.profile.GetSetting<DepthOfField> ().focusDistance.value = _distance;

		if (_distance < 1f)
			distanceValue.text = string.Format ("{0:0.0}", _distance) + " meter";
		else
			distanceValue.text = string.Format ("{0:0.00}", _distance) + " meters";
	}

	public void Aperture (float inFloat)
	{
		// The slider value goes unchanged to both the field and the profile.
		postProcessVolume.profile.GetSetting<DepthOfField> ().aperture.value = (_aperture = inFloat);
		apertureValue.text = string.Format("{0:0.00}", _aperture) + " kO";
	}

	public void FocalLength (float inFloat)
	{
		postProcessVolume.profile.GetSetting<DepthOfField> ().focalLength.value = (_focalLength = inFloat / _focalLengthDivider);
		focalLengthValue.text = string.Format("{0:0.00}", _focalLength) + " mm";
	}

	/// <summary>
	/// Writes the roll into both offsetRotation and offsetRotationCurrent of the main camera,
	/// setting the z component only.
	/// </summary>
	public void Roll (float inRoll)
	{
		TPCamera.ThirdPersonCamera thirdPersonCamera = PlayerCamera.Instance._thirdPersonCamera;
		thirdPersonCamera.offsetRotation.z = inRoll;
		thirdPersonCamera.offsetRotationCurrent.z = inRoll;
		rollValue.text = string.Format ("{0:0.00}", inRoll) + "°";
	}

	public void FOV (float inFOV)
	{
		// Only exact steps 0 to 4 get a named label; any other value shows a fixed fallback text,
		// while the index still takes the floor, so 1.7 gives index 1.
		if (inFOV == 0f)
			fovValue.text = "Ultra";
		else if (inFOV == 1f)
			fovValue.text = "100°";
		else if (inFOV == 2f)
			fovValue.text = "120°";
		else if (inFOV == 3f)
			fovValue.text = "150°";
		else if (inFOV == 4f)
			fovValue.text = "Insane!";
		else
			fovValue.text = "#¡%(!(!?&-";

		_fovIndex = Mathf.FloorToInt (inFOV);
	}

	public void LookAtCamera (float inLookAtWeight)
	{
		// Writes the slider back truncated to a whole number; the label is "Always" only at
		// exactly 100 and "Partially" only at exactly 50.
		lookAtCamera.value = (int)inLookAtWeight;
		lookAtCameraValue.text = inLookAtWeight == 100f ? "Always" : inLookAtWeight == 50f ? "Partially" : "Never";
	}

	public void Emote (int inEmote)
	{
	}

	/// <summary>
	/// Hides only the scroll view of the tab whose toggle is on, and keeps the screen overlays off.
	/// </summary>
	public void HideUI ()
	{
		_uiHidden = true;
		if (cameraControlToggle.isOn)
			cameraControlScrollView.SetActive (false);
		if (postEffectsToggle.isOn)
			postEffectsScrollView.SetActive (false);
		if (colorGradingToggle.isOn)
			colorGradingScrollView.SetActive (false);
		if (depthOfFieldToggle.isOn)
			depthOfFieldScrollView.SetActive (false);
		if (playerControlToggle.isOn)
			playerControlScrollView.SetActive (false);

		Main.Instance._mainCanvas._frost.enabled = false;
		Main.Instance._mainCanvas._screenOverlay.enabled = false;
		Main.Instance._mainCanvas._screenOverlay2.enabled = false;
		Main.Instance._mainCanvas._radialBlur.enabled = false;
	}

	/// <summary>
	/// Shows the active tab's scroll view again and returns true when the UI was hidden; otherwise
	/// it changes nothing and returns false. The overlays stay off either way.
	/// </summary>
	public bool UnhideUI ()
	{
		if (_uiHidden)
		{
			_uiHidden = false;
			if (cameraControlToggle.isOn)
				cameraControlScrollView.SetActive (true);
			if (postEffectsToggle.isOn)
				postEffectsScrollView.SetActive (true);
			if (colorGradingToggle.isOn)
				colorGradingScrollView.SetActive (true);
			if (depthOfFieldToggle.isOn)
				depthOfFieldScrollView.SetActive (true);
			if (playerControlToggle.isOn)
				playerControlScrollView.SetActive (true);

			Main.Instance._mainCanvas._frost.enabled = false;
			Main.Instance._mainCanvas._screenOverlay.enabled = false;
			Main.Instance._mainCanvas._screenOverlay2.enabled = false;
			Main.Instance._mainCanvas._radialBlur.enabled = false;

			return true;
		}
		return false;
	}
}
