/*
 * Secondary camera that copies the main camera's clip planes, viewport, transform and global fog
 * settings from the shared effects manager every frame, so it renders from the same place with
 * matching fog. The manager reference is taken in OnEnable, and the camera and its GlobalFog are
 * taken in Start. Update does nothing until a manager instance exists.
 */
using UnityEngine;
using TPCamera;
using UnityStandardAssets.ImageEffects;

public class PortalCamera : MonoBehaviour {
    public CameraEffectsManager _cameraEffectsManager;
    public Camera cam;
    public GlobalFog globalFog;

    public void Start() {
        cam = GetComponent<Camera>();
        globalFog = cam.GetComponent<GlobalFog>();
    }

    public void OnEnable() {
        _cameraEffectsManager = CameraEffectsManager.Inst;
    }

    public void OnDisable() {
    }

    public void Update() {

        if (CameraEffectsManager.Avaliable) {
			cam.farClipPlane = _cameraEffectsManager.cam.farClipPlane;
			cam.nearClipPlane = _cameraEffectsManager.cam.nearClipPlane;
			cam.rect = _cameraEffectsManager.cam.rect;
            
			transform.position = _cameraEffectsManager.cam.transform.position;
			transform.rotation = _cameraEffectsManager.cam.transform.rotation;
			transform.localScale = _cameraEffectsManager.cam.transform.localScale;

            // Each fog field is copied every frame, including the shader, so this camera's fog
            // keeps matching the main one when those settings change at runtime.
            globalFog.enabled = _cameraEffectsManager.globalFog.enabled;
            globalFog.excludeFarPixels = _cameraEffectsManager.globalFog.excludeFarPixels;
            globalFog.useRadialDistance = _cameraEffectsManager.globalFog.useRadialDistance;
            globalFog.heightFog = _cameraEffectsManager.globalFog.heightFog;
            globalFog.height = _cameraEffectsManager.globalFog.height;
            globalFog.heightDensity = _cameraEffectsManager.globalFog.heightDensity;
            globalFog.startDistance = _cameraEffectsManager.globalFog.startDistance;
            globalFog.fogShader = _cameraEffectsManager.globalFog.fogShader;
            globalFog.fogMode = _cameraEffectsManager.globalFog.fogMode;
            globalFog.color = _cameraEffectsManager.globalFog.color;
            globalFog.density = _cameraEffectsManager.globalFog.density;
        }
    }
}
