/*
 * Reacts to climbing events for the third-person camera. OnClimbController tracks whether the hit
 * object is one of climbObjsToCompare and latches a started flag. OnClimbEnable switches the
 * controllers in cameraControllers on or off. Update re-enables the controllers once the player
 * finishes loading, and clears the started flag half a second after the player's climb finishes.
 */
using UnityEngine;
using TPCamera;

public class TPCCEventsReceiver : MonoBehaviour {

	public Player player;
	public string playerReferenceID;

	[Space(10)]
	public bool useControllerOnClimb = false;
	public ThirdPersonCameraController tpcc;

	[Space(10)]
	public bool setActiveOnClimb = false;
	public ThirdPersonCameraController[] cameraControllers;

	[Space(10)]
	public Transform[] climbObjsToCompare;

	public bool _onClimbControllerStarted = false;
	public bool _isClimbingObj = false;
	public Transform _curHitObj;

	public bool _firstRun = true;

	public void Start() {
		if (tpcc == null) tpcc = GetComponent<ThirdPersonCameraController>();

		if(player == null) {
			player = Player.Instance;
		}
	}

	public void OnClimbController(Transform hitObj) {
		if (useControllerOnClimb && !_onClimbControllerStarted && hitObj != null) {
			// _isClimbingObj ends true only if some listed object matches hitObj; an empty list
			// leaves it unchanged.
			for (int i = 0; i < climbObjsToCompare.Length; i++) {
				if(hitObj == climbObjsToCompare[i]) {
					_isClimbingObj = true;
					_onClimbControllerStarted = true;
					break;
				}
                else {
					_isClimbingObj = false;
				}
			}

			_curHitObj = hitObj;
		}
		else if (useControllerOnClimb && _onClimbControllerStarted) {
			for (int i = 0; i < climbObjsToCompare.Length; i++) {
				if (hitObj == climbObjsToCompare[i]) {
					_isClimbingObj = true;
					break;
				}
				else {
					_isClimbingObj = false;
				}
			}

			// Hitting a different object from the one that started the latch releases it.
			if (_curHitObj != hitObj) {
				_onClimbControllerStarted = false;
			}
		}
	}

	public void Update() {

		if(_firstRun && player.IsFinishedLoading()) {
			OnClimbEnable(null);
			_firstRun = false;
		}

		if (player._climbFinished && _onClimbControllerStarted) {
			Utils.DelayCall(0.5f, () => _onClimbControllerStarted = false);
		}

	}

	public void OnClimbEnable(Transform hitObj) {
		if (setActiveOnClimb) {
			if (hitObj != null) {
				foreach (ThirdPersonCameraController camCont in cameraControllers) {
					// A match with the first listed object disables only the first controller
					// before breaking; any other object enables every controller.
					if (hitObj == climbObjsToCompare[0] && hitObj != null) {
						camCont.enabled = false;
						break;
					}
					else {
						camCont.enabled = true;
					}
				}
			}
			else {
				foreach (ThirdPersonCameraController camCont in cameraControllers) {
					camCont.enabled = true;
				}
			}
		}
	}
}
