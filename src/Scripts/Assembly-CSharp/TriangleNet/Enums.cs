/*
 * Result and option enums for the mesh code: direction search results, point location results,
 * vertex insertion outcomes, node numbering schemes and vertex kinds.
 */
namespace TriangleNet
{
	public enum FindDirectionResult
	{
		Within,
		Leftcollinear,
		Rightcollinear,
	}

	public enum LocateResult
	{
		InTriangle,
		OnEdge,
		OnVertex,
		Outside
	}

	public enum InsertVertexResult
	{
		Successful,
		Encroaching,
		Violating,
		Duplicate
	}

	public enum NodeNumbering
	{
		None,
		Linear,
		CuthillMcKee
	}

	public enum VertexType
	{
		InputVertex,
		SegmentVertex,
		FreeVertex,
		DeadVertex,
		UndeadVertex
	}
}
