/*
 * Serializable brush state: Disabled is 0, Enabled is 1 and Paint is 2.
 */
using System;

namespace TerrainPainter
{
	[Serializable]
	public enum BrushState
	{
		Disabled,
		Enabled,
		Paint
	}
}
