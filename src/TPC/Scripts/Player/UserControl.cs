using TPCamera;
using UnityEngine;

// The player's look control: the world yaw and pitch of the active third-person camera orbit.
public class UserControl
{
	public static readonly UserControl inst = new UserControl();

	public void SetWorldYRotation(float inYaw)
	{
		// Without an active camera controller, both setters do nothing.
		if (ThirdPersonCameraController.inst != null)
			ThirdPersonCameraController.inst.offsetXZ = inYaw;
	}

	public void SetWorldXRotation(float inPitch)
	{
		if (ThirdPersonCameraController.inst != null)
			ThirdPersonCameraController.inst.orbitHeightPercent = Mathf.Clamp(Mathf.DeltaAngle(0f, inPitch) / 90f, -1f, 1f);
	}
}
