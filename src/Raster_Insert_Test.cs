/*
 * A test case that inserts a raster image, read from a fixed file path, at the origin and commits
 * it in the transaction that the base class starts.
 */
namespace ZWLibrary
{
    using ZwSoft.ZwCAD.Geometry;
    using ZWTests;
    class Raster_Insert_Test : T_TestCase
    {
        string rasterPath = @"f:\Projects\ZW_OSM\ZW_OSM\bin\Debug\12\2263_1391.png";

        public override void Evaluate()
        {
            startTransaction();
            var raster = new Raster(rasterPath);

            var origin = Point2d.Origin;
            var size = new Point2d(256, 256);

            // The extents take origin and size as opposite corners, giving (0, 0) to (256, 256).
            raster.Insert(Point2d.Origin, new ZwSoft.ZwCAD.DatabaseServices.Extents2d(origin, size), tr);

            tr.Commit();
        }
    }
}
