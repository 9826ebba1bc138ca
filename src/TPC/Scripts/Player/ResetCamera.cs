/*
 * Forwards a request to reset the third-person camera behind the player to the controller fetched
 * in Start.
 */
using UnityEngine;
using TPCamera;

[RequireComponent(typeof(ThirdPersonCameraController))]
public class ResetCamera : MonoBehaviour {

	#region Fields

	public ThirdPersonCameraController _tpcc;

	#endregion

	#region Initialization

	public void Start() {
		_tpcc = GetComponent<ThirdPersonCameraController>();
	}

	#endregion

	#region Reset Camera

	public void ResetCameraBehindPlayer() {
		_tpcc.ResetCamera();
	}

	#endregion
}
