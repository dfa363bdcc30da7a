// ZWCAD stand-in: DatabaseServices.Extents2d and Extents3d, axis-aligned boxes (a default one is empty: NaN corners)
using System;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public struct Extents3d
    {
        static readonly Point3d Nan = new Point3d(double.NaN, double.NaN, double.NaN);
        bool _set;
        Point3d _min, _max;

        public Extents3d(Point3d a, Point3d b)
        {
            if (a.X > b.X || a.Y > b.Y || a.Z > b.Z) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidExtents);
            _set = true;
            _min = a;
            _max = b;
        }

        public Point3d MinPoint => _set ? _min : Nan;
        public Point3d MaxPoint => _set ? _max : Nan;

        public void AddPoint(Point3d p)
        {
            if (double.IsNaN(p.X) || double.IsNaN(p.Y) || double.IsNaN(p.Z)) return;
            this = _set ? new Extents3d(new Point3d(Math.Min(_min.X, p.X), Math.Min(_min.Y, p.Y), Math.Min(_min.Z, p.Z)),
                                        new Point3d(Math.Max(_max.X, p.X), Math.Max(_max.Y, p.Y), Math.Max(_max.Z, p.Z)))
                        : new Extents3d(p, p);
        }

        public void AddExtents(Extents3d e)
        {
            if (!e._set) return;
            AddPoint(e._min);
            AddPoint(e._max);
        }

        public bool IsEqualTo(Extents3d e) => _set == e._set && (!_set || (_min == e._min && _max == e._max));

        public void TransformBy(Matrix3d m)
        {
            if (!_set) return;
            Point3d lo = _min, hi = _max;
            var r = new Extents3d();
            for (int i = 0; i < 8; i++)
                r.AddPoint(new Point3d((i & 1) == 0 ? lo.X : hi.X, (i & 2) == 0 ? lo.Y : hi.Y, (i & 4) == 0 ? lo.Z : hi.Z).TransformBy(m));
            this = r;
        }
    }

    public struct Extents2d
    {
        bool _set;
        Point2d _min, _max;

        public Extents2d(double minX, double minY, double maxX, double maxY)
        {
            _set = true;
            _min = new Point2d(Math.Min(minX, maxX), Math.Min(minY, maxY));
            _max = new Point2d(Math.Max(minX, maxX), Math.Max(minY, maxY));
        }

        public Extents2d(Point2d a, Point2d b) : this(a.X, a.Y, b.X, b.Y) { }

        public Point2d MinPoint => _set ? _min : new Point2d(double.NaN, double.NaN);
        public Point2d MaxPoint => _set ? _max : new Point2d(double.NaN, double.NaN);
    }
}
