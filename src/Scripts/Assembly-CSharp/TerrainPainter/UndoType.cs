/*
 * Kinds of terrain data an undo can cover, with All at 0.
 */
namespace TerrainPainter
{
	public enum UndoType
	{
		All,
		Splatmap,
		DetailMap,
		HeightMap
	}
}
