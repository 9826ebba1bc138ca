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

    public List<UserLutValues> _modifyUserLut;
    public List<DepthOfFieldValues> _modifyDepthOfField;
    public List<CameraValues> _modifyCamera;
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
        inst = this;
    }

    public void ToggleSSR(bool toggle) {

        if (!toggle) {
            postProcessLayer.volumeLayer &= ~(1 << LayerMask.NameToLayer("SSR"));
        }
        else {
            postProcessLayer.volumeLayer |= (1 << LayerMask.NameToLayer("SSR"));
        }

        Debug.Log(toggle);
    }

    public void MotionBlurScale(float inScale) {
    }

    public void ToggleAA(bool toggle) {
        if (!toggle) postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.None;
        else postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;
    }

    public bool IsCAOn() {
        return false;
    }

    public void ToggleChromaticAberration(bool toggle) {
    }

    public bool IsDOFOn() {
        return false;
    }

    public void ToggleDOF(bool toggle) {
    }

    public void ToggleBloom(bool toggle) {
    }

    public int AddCameraController(CameraValues values) {
        _modifyCamera.Add(values);
        return _modifyCamera.Count;
    }

    public bool ContainsIndex(int inIndex) {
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
            CameraValues camValue = _modifyCamera[_modifyCamera.Count - 1];
            if (camValue.fov.HasValue) cam.fieldOfView = (float)camValue.fov;
        }
    }
}
