// ZWCAD stand-in: DatabaseServices.Filters (SpatialFilter, the clip boundary a block reference keeps in its extension dictionary)
using System.Linq;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.DatabaseServices.Filters
{
    public class SpatialFilterDefinition
    {
        readonly Point2d[] _points;
        public SpatialFilterDefinition(Point2dCollection points, Vector3d normal, double elevation, double frontClip, double backClip, bool enabled)
        {
            _points = points == null ? new Point2d[0] : points.ToArray();
            Normal = normal; Elevation = elevation; FrontClip = frontClip; BackClip = backClip; Enabled = enabled;
        }
        public Point2dCollection GetPoints() { var c = new Point2dCollection(); foreach (var p in _points) c.Add(p); return c; }
        public Vector3d Normal { get; }
        public double Elevation { get; }
        public double FrontClip { get; }
        public double BackClip { get; }
        public bool Enabled { get; }
    }

    public class SpatialFilter : DBObject
    {
        SpatialFilterDefinition _definition;
        bool _inverted;
        public SpatialFilterDefinition Definition { get => _definition; set { Touch(); _definition = value; } }
        public bool Inverted { get => _inverted; set { Touch(); _inverted = value; } }
    }
}
