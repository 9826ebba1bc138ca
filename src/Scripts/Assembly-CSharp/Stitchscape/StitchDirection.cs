/*
 * Two stitch directions: Across is 0 and Down is 1.
 */
namespace Stitchscape
{
	public enum StitchDirection
	{
		Across,
		Down
	}
}
