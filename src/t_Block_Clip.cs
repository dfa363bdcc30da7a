/*
 * A test case that builds a block definition holding a raster image and places a reference to it
 * at the origin of the current space. It then clips that reference with a triangular boundary and
 * compares the clip result with OK through ZWAssert. Initialize and Evaluate each start a
 * transaction through the base class and commit it. The reference kept in a field carries over
 * between them, so Initialize must run first.
 */
namespace ZWLibrary
{
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using Geo = ZwSoft.ZwCAD.Geometry;

    using ZwSoft.ZwCAD.GraphicsInterface;
    using ZwSoft.ZwCAD.Runtime;
    using ZWTests;
    using Geom = ZwSoft.ZwCAD.Geometry;

    internal class t_Block_Clip : T_TestCase
    {
        Database db = HostApplicationServices.WorkingDatabase;
        string rasterPath = @"f:\Projects\ZW_OSM\ZW_OSM\bin\Debug\OSM_Maps\12\2263_1391.png";
        BlockTableRecord def;
        BlockReference reference;

        public override ErrorStatus Initialize()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            startTransaction();

            def = BlockFactory.CreatePseudoAnonymous("", tr);
            var raster = new Raster(rasterPath);
            // The raster goes into the new definition at its origin rather than into the current
            // space.
            raster.Insert(Geom.Point2d.Origin, new Geom.Vector2d(1000, 1000), tr, def);

            reference = new BlockReference(ZwSoft.ZwCAD.Geometry.Point3d.Origin, def.Id);

            Database db = HostApplicationServices.WorkingDatabase;
            var ms = tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

            // The reference is appended to the current space and registered with the transaction
            // before the commit, so it has a database id by the time Evaluate reads it.
            ms.AppendEntity(reference);
            tr.AddNewlyCreatedDBObject(reference, true);

            tr.Commit();
            return ErrorStatus.OK;
        }

        public override void Evaluate()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;

                // CS doesn’t have any concept of resources in the code like in Lisp,
                // in CS you need to access these resources and dispose them when done
                using (DocumentLock dl = doc.LockDocument())
                {
                    var db = doc.Database;
                    var ed = doc.Editor;

                    startTransaction();
                    var block = new BlockClip(reference.ObjectId, tr);
                    ZWAssert.Equals(block.Clip(Boundary, true), ErrorStatus.OK);
                    tr.Commit();
                }
            }
            catch (ZwSoft.ZwCAD.Runtime.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The triangle is closed: its first point, (150, 150), is repeated at the end, and each
        /// read builds a new collection.
        /// </summary>
        Geo.Point2dCollection Boundary
        {
            get
            {
                var result = new Geo.Point2dCollection();
                result.Add(new Geo.Point2d(150, 150));
                result.Add(new Geo.Point2d(250, 50));
                result.Add(new Geo.Point2d(350, 250));
                result.Add(new Geo.Point2d(150, 150));

                return result;
            }
        }
    }
}
