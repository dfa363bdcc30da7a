/*
 * Converts between 2D and 3D points: lifting sets Z to zero, and flattening drops Z.
 */
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    public static class PointExtender
    {
        public static Point3d As3D(this Point2d pt)
        {
            return new Point3d(pt.X, pt.Y, 0);
        }

        public static Point2d As2D(this Point3d pt)
        {
            return new Point2d(pt.X, pt.Y);
        }
    }
}
