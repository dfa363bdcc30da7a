// ZWCAD stand-in: Geometry.Point2dCollection and Point3dCollection, ordered lists of points
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZwSoft.ZwCAD.Geometry
{
    public class Point2dCollection : Collection<Point2d>
    {
        public Point2dCollection() { }
        public Point2dCollection(int capacity) : base(new List<Point2d>(capacity)) { }
    }

    public class Point3dCollection : Collection<Point3d>
    {
        public Point3dCollection() { }
    }
}
