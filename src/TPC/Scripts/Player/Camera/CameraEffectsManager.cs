/*
 * Central holder for the camera's image effects and post-processing. Other scripts reach it
 * through the static instance set in Awake. Its methods switch post-process effects on and off,
 * set the anti-aliasing mode and the volume layer mask, and scale motion blur. Effect lookups go
 * through GetSetting, which returns null when the volume or its profile is missing, so the toggles
 * then do nothing. Field-of-view requests are kept in a list addressed by 1-based handles, and
 * UpdateCamera applies the newest one.
 */
using System.Collections.Generic;
using UnityEngine;
using VolumetricFogAndMist;
using UnityStandardAssets.ImageEffects;
using UnityEngine.Rendering.PostProcessing;
using Colorful;

public partial class CameraEffectsManager : MonoBehaviour {

    public VolumetricFog volumetricFog;
    public Frost frost;
    public GlobalFog globalFog;
    public PostProcessVolume postProcessVolume;
    public PostProcessLayer postProcessLayer;
    public SunShafts sunShafts;
    public ScreenOverlay screenOverlay;
    public ScreenOverlay screenOverlay2;
    public WaveDistortion waveDistortion;
    public RadialBlur radialBlur;
    public VolumetricLightRenderer volumetricLightRenderer;

    public GameObject particleFogLayers;

    public Camera cam;

    #region Modify Lists

    public List<UserLutValues> _modifyUserLut = new List<UserLutValues>();
    public List<DepthOfFieldValues> _modifyDepthOfField = new List<DepthOfFieldValues>();
    /// <summary>
    /// Field-of-view overrides in the order they were added; a handle from AddCameraController is
    /// an entry's position plus one.
    /// </summary>
    public List<CameraValues> _modifyCamera = new List<CameraValues>();
    /// <summary>
    /// Shutter angle cached by the first MotionBlurScale call from the profile; zero or less means
    /// it has not been cached yet.
    /// </summary>
    public float _motionBlurMaxShutterAngle;

    #endregion Modify Lists

    public class UserLutValues : Value {
        public float? contribution;
        public Texture2D lut;
    }

    public class DepthOfFieldValues : Value {
        public float? focalLength;
        public float? focusDistance;
        public float? aperture;

    }

    public class CameraValues : Value {
        public float? fov;

    }

    public class Value {
        public int priority = -1;
        public bool additive = false;
    }

    #region Singleton

    public static bool Avaliable {
        get {
            return inst != null;
        }
    }

    public static CameraEffectsManager inst;

    public static CameraEffectsManager Inst {
        get {
            return inst;
        }
    }

    #endregion

    public void Awake() {
        // The most recently awakened instance becomes the shared one, so Avaliable stays false
        // until some instance has run Awake.
        inst = this;
    }

    public void ToggleSSR(bool toggle) {

        if (!toggle) {
            // Clears the bit of the layer named SSR in the mask of volumes this layer reads, so
            // volumes on that layer stop affecting the camera.
            postProcessLayer.volumeLayer &= ~(1 << LayerMask.NameToLayer("SSR"));
        }
        else {
            postProcessLayer.volumeLayer |= (1 << LayerMask.NameToLayer("SSR"));
        }

        Debug.Log(toggle);
    }

    // Scales the motion blur shutter angle from the one the profile started with.
    public void MotionBlurScale(float inScale) {
        MotionBlur motionBlur = GetSetting<MotionBlur>();
        if (motionBlur == null) return;
        if (_motionBlurMaxShutterAngle <= 0f) _motionBlurMaxShutterAngle = motionBlur.shutterAngle.value;
        // Example: a profile angle of 270 with inScale 0.5 gives 135, while inScale 0 sets 0 and
        // also disables the effect.
        motionBlur.shutterAngle.value = _motionBlurMaxShutterAngle * inScale;
        motionBlur.enabled.value = inScale > 0f;
    }

    T GetSetting<T>() where T : PostProcessEffectSettings {
        return postProcessVolume != null && postProcessVolume.profile != null ? postProcessVolume.profile.GetSetting<T>() : null;
    }

    void SetEnabled<T>(bool toggle) where T : PostProcessEffectSettings {
        T setting = GetSetting<T>();
        if (setting != null) setting.enabled.value = toggle;
    }

    public void ToggleAA(bool toggle) {
        if (!toggle) postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.None;
        else postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;
    }

    public bool IsCAOn() {
        ChromaticAberration ca = GetSetting<ChromaticAberration>();
        return ca != null && ca.enabled.value;
    }

    public void ToggleChromaticAberration(bool toggle) {
        SetEnabled<ChromaticAberration>(toggle);
    }

    public bool IsDOFOn() {
        DepthOfField dof = GetSetting<DepthOfField>();
        return dof != null && dof.enabled.value;
    }

    public void ToggleDOF(bool toggle) {
        SetEnabled<DepthOfField>(toggle);
    }

    public void ToggleBloom(bool toggle) {
        SetEnabled<Bloom>(toggle);
    }

    public int AddCameraController(CameraValues values) {
        _modifyCamera.Add(values);
        // The returned count equals the new entry's index plus one, which makes it a 1-based
        // handle for ChangeCameraController.
        return _modifyCamera.Count;
    }

    public bool ContainsIndex(int inIndex) {
        // Handles are 1-based, so 0 and negatives are rejected; with 3 entries, handles 1 to 3 are
        // valid.
        if (inIndex <= 0) return false;
        return _modifyCamera.Count >= inIndex;
    }

    public void ChangeCameraController(int index, CameraValues values) {
        if (ContainsIndex(index)) {
            _modifyCamera[index - 1] = values;
        }
    }

    public void UpdateCamera() {
        if (_modifyCamera.Count > 0) {
            // Only the most recently added entry is applied, and only when its fov is set; an
            // empty list leaves the camera unchanged.
            CameraValues camValue = _modifyCamera[_modifyCamera.Count - 1];
            if (camValue.fov.HasValue) cam.fieldOfView = (float)camValue.fov;
        }
    }
}
