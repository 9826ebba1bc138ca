/*
 * Terrain editing tool choice; None is -1, so Height starts at 0.
 */
using System;

namespace TerrainPainter
{
	[Serializable]
	public enum EditingTool
	{
		None = -1,
		Height,
		Texture,
		Foliage,
		Object,
		Settings
	}
}
