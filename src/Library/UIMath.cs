using System;

namespace Library
{
    public static class UIMath
    {
        /// <summary>
        /// Angle of the vector (x, y) from the X axis over the full turn, in the range (0, 2π] that
        /// AngleCalculator uses: (1, 0) gives 2π, (0, 1) gives π/2 and (0, -1) gives 3π/2.
        /// </summary>
        public static double Atan(double y, double x)
        {
            double angle = Math.Atan2(y, x);
            return angle > 0 ? angle : angle + 2 * Math.PI;
        }
    }
}
