/*
 * Reads a polyline's vertices into point collections, in 2D or 3D.
 */
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public static class PolylineExtender
    {
        public static Point2dCollection Coordinates(this Polyline polyline)
        {
            Point2dCollection collection = new Point2dCollection();

            // Walks the vertices by index from 0 to NumberOfVertices - 1. A closed polyline's
            // first vertex is not repeated at the end, and a polyline with no vertices gives an
            // empty collection.
            for (int i = 0; i < polyline.NumberOfVertices; i++)
            {
                collection.Add(polyline.GetPoint2dAt(i));
            }

            return collection;
        }

        public static Point3dCollection Coordinates3d(this Polyline polyline)
        {
            Point3dCollection collection = new Point3dCollection();

            for (int i = 0; i < polyline.NumberOfVertices; i++)
            {
                collection.Add(polyline.GetPoint3dAt(i));
            }

            return collection;
        }
    }
}
