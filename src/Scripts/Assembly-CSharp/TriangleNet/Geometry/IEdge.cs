/*
 * Edge given by two integer endpoint indices, P0 and P1, plus an integer label.
 */
namespace TriangleNet.Geometry
{
    public interface IEdge
    {
        int P0 { get; }

        int P1 { get; }

        int Label { get; }
    }
}
