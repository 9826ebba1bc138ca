using UnityEngine;

namespace TPCamera
{
	public partial class ThirdPersonCameraController
	{
		public UnitLockOn unitLockOn;

		// The unit the camera looks at while locked on: once it has arrived, until it is farther than lockOnExitByDistance from the followed target.
		public Transform LockOnTarget(Transform inFollow)
		{
			if (unitLockOn == null || !unitLockOn.init)
				return null;
			if (Vector3.Distance(unitLockOn.transform.position, inFollow.position) > lockOnExitByDistance)
			{
				unitLockOn.init = false;
				return null;
			}
			return unitLockOn.transform;
		}
	}
}
