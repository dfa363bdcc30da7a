// ZWCAD stand-in: Geometry.Vector2d, a displacement in the plane
namespace ZwSoft.ZwCAD.Geometry
{
    public struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }
}
