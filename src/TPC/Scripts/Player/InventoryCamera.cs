/*
 * Auxiliary camera whose viewport rectangle follows the main camera each frame once Init has run.
 * Init must be called first, because it fetches the camera component and caches the shared Frost
 * and effects instances.
 */
using UnityEngine;
using TPCamera;

[RequireComponent(typeof(Camera))]
public class InventoryCamera : MonoBehaviour {

	public Camera main;
	public Camera _inventoryCam;
	public Frost _frost;
	public CameraEffectsManager _cameraEffectsManager;
	public bool _init = false;

	public void Init() {
		_inventoryCam = GetComponent<Camera>();
		_inventoryCam.rect = main.rect;
		_frost = Frost.inst;
		_cameraEffectsManager = CameraEffectsManager.Inst;

		_init = true;
	}

	public void LateUpdate() {
		if (_init && main != null)
			_inventoryCam.rect = main.rect;
	}

	public void OnEnable() {
	}

	public void OnDisable() {
	}
}
