// ZWCAD stand-in: Geometry.Scale3d, scale factors along X, Y and Z
namespace ZwSoft.ZwCAD.Geometry
{
    public struct Scale3d
    {
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }
}
