/*
 * Resets the third-person camera through its controlled reset, passing the player's current world
 * yaw so the camera lines up with where the player faces.
 */
using UnityEngine;
using TPCamera;

[RequireComponent(typeof(ThirdPersonCameraController))]
public class SetCameraPosAndRot : MonoBehaviour {

    #region Fields

    public ThirdPersonCameraController _tpcc;
    #endregion

    #region Initialization

    public void Start() {
        _tpcc = GetComponent<ThirdPersonCameraController>();
    }

    #endregion

    #region Camera Position and Rotation

    public void SetCameraPositionAndRotation() {
        _tpcc.ControlledReset(Player.Instance.transform.rotation.eulerAngles.y);
    }

    #endregion
}
