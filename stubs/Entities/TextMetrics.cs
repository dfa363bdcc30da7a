// ZWCAD stand-in: the plain text-measuring rule (no fonts here) and small geometry helpers shared by the entities.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    internal static class TextMetrics
    {
        internal const double CharWidth = 0.6, LineSpacing = 1.5, DefaultHeight = 2.5;
        static readonly Regex codes = new Regex(@"\\[ACcFfHhQqTtWwSp][^;]*;|\\[LlOoKk]|[{}]");

        // Lines of a text after removing inline format codes; "\P" and new lines break lines.
        internal static List<string> Lines(string text)
        {
            var plain = codes.Replace(text ?? "", "").Replace("\\~", " ");
            return plain.Replace("\r", "").Split(new[] { "\\P", "\n" }, StringSplitOptions.None).ToList();
        }

        // Lines wrapped at the given width (0 or less: no wrapping), breaking at spaces where possible.
        internal static List<string> Wrap(string text, double height, double width)
        {
            var lines = Lines(text);
            if (width <= 0 || height <= 0) return lines;
            int max = Math.Max(1, (int)Math.Floor(width / (CharWidth * height) + 1e-9));
            var res = new List<string>();
            foreach (var line in lines)
            {
                var rest = line;
                while (rest.Length > max)
                {
                    int cut = rest.LastIndexOf(' ', max);
                    if (cut <= 0) cut = max;
                    res.Add(rest.Substring(0, cut).TrimEnd());
                    rest = rest.Substring(cut).TrimStart();
                }
                res.Add(rest);
            }
            return res;
        }

        internal static double Width(IEnumerable<string> lines, double height) => CharWidth * height * lines.Select(l => l.Length).DefaultIfEmpty(0).Max();
        internal static double Height(int lines, double height) => lines <= 0 ? 0 : height + (lines - 1) * LineSpacing * height;
    }

    internal static class EntityMath
    {
        internal static Vector3d Dir(double angle) => new Vector3d(Math.Cos(angle), Math.Sin(angle), 0);
        internal static double AngleOf(Vector3d v) => Math.Atan2(v.Y, v.X);
        // The point reached from p by dx along the direction of angle and dy across it.
        internal static Point3d Offset(Point3d p, double angle, double dx, double dy)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Point3d(p.X + c * dx - s * dy, p.Y + s * dx + c * dy, p.Z);
        }
        internal static Extents3d Box(IEnumerable<Point3d> points)
        {
            var e = new Extents3d();
            foreach (var p in points) e.AddPoint(p);
            return e;
        }
        internal static Extents3d NonEmpty(Extents3d e, bool any)
        {
            if (!any) throw new ZwSoft.ZwCAD.Runtime.Exception(ZwSoft.ZwCAD.Runtime.ErrorStatus.InvalidExtents);
            return e;
        }
        // Scaling about the origin by the three factors.
        internal static Matrix3d Scaling(Scale3d s)
        {
            if (s.X == s.Y && s.Y == s.Z) return Matrix3d.Scaling(s.X, Point3d.Origin);
            return new Matrix3d(new double[] { s.X, 0, 0, 0, 0, s.Y, 0, 0, 0, 0, s.Z, 0, 0, 0, 0, 1 });
        }
    }
}
