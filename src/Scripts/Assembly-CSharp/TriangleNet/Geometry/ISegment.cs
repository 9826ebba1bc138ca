/*
 * Edge that can also return a Vertex or an ITriangle for a given index.
 */
namespace TriangleNet.Geometry
{
    public interface ISegment : IEdge
    {
        Vertex GetVertex(int index);

        ITriangle GetTriangle(int index);
    }
}
