/*
 * Camera transition curve kinds; Linear_0 shares value 0 with Lerp, and the last two members jump
 * to 10 and 11.
 */
using System;

namespace TPCamera
{
	[Serializable]
	public enum CameraTransitionCurveType
	{
		Lerp,
		Hermite,
		Sinerp,
		Coserp,
		Berp,
		Linear_0 = Lerp,
		OyEasingNoOver_10 = 10,
		OyEasing_1 = 11
	}
}
