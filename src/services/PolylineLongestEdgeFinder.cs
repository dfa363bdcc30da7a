/*
 * Extension methods that find a polyline's longest edge from the distance differences between
 * consecutive integer parameters, and the angle between that edge and a reference vector.
 */
using Library;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary.services
{
    public static class PolylineLongestEdgeFinder
    {
        /// <summary>
        /// Edges indexed from 1 to NumberOfVertices - 1
        /// </summary>
        public static int LongestEdgeIndex(this Polyline polyline)
        {
            // Starts from edge 1's length, and only a strictly longer edge replaces it, so ties
            // keep the lower index; edge lengths 3, 5, 5 give index 2.
            double max = polyline.GetDistanceAtParameter(1);
            int maxIndex = 1;
            for (int i = 1; i < polyline.NumberOfVertices; i++)
            {
                var p = polyline.GetDistanceAtParameter(i);
                var p_1 = polyline.GetDistanceAtParameter(i - 1);
                var edgelen = p - p_1;
                if (edgelen > max)
                {
                    max = edgelen;
                    maxIndex = i;
                }
            }
            return maxIndex;
        }

        public static double LongestEdgeRotation(this Polyline polyline, Vector3d referenceVector)
        {
            var index = polyline.LongestEdgeIndex();
            // The edge vector points from vertex index back to vertex index-1, and GetAngleTo
            // gives an unsigned angle in radians between 0 and pi.
            return (polyline.GetPoint3dAt(index-1) - polyline.GetPoint3dAt(index)).GetAngleTo(referenceVector);
        }
    }
}
