/*
 * PPA projects px onto the line through p1 and p2: with p1 = (0,0,0), p2 = (10,0,0) and px =
 * (3,4,0), it returns (3,0,0).
 */
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    public static class Point3dExtender
	{
		public static Point3d PPA(this Point3d px, Point3d p1, Point3d p2)
		{
			Vector3d v = p2 - p1;
			Vector3d direction = v.GetNormal();
			Vector3d v2 = px - p1;
			double num = v2.DotProduct(direction);
			Vector3d v3 = direction * num;
			return p1 + v3;
		}
	}
}
