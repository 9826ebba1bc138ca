/*
 * Texture tool choice; None is -1, so OneTexture starts at 0.
 */
using System;

namespace TerrainPainter
{
	[Serializable]
	public enum SplatTool
	{
		None = -1,
		OneTexture,
		HeightBased,
		AngleBased,
		Sharpen,
		Blur
	}
}
