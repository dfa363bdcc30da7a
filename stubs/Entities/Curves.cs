// ZWCAD stand-in: curves (Curve, Line, Polyline with bulges and widths, Spline) with real geometry.
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>
    /// Curve has no members in this stub, so ZWCAD's curve queries such as points at parameters,
    /// lengths and closest points cannot be called on a Line or Spline here.
    /// </summary>
    public abstract class Curve : Entity
    {
    }

    public class Line : Curve
    {
        public Line() { }
        public Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public Extents3d? Bounds => GeometricExtents;
        public override Extents3d GeometricExtents => EntityMath.Box(new[] { StartPoint, EndPoint });
        public override void TransformBy(Matrix3d m) { StartPoint = StartPoint.TransformBy(m); EndPoint = EndPoint.TransformBy(m); }
    }

    public class Polyline : Curve
    {
        struct Vertex { public Point2d P; public double Bulge, StartWidth, EndWidth; }
        List<Vertex> vertices = new List<Vertex>();

        public bool Closed { get; set; }
        public double Elevation { get; set; }
        public bool Plinegen { get; set; }
        public int NumberOfVertices => vertices.Count;

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            if (index < 0 || index > vertices.Count) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            vertices.Insert(index, new Vertex { P = pt, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
        }
        Vertex At(int i)
        {
            if (i < 0 || i >= vertices.Count) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            return vertices[i];
        }
        public Point2d GetPoint2dAt(int index) => At(index).P;
        public Point3d GetPoint3dAt(int index) { var p = At(index).P; return new Point3d(p.X, p.Y, Elevation); }

        public double ConstantWidth
        {
            get
            {
                if (vertices.Count == 0) return 0;
                double w = vertices[0].StartWidth;
                return vertices.All(v => v.StartWidth == w && v.EndWidth == w) ? w : 0;
            }
            set { for (int i = 0; i < vertices.Count; i++) { var v = vertices[i]; v.StartWidth = v.EndWidth = value; vertices[i] = v; } }
        }

        int Segments => vertices.Count < 2 ? 0 : (Closed ? vertices.Count : vertices.Count - 1);
        // Segment i runs from vertex i to vertex i+1 (the last to the first on a closed polyline).
        void Segment(int i, out Point2d a, out Point2d b, out double bulge)
        {
            a = vertices[i].P; b = vertices[(i + 1) % vertices.Count].P; bulge = vertices[i].Bulge;
        }
        static double Chord(Point2d a, Point2d b) => Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
        static double SegmentLength(Point2d a, Point2d b, double bulge)
        {
            double c = Chord(a, b);
            if (bulge == 0 || c == 0) return c;
            double t = 4 * Math.Atan(bulge);
            return Math.Abs(c * t / (2 * Math.Sin(t / 2)));
        }

        public double GetDistanceAtParameter(double param)
        {
            if (param < 0 || param > Segments + 1e-12) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            double d = 0;
            int k = (int)Math.Floor(param);
            for (int i = 0; i < k && i < Segments; i++) { Segment(i, out var a, out var b, out var bu); d += SegmentLength(a, b, bu); }
            if (k < Segments && param > k) { Segment(k, out var a, out var b, out var bu); d += (param - k) * SegmentLength(a, b, bu); }
            return d;
        }

        // The area enclosed as if closed, arcs from bulges included.
        public double Area
        {
            get
            {
                int n = vertices.Count;
                if (n < 2) return 0;
                double s = 0;
                for (int i = 0; i < n; i++)
                {
                    Point2d a = vertices[i].P, b = vertices[(i + 1) % n].P;
                    s += (a.X * b.Y - b.X * a.Y) / 2;
                    double bu = (i < n - 1 || Closed) ? vertices[i].Bulge : 0, c = Chord(a, b);
                    if (bu == 0 || c == 0) continue;
                    double t = 4 * Math.Atan(bu), r = c / (2 * Math.Sin(t / 2));
                    s += r * r / 2 * (t - Math.Sin(t));
                }
                return Math.Abs(s);
            }
        }

        /// <summary>
        /// Extents come from the vertices and the arcs of bulges only; segment widths are ignored,
        /// unlike ZWCAD, where a wide polyline's extents include its width.
        /// </summary>
        public override Extents3d GeometricExtents
        {
            get
            {
                if (vertices.Count == 0) throw new Runtime.Exception(ErrorStatus.InvalidExtents);
                var pts = vertices.Select(v => v.P).ToList();
                for (int i = 0; i < Segments; i++)
                {
                    Segment(i, out var a, out var b, out var bu);
                    double c = Chord(a, b);
                    if (bu == 0 || c == 0) continue;
                    double t = 4 * Math.Atan(bu), r = c / (2 * Math.Sin(t / 2));
                    double ang = Math.Atan2(b.Y - a.Y, b.X - a.X) + Math.PI / 2 - t / 2;
                    double cx = a.X + r * Math.Cos(ang), cy = a.Y + r * Math.Sin(ang), sa = Math.Atan2(a.Y - cy, a.X - cx);
                    for (int q = 0; q < 4; q++)
                    {
                        double qa = q * Math.PI / 2, d = t > 0 ? qa - sa : sa - qa;
                        d = ((d % (2 * Math.PI)) + 2 * Math.PI) % (2 * Math.PI);
                        if (d <= Math.Abs(t)) pts.Add(new Point2d(cx + Math.Abs(r) * Math.Cos(qa), cy + Math.Abs(r) * Math.Sin(qa)));
                    }
                }
                return EntityMath.Box(pts.Select(p => new Point3d(p.X, p.Y, Elevation)));
            }
        }

        /// <summary>
        /// Unlike ZWCAD, which refuses non-uniform scaling of a polyline, any matrix is applied:
        /// widths scale by the length of the mapped X axis, and a tilt out of the XY plane flattens
        /// the vertices, keeping only the first vertex's new Z as the elevation.
        /// </summary>
        public override void TransformBy(Matrix3d m)
        {
            var x = Vector3d.XAxis.TransformBy(m); var y = Vector3d.YAxis.TransformBy(m);
            bool mirror = x.X * y.Y - x.Y * y.X < 0;
            double s = x.Length;
            double z = Elevation;
            for (int i = 0; i < vertices.Count; i++)
            {
                var v = vertices[i];
                var p = new Point3d(v.P.X, v.P.Y, Elevation).TransformBy(m);
                v.P = new Point2d(p.X, p.Y);
                if (mirror) v.Bulge = -v.Bulge;
                v.StartWidth *= s; v.EndWidth *= s;
                vertices[i] = v;
                if (i == 0) z = p.Z;
            }
            Elevation = vertices.Count > 0 ? z : new Point3d(0, 0, Elevation).TransformBy(m).Z;
        }
    }

    public class Spline : Curve
    {
        List<Point3d> fitPoints = new List<Point3d>();
        // Control points of the curve as cubic Bezier spans (3n+1 points).
        List<Point3d> controls = new List<Point3d>();
        Vector3d startTangent, endTangent;

        /// <summary>
        /// The order and fitTolerance arguments are ignored: the curve is always cubic and passes
        /// exactly through every fit point, whereas ZWCAD honours both.
        /// </summary>
        public Spline(Point3dCollection fitPoints, Vector3d startTangent, Vector3d endTangent, int order, double fitTolerance)
        {
            foreach (Point3d p in fitPoints) this.fitPoints.Add(p);
            this.startTangent = startTangent; this.endTangent = endTangent;
            var f = this.fitPoints; int n = f.Count;
            if (n == 0) return;
            controls.Add(f[0]);
            for (int i = 0; i + 1 < n; i++)
            {
                controls.Add(f[i] + Tangent(i) * (1.0 / 3)); controls.Add(f[i + 1] - Tangent(i + 1) * (1.0 / 3)); controls.Add(f[i + 1]);
            }
        }
        // Tangent at fit point i: the given end tangents (scaled to the adjacent chord), Catmull-Rom inside.
        Vector3d Tangent(int i)
        {
            var f = fitPoints; int n = f.Count;
            if (i > 0 && i < n - 1) return (f[i + 1] - f[i - 1]) * 0.5;
            var chord = i == 0 ? f[1] - f[0] : f[n - 1] - f[n - 2];
            var t = i == 0 ? startTangent : endTangent;
            return t.Length > 0 ? t.GetNormal() * chord.Length : chord;
        }

        public void PurgeFitData() => fitPoints.Clear();

        /// <summary>
        /// The extents are sampled at 32 points per span, so they can fall slightly inside the
        /// exact box of the curve.
        /// </summary>
        public override Extents3d GeometricExtents
        {
            get
            {
                if (controls.Count == 0) throw new Runtime.Exception(ErrorStatus.InvalidExtents);
                var pts = new List<Point3d> { controls[0] };
                for (int s = 0; s + 3 < controls.Count; s += 3)
                    for (int k = 1; k <= 32; k++)
                    {
                        double t = k / 32.0, u = 1 - t;
                        Point3d p0 = controls[s], p1 = controls[s + 1], p2 = controls[s + 2], p3 = controls[s + 3];
                        pts.Add(new Point3d(
                            u * u * u * p0.X + 3 * u * u * t * p1.X + 3 * u * t * t * p2.X + t * t * t * p3.X,
                            u * u * u * p0.Y + 3 * u * u * t * p1.Y + 3 * u * t * t * p2.Y + t * t * t * p3.Y,
                            u * u * u * p0.Z + 3 * u * u * t * p1.Z + 3 * u * t * t * p2.Z + t * t * t * p3.Z));
                    }
                return EntityMath.Box(pts);
            }
        }

        public override void TransformBy(Matrix3d m)
        {
            for (int i = 0; i < fitPoints.Count; i++) fitPoints[i] = fitPoints[i].TransformBy(m);
            for (int i = 0; i < controls.Count; i++) controls[i] = controls[i].TransformBy(m);
            startTangent = startTangent.TransformBy(m); endTangent = endTangent.TransformBy(m);
        }
    }
}
