/*
 * Serializable float setting that carries a transition curve type, an AnimationCurve and flags
 * choosing plain, hard, delta or new-default handling.
 */
using System;
using UnityEngine;

namespace TPCamera
{
	[Serializable]
	public class CCValueFloat
	{
		public CameraTransitionCurveType Curve;

		public float Value;

		public bool Set;

		public bool SetHard;

		public bool SetDelta;

		public bool SetDeltaHard;

		public bool SetNewDefault;

		public AnimationCurve ValueCurve;
	}
}
