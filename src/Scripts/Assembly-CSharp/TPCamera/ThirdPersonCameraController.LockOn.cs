namespace TPCamera
{
	public partial class ThirdPersonCameraController
	{
		public UnitLockOn unitLockOn;
	}
}
