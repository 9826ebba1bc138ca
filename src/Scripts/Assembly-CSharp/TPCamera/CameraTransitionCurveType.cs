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
		Berp
	}
}
