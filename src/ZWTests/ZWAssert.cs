using System;
using ZwSoft.ZwCAD.Geometry;

namespace ZWTests
{
    /// <summary>
    /// Thrown by a ZWAssert check that does not hold; T_TestSuite reports it as the test's failure.
    /// </summary>
    public class ZWAssertException : Exception
    {
        public ZWAssertException(string message) : base(message) { }
    }

    public static class ZWAssert
    {
        public static void True(bool condition)
        {
            if (!condition)
            {
                throw new ZWAssertException("expected true, got false");
            }
        }

        /// <summary>
        /// Holds when actual is within tolerance of expected, both ends included.
        /// </summary>
        public static void Equals(double actual, double expected, double tolerance)
        {
            if (!(Math.Abs(actual - expected) <= tolerance))
            {
                throw new ZWAssertException($"expected {expected} (±{tolerance}), got {actual}");
            }
        }

        /// <summary>
        /// Holds when the points are no farther apart than tolerance.
        /// </summary>
        public static void Equals(Point3d actual, Point3d expected, double tolerance)
        {
            if (!(actual.DistanceTo(expected) <= tolerance))
            {
                throw new ZWAssertException($"expected {expected} (±{tolerance}), got {actual}");
            }
        }

        /// <summary>
        /// Hides object.Equals(object, object), which would only return a bool that callers ignore.
        /// </summary>
        public static new void Equals(object actual, object expected)
        {
            if (!object.Equals(actual, expected))
            {
                throw new ZWAssertException($"expected {expected ?? "null"}, got {actual ?? "null"}");
            }
        }
    }
}
