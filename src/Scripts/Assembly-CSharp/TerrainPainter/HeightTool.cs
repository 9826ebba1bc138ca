/*
 * Height tool choice; None is -1, so Sculpt starts at 0.
 */
using System;

namespace TerrainPainter
{
	[Serializable]
	public enum HeightTool
	{
		None = -1,
		Sculpt,
		Flatten,
		Pull,
		Erosion,
		Smooth,
		Clone,
		Path
	}
}
