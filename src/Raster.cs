/*
 * Defines and places a raster image from a file path in the active document. Def finds or creates
 * the image definition in the image dictionary through the transaction stored in _tr, so Import or
 * Insert must set that field first. Insert builds the image entity at the requested size and moves
 * it to the given point. It then appends the image to model space or a given space and links it to
 * the definition.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using System;
using System.IO;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWLibrary
{
    public class Raster
    {
        private readonly string _path;
        /// <summary>
        /// Set by Import and by the four-argument Insert, and read only by Def; calling Def before
        /// either leaves it null.
        /// </summary>
        private Transaction _tr;

        public RasterImage Image;

        public Raster(string path)
        {
            _path = path;
        }

        public RasterImageDef Def()
        {
            // A missing file returns null; Insert then fails on def.ObjectId, prints the exception
            // and returns null.
            if (!File.Exists(_path))
            {
                return null;
            }

            // Definitions are keyed by file name without extension; a file of the same name in
            // another folder gets its own definition under the next free key (name_1, name_2...).
            string key = Path.GetFileNameWithoutExtension(_path);

            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            ObjectId dictId = RasterImageDef.GetImageDictionary(db);
            if (dictId.IsNull)
            {
                dictId = RasterImageDef.CreateImageDictionary(db);
            }

            DBDictionary dict = _tr.GetObject(dictId, OpenMode.ForRead) as DBDictionary;

            // For example, for a\logo.png with "logo" already defined for b\logo.png, the key
            // becomes "logo_1", then "logo_2" if yet another file holds that key. The loop stops
            // at a free key or at one whose file matches this path, ignoring case.
            for (int n = 1; dict.Contains(key) && !string.Equals((_tr.GetObject(dict.GetAt(key), OpenMode.ForRead) as RasterImageDef).SourceFileName,
                                                                 _path, StringComparison.OrdinalIgnoreCase); n++)
                key = Path.GetFileNameWithoutExtension(_path) + "_" + n;

            // An existing definition of this file is reused.
            if (dict.Contains(key))
            {
                var retrievedId = dict.GetAt(key);

                RasterImageDef retrievedDef =
                    _tr.GetObject(retrievedId, OpenMode.ForWrite) as RasterImageDef;

                return retrievedDef;
            }

            RasterImageDef newDef = new RasterImageDef
            {
                SourceFileName = _path
            };
            newDef.Load();

            // The dictionary was opened for read, so it is upgraded only here, when a new
            // definition must be stored.
            if (!dict.IsWriteEnabled) dict.UpgradeOpen();

            ObjectId newDefId = dict.SetAt(key, newDef);
            _tr.AddNewlyCreatedDBObject(newDef, true);

            return newDef;
        }

        /// <summary>
        /// Imports raster to db
        /// </summary>
        /// <returns>raster def</returns>
        public RasterImageDef Import(Transaction tr)
        {
            _tr = tr;

            return Def();
        }

        /// <summary>
        /// Inserts raster into model space using the given transaction
        /// </summary>
        /// <returns>raster</returns>
        public RasterImage Insert(Point2d px, Vector2d size, Transaction tr)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            var blkTbl = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

            var btr = tr.GetObject(blkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

            return Insert(px, size, tr, btr);
        }

        public RasterImage Insert(Point2d px, Vector2d size, Transaction tr, BlockTableRecord space)
        {
                try
                {
                    _tr = tr;
                    RasterImageDef def = Def();

                    Image = new RasterImage
                    {
                        ImageDefId = def.ObjectId
                    };

                    // The lengths of the axis vectors set the image's width and height in drawing
                    // units. A size of (200, 100) gives an image 200 wide and 100 tall with its
                    // corner at the origin.
                    Vector3d horizontalX = new Vector3d(size.X, 0, 0);
                    Vector3d verticalY = new Vector3d(0, size.Y, 0);

                    var coord = new CoordinateSystem3d(Point3d.Origin, horizontalX, verticalY);
                    Image.Orientation = coord;

                    Image.ImageTransparency = true;
                    Image.ShowImage = true;

                    // The image is then shifted so that the corner moves from the origin to px.
                    Image.TransformBy(Matrix3d.Displacement(px.As3D().GetAsVector()));

                    space.AppendEntity(Image);
                    tr.AddNewlyCreatedDBObject(Image, true);

                    RasterImage.EnableReactors(true);

                    // The association comes after AppendEntity and AddNewlyCreatedDBObject, so
                    // both the image and the definition are already database objects when they are
                    // linked.
                    Image.AssociateRasterDef(def);

                    return Image;
                }
                catch (Exception ex)
                {
                    ZWPrinter.Print(ex);
                }

            return null;
        }

        /// <summary>
        /// Only the extents' Width and Height are used; the image is placed at px, not at the
        /// extents' own corner.
        /// </summary>
        public RasterImage Insert(Point2d px, Extents3d size, Transaction tr)
        {
            return Insert(px, new Vector2d(size.Width(), size.Height()), tr);
        }

        public RasterImage Insert(Point2d px, Extents2d size, Transaction tr)
        {
            return Insert(px, new Vector2d(size.Width(), size.Height()), tr);
        }
    }
}
