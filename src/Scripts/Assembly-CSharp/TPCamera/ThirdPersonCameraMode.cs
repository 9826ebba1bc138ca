/*
 * Serializable camera mode: Default is 0 and Controller is 1.
 */
using System;

namespace TPCamera
{
	[Serializable]
	public enum ThirdPersonCameraMode
	{
		Default,
		Controller
	}
}
