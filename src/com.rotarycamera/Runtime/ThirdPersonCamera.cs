using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace TPCamera
{
	// The game's camera: the rig of ThirdPersonCameraBase with the options menu settings on it.
	public class ThirdPersonCamera : ThirdPersonCameraBase
	{
		[Serializable]
		public class ImageEffect
		{
			public bool enable;
		}

		public static ThirdPersonCamera instance;
		public static bool cinematicMode;
		public static bool fpsMode;

		public ImageEffect GenChaosBlur = new ImageEffect();
		public ImageEffect GenChaosBlur2 = new ImageEffect();
		public bool outlineOutside;
		public bool corrosionEnabled;
		public bool lostTheRace;
		public Vector3 offsetRotationCurrent;
		[Tooltip("Side offset scale chosen in the options, multiplied into the cinematic side offset")]
		public float optionCinematicSideOffsetScale = 1f;
		public int postProcessPreset;
		public ThirdPersonCameraController activeController;
		public int debugCameraIndex;
		public Camera[] debugCameras = new Camera[0];

		public void Awake()
		{
			instance = this;
			if (_camera == null)
				_camera = GetComponentInChildren<Camera>();
		}

		public void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		public void LateUpdate()
		{
			offsetRotationCurrent = Vector3.Lerp(offsetRotationCurrent, offsetRotation, Mathf.Clamp01(10f * Time.deltaTime));
		}

		public static void SetCinematicMode(bool inOn) { cinematicMode = inOn; }

		// The camera follows this controller from now on; the one before it stops.
		public static void ApplyController(ThirdPersonCameraController inController)
		{
			if (instance == null || inController == null || instance.activeController == inController)
				return;
			// Before any switch, the camera follows the player's rig.
			ThirdPersonCameraController previous = instance.activeController != null ? instance.activeController : ThirdPersonCameraController.inst;
			if (previous != null)
				previous.enabled = false;
			instance.activeController = inController;
			inController.enabled = true;
			instance.onControlChange?.Invoke();
		}
		public static void SetFPSMode(bool inOn) { fpsMode = inOn; }

		public void SetCinematicSideOffsetScale(float inScale)
		{
			cinematicSideOffsetScale = inScale * optionCinematicSideOffsetScale;
			useCinematicSideOffset = cinematicSideOffsetScale > 0f;
		}

		public void SetOptionCinematicSideOffsetScale(float inScale)
		{
			optionCinematicSideOffsetScale = inScale;
			SetCinematicSideOffsetScale(1f);
		}

		public void addGlobalDistanceMult(float inMultiplier) { overallDistanceScale = inMultiplier; }

		// The chosen preset turns the game camera's effects on or off, as photo mode's presets do on its own volume.
		public void SetPostProcessPreset(int inIndex)
		{
			postProcessPreset = inIndex;
			PostProcessProfile profile = cameraEffectsManager.postProcessVolume.profile;
			PostProcessPreset preset = Main.Instance.saveLoadManager.PostProcessPresets[inIndex];
			profile.GetSetting<ColorGrading>().enabled.value = preset.colorGrading;
			profile.GetSetting<AmbientOcclusion>().enabled.value = preset.ao;
			profile.GetSetting<Bloom>().enabled.value = preset.bloom;
			profile.GetSetting<ChromaticAberration>().enabled.value = preset.chromaticAberration;
			profile.GetSetting<Grain>().enabled.value = preset.grain;
		}

		// Switches to the next debug camera, back to the game camera after the last one.
		public void CycleDebugCamera()
		{
			if (debugCameras.Length == 0)
				return;
			debugCameraIndex = (debugCameraIndex + 1) % (debugCameras.Length + 1);
			for (int i = 0; i < debugCameras.Length; i++)
				debugCameras[i].enabled = i + 1 == debugCameraIndex;
			if (_camera != null)
				_camera.enabled = debugCameraIndex == 0;
		}
	}
}
