using UnityEngine;

namespace TPCamera
{
	// Eases a value toward a target by the step t (0..1): out-back (overshooting a little) or out-quad without overshoot.
	public static class OyEasing
	{
		public static float ToFloat(float from, float to, float t, bool allowOvershoot)
		{
			t = Mathf.Clamp01(t);
			float u = t - 1f;
			float k = allowOvershoot ? 1f + u * u * (2.70158f * u + 1.70158f) : 1f - u * u;
			return from + (to - from) * k;
		}
	}
}
