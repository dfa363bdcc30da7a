/*
 * Returns the Area property of the polyline given to the constructor.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary.services.AreaReaders
{
    class PolylineAreaReader : IAreaReader
    {
        private Polyline polyline;

        public PolylineAreaReader( Polyline polyline)
        {
            this.polyline = polyline;
        }

        public double Area()
        {
            return polyline.Area;
        }
    }
}
