/*
 * Computes angles in radians from points or vectors, measured against the world X axis or against
 * a given direction within a UCS plane, plus an extension that gives a vector's slope angle.
 */
using System;
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    public class AngleCalculator
    {
        public static double AngleOXInRadians(Point3d p1, Point3d p2)
        {
            // 计算基础角度（0到π弧度）
            double angle = (p2 - p1).GetAngleTo(Vector3d.XAxis);

            // 检查是否需要调整角度范围
            Point3d p3 = (p1 + Vector3d.YAxis);
            Point3d p4 = (p1 - Vector3d.YAxis);

            // GetAngleTo gives only 0 to π. If p2 is nearer to p1+Y than to p1-Y, it lies above
            // p1; otherwise the angle is mirrored. Example: p1 at the origin and p2 at (0,-1) give
            // an angle of π/2 and distances of 2 and 0, so the result is 3π/2.
            if (p2.DistanceTo(p3) < p2.DistanceTo(p4))
            {
                return angle;
            }
            else
            {
                return 2 * Math.PI - angle;
            }
        }
        /// <summary>
        /// 向量 和 X 轴的角度 of cad world coordinate system
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static double AngleOXInRadians(Vector3d v)
        {
            // 计算基础角度（0到π弧度）
            double angle =v.GetAngleTo(Vector3d.XAxis);

            return angle;
        }
        public static double ComputeAngle(Point3d startPoint, Point3d endPoint, Vector3d xdir, Matrix3d ucs)
        {
            var v = new Vector3d((endPoint.X - startPoint.X) / 2,
                (endPoint.Y - startPoint.Y) / 2,
                (endPoint.Z - startPoint.Z) / 2);

            var dotProduct1 = v.DotProduct(xdir);

            var v2 = Vector3d.ZAxis;
            v2 = v2.TransformBy(ucs);

            // v2 × xdir lies in the UCS plane, perpendicular to xdir, so the two dot products
            // project v across xdir and along it.
            var dotProduct2 = v.DotProduct(v2.CrossProduct(xdir)); //v2*xdir
            var angle = Library.UIMath.Atan(dotProduct2, dotProduct1);

            return angle;
        }
    }

    public static class VectorExtender
    {
        public static double Azimuth(this Vector3d v)
        {
            // Opposite vectors give the same result: (1,1) and (-1,-1) both give π/4. When X = 0,
            // the division gives infinity and Atan returns ±π/2.
            double angle = Math.Atan(v.Y / v.X);

            return angle;
        }
    }
}
