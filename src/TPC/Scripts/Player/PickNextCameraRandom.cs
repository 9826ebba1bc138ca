/*
 * Randomly hands control from this object's third-person camera to another one in the scene. Start
 * caches the local controller and collects every ThirdPersonCameraController found, and
 * StartRandomCamera enables a different one and disables the local one.
 */
using System.Collections.Generic;
using UnityEngine;
using TPCamera;

[RequireComponent(typeof(ThirdPersonCameraController))]
public class PickNextCameraRandom : MonoBehaviour {

	#region Fields

	public ThirdPersonCameraController[] cameras;
	
	public bool noRepeatBeforeCycle;

	public ThirdPersonCameraController _camController;
	public List<ThirdPersonCameraController> _camerasLeft;

	#endregion

	#region Initialization

	public void Start() {
		_camController = GetComponent<ThirdPersonCameraController>();
		RefillList();
	}

	public void RefillList() {
		cameras = FindObjectsOfType<ThirdPersonCameraController>();
		_camerasLeft = new List<ThirdPersonCameraController>(cameras);
	}

	#endregion

	#region Camera Randomization

	public void StartRandomCamera() {
		// Random.Range with int arguments excludes the upper bound, so every index can be picked.
		ThirdPersonCameraController tpcc = cameras[Random.Range(0, cameras.Length)];

		if (_camController != tpcc) {
			tpcc.enabled = true;

			Debug.Log("Previous camera: " + _camController);
			Debug.Log("CAMERA: " + tpcc);

			_camController.enabled = false;

		} else { // + 1 or -1 doesn't matter because it's random
			// If the local camera was picked, the next one in the array is enabled instead,
			// wrapping to index 0 at the end.
			cameras[(System.Array.IndexOf(cameras, tpcc) + 1) % cameras.Length].enabled = true;
			Debug.Log("Previous camera: " + _camController);

			_camController.enabled = false;
		}
	}

	#endregion

}
