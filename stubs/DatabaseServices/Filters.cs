// ZWCAD stand-in: DatabaseServices.Filters (SpatialFilter, the clip boundary a block reference keeps in its extension dictionary)
using System.Linq;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.DatabaseServices.Filters
{
    public class SpatialFilterDefinition
    {
        readonly Point2d[] _points;
        /// <summary>
        /// Keeps only the points; the library's definition also keeps normal, elevation, clip
        /// distances and enabled.
        /// </summary>
        public SpatialFilterDefinition(Point2dCollection points, Vector3d normal, double elevation, double frontClip, double backClip, bool enabled)
        {
            _points = points == null ? new Point2d[0] : points.ToArray();
        }
        public Point2dCollection GetPoints() { var c = new Point2dCollection(); foreach (var p in _points) c.Add(p); return c; }
    }

    public class SpatialFilter : DBObject
    {
        SpatialFilterDefinition _definition;
        bool _inverted;
        public SpatialFilterDefinition Definition { get => _definition; set { Touch(); _definition = value; } }
        public bool Inverted { get => _inverted; set { Touch(); _inverted = value; } }
    }
}
