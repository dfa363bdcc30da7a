/*
 * Computes one axis-aligned box that encloses a list of MText entities, using the bounding points
 * each entity reports, as either 2D extents or 3D extents lying flat at Z = 0. Both methods run
 * the same min/max scan over every point of every label and return null for a null or empty list.
 */
using System.Collections.Generic;

namespace ZWLibrary
{
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.Geometry;

    public class MTextsRealExtentsCalculator
    {
        public static Extents2d? GetRealExtents2d(List<MText> labels)
        {
            if (labels == null || labels.Count == 0)
            {
                return null;
            }

            // Bounds start inverted so the first point sets all four; e.g. points (1, 2) and (4,
            // -3) end as min (1, -3) and max (4, 2).
            var minX = double.MaxValue;
            var minY = double.MaxValue;
            var maxX = double.MinValue;
            var maxY = double.MinValue;

            foreach (var label in labels)
            {
                var pts = label.GetBoundingPoints();

                foreach (var pt in pts)
                {
                    if (pt.X < minX) minX = pt.X;
                    if (pt.Y < minY) minY = pt.Y;

                    if (pt.X > maxX) maxX = pt.X;
                    if (pt.Y > maxY) maxY = pt.Y;
                }
            }

            return new Extents2d(minX, minY, maxX, maxY);
        }

        public static Extents3d? GetRealExtents3d(List<MText> labels)
        {
            if (labels == null || labels.Count == 0)
            {
                return null;
            }

            var minX = double.MaxValue;
            var minY = double.MaxValue;
            var maxX = double.MinValue;
            var maxY = double.MinValue;

            foreach (var label in labels)
            {
                var pts = label.GetBoundingPoints();

                foreach (var pt in pts)
                {
                    if (pt.X < minX) minX = pt.X;
                    if (pt.Y < minY) minY = pt.Y;

                    if (pt.X > maxX) maxX = pt.X;
                    if (pt.Y > maxY) maxY = pt.Y;
                }
            }

            // Only X and Y are scanned, so both corners sit at Z = 0 whatever the labels'
            // elevation.
            return new Extents3d(new Point3d(minX, minY, 0), new Point3d(maxX, maxY, 0));
        }
    }
}
