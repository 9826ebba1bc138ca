/*
 * Serializable axis choice: X is 0, Y is 1, Z is 2.
 */
using System;

namespace TPCamera
{
	[Serializable]
	public enum TargetAxis
	{
		X,
		Y,
		Z
	}
}
