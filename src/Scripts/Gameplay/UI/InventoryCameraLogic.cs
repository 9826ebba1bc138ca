/*
 * Drives the inventory screen's third-person camera: Awake binds it to the player singleton,
 * SetupInventoryCamera snaps it to a fixed orbit or lerps it in, and disabling this component
 * mid-lerp starts the exit lerp.
 */
using UnityEngine;

namespace TalneRex.UI
{
    public class InventoryCameraLogic : MonoBehaviour
    {
        public TPCamera.ThirdPersonCameraController inventoryCamera;
        public Player _player;

        public void Awake()
        {
            // Reads Player.Instance, so the player must exist before this component's Awake.
            inventoryCamera.target = Player.Instance.transform;
            inventoryCamera.releasedTarget = Player.Instance.transform;
            inventoryCamera.aims = Player.Instance.aims;
            inventoryCamera.controlTable = Player.Instance.controlTable;
        }

        public void SetupInventoryCamera(bool inInstant)
        {
            if(inInstant)
            {
                inventoryCamera.enabled = true;
                inventoryCamera.offsetXZ = 90;
                inventoryCamera.orbitHeightPercent = 1;
                inventoryCamera.boomLength = 4;
            }
            else
            {
                StartCoroutine(inventoryCamera.IntoInventoryLerp());
            }
        }

        public void EndInventoryCamera()
        {
            // Runs the exit coroutine on the camera rather than here, so it isn't tied to this
            // component, which may be disabling.
            inventoryCamera.StartCoroutine(inventoryCamera.ExitInventoryLerp());
        }

        public void OnDisable()
        {
            if(inventoryCamera.lerpMoving)
            {
                EndInventoryCamera();
            }
        }
    }
}
