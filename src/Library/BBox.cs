using System;

namespace Library
{
    /// <summary>
    /// Axis-aligned box grown point by point. Min and Max are null until the first Add.
    /// </summary>
    public class BBox
    {
        public Point Min { get; private set; }
        public Point Max { get; private set; }

        public void Add(Point p)
        {
            if (Min == null)
            {
                Min = p;
                Max = p;
                return;
            }
            Min = new Point(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z));
            Max = new Point(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z));
        }

        /// <summary>
        /// False for null and for a box that no point was added to.
        /// </summary>
        public static bool IsValid(BBox box)
        {
            return box != null && box.Min != null && box.Max != null;
        }
    }
}
