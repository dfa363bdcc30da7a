/*
 * Clips a block reference by storing a spatial filter in its extension dictionary, under
 * ACAD_FILTER and then SPATIAL. A 3D boundary is flattened to 2D and handed to the 2D Clip. That
 * overload maps the points from world space into the block's own coordinates using the inverse of
 * the block transform, builds the filter definition, then opens the extension dictionary for
 * createFilter. The block, transaction, dictionary and filter are all held as fields, so Clip must
 * set them before createFilter runs. The caller's transaction must be open during Clip and be
 * committed afterwards.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.DatabaseServices.Filters;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;


namespace ZWLibrary
{
    public class BlockClip     
    {
        DBDictionary dBDictionary;
        BlockReference block;
        Transaction tr;
        const string FILTER_DICT_NAME = "ACAD_FILTER";
        const string SPATIAL_DICT_NAME = "SPATIAL";
        /// <summary>
        /// Created once per BlockClip; Clip fills in its Definition and createFilter sets its
        /// Inverted flag before the filter is stored.
        /// </summary>
        SpatialFilter spatialFilter = new SpatialFilter();

        public BlockClip(ObjectId blockId, Transaction tr)
        {
            // Opened for write because Clip may add an extension dictionary; if the id is not a
            // block reference, block is null.
            this.block = tr.GetObject(blockId, OpenMode.ForWrite) as BlockReference;
            this.tr = tr;
        }

        public BlockClip(BlockReference block, Transaction tr)
        {
            this.block = block;
            this.tr = tr;
        }

        public ErrorStatus Clip(Point3dCollection boundary, bool invert = false)
        {
            Point2dCollection p2dcol = new Point2dCollection();
            // The Z of each point is dropped, so the boundary is treated as lying in a plane
            // parallel to XY.
            foreach (Point3d p3d in boundary)
            {
                p2dcol.Add(p3d.As2D());
            }
            return this.Clip(p2dcol, invert);
        }

        /// <summary>
        /// Returns OK once the filter is written; any exception inside the try gives (ErrorStatus)123
        /// instead.
        /// </summary>
        public ErrorStatus Clip(Point2dCollection boundary, bool invert = false)
        {
            // This runs outside the try, so a failure here reaches the caller instead of becoming
            // (ErrorStatus)123.
            if (block.ExtensionDictionary == ObjectId.Null)
            {
                block.CreateExtensionDictionary();
            }
            try
            {
                Document doc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;

                Point3d startPoint = Point3d.Origin;

                Point2dCollection clippingBoundary = this.transformToClippingBoundary(
                    boundary, block.BlockTransform);
                // The normal is the Z axis at elevation 0, the front and back clip distances are
                // positive and negative infinity, and the final true enables the clip.
                spatialFilter.Definition = new SpatialFilterDefinition(clippingBoundary, Vector3d.ZAxis, 0.0, Double.PositiveInfinity, Double.NegativeInfinity, true);

                dBDictionary = tr.GetObject(block.ExtensionDictionary, OpenMode.ForWrite) as DBDictionary;
                this.createFilter(invert);
            }
            catch (System.Exception)
            {
                return (ErrorStatus)123;
            }

            return ErrorStatus.OK;
        }

        private Point2dCollection transformToClippingBoundary(Point2dCollection coords, Matrix3d matrix)
        {
            // For example, a block inserted at (10,5) with no rotation or scale has an inverse
            // that translates by (-10,-5), so boundary point (12,7) becomes (2,2) in block
            // coordinates; the transformed Z is then discarded.
            Matrix3d inverse = matrix.Inverse();
            Point2dCollection tCoords = new Point2dCollection(coords.Count);
            foreach (Point2d pnt in coords)
            {
                Point3d p1 = new Point3d(pnt.X, pnt.Y, 0.0);
                p1 = p1.TransformBy(inverse);
                tCoords.Add(new Point2d(p1.X, p1.Y));
            }
            return tCoords;
        }

        private void createFilter(bool invert)
        {
            spatialFilter.Inverted = invert;
            // If ACAD_FILTER already exists, any old SPATIAL entry is removed and replaced by the
            // new filter. Otherwise a new filter dictionary is first added to the extension
            // dictionary and to the transaction.
            if (dBDictionary.Contains(FILTER_DICT_NAME))
            {
                DBDictionary filterDict =
                    (DBDictionary)tr.GetObject(
                        dBDictionary.GetAt(FILTER_DICT_NAME), OpenMode.ForWrite);
                if (filterDict.Contains(SPATIAL_DICT_NAME))
                {
                    filterDict.Remove(
                        SPATIAL_DICT_NAME);
                }
                filterDict.SetAt(SPATIAL_DICT_NAME, spatialFilter);
            }
            else
            {
                DBDictionary filterDict = new DBDictionary();
                dBDictionary.SetAt(FILTER_DICT_NAME, filterDict);
                this.tr.AddNewlyCreatedDBObject(filterDict, true);
                filterDict.SetAt(SPATIAL_DICT_NAME, spatialFilter);
            }
            // The filter is registered with the transaction in both branches, after SetAt has
            // given it an owner.
            this.tr.AddNewlyCreatedDBObject(spatialFilter, true);
        }
    }
}
