// Stand-in for Triangle.NET: the geometry types (TriangleNet.Geometry) that the game's own TriangleNet interfaces name; the game calls none of their members.
namespace TriangleNet.Geometry
{
    public class Point { }
    public class Vertex : Point { }
    public class Rectangle { }
    public class RegionPointer { }
    public class Contour { }
    public interface ITriangle { }
}
