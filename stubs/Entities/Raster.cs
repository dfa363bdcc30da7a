// ZWCAD stand-in: RasterImage (a placed parallelogram) and RasterImageDef (the image file, read with System.Drawing).
using System;
using System.Collections.Generic;
using System.IO;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public class RasterImage : Entity
    {
        static bool reactors;
        Point3d origin;
        Vector3d u = Vector3d.XAxis, v = Vector3d.YAxis;

        public ObjectId ImageDefId { get; set; }
        public bool ImageTransparency { get; set; }
        public bool ShowImage { get; set; }
        public CoordinateSystem3d Orientation
        {
            get => new CoordinateSystem3d(origin, u, v);
            set { origin = value.Origin; u = value.Xaxis; v = value.Yaxis; }
        }
        public Point3d Position => origin;
        // Angle of the image's bottom edge; setting it turns the image about its position.
        public double Rotation
        {
            get => EntityMath.AngleOf(u);
            set
            {
                var m = Matrix3d.Rotation(value - Rotation, u.CrossProduct(v).Length > 0 ? u.CrossProduct(v).GetNormal() : Vector3d.ZAxis, origin);
                u = u.TransformBy(m); v = v.TransformBy(m);
            }
        }

        public static void EnableReactors(bool enable) => reactors = enable;

        // Links the image to its definition; with reactors on, the definition also records the image.
        public void AssociateRasterDef(RasterImageDef imageDef)
        {
            if (imageDef == null) throw new Runtime.Exception(ErrorStatus.NullEntityPointer);
            ImageDefId = imageDef.ObjectId;
            // The definition keeps a plain list of image ids, filled only when reactors are on and
            // the image already has an id; ZWCAD instead attaches a reactor object to the
            // definition.
            if (reactors && !ObjectId.IsNull && !imageDef.images.Contains(ObjectId)) imageDef.images.Add(ObjectId);
        }

        public override Extents3d GeometricExtents => EntityMath.Box(new[] { origin, origin + u, origin + v, origin + u + v });
        public override void TransformBy(Matrix3d m)
        {
            origin = origin.TransformBy(m); u = u.TransformBy(m); v = v.TransformBy(m);
        }
    }

    public class RasterImageDef : DBObject
    {
        const string DictName = "ACAD_IMAGE_DICT";
        internal List<ObjectId> images = new List<ObjectId>();

        public string SourceFileName { get; set; } = "";
        // Pixel size of the image, known after Load.
        public Vector2d Size { get; private set; }

        public void Load()
        {
            if (string.IsNullOrEmpty(SourceFileName) || !File.Exists(SourceFileName)) throw new Runtime.Exception(ErrorStatus.FileNotFound);
            using (var img = System.Drawing.Image.FromFile(SourceFileName)) Size = new Vector2d(img.Width, img.Height);
        }

        public static ObjectId GetImageDictionary(Database database)
        {
            var nod = database.NamedObjectsDictionaryId.Target as DBDictionary;
            return nod != null && nod.Contains(DictName) ? nod.GetAt(DictName) : ObjectId.Null;
        }

        public static ObjectId CreateImageDictionary(Database database)
        {
            using (var tr = database.TransactionManager.StartTransaction())
            {
                var nod = (DBDictionary)tr.GetObject(database.NamedObjectsDictionaryId, OpenMode.ForWrite);
                ObjectId id;
                if (nod.Contains(DictName)) id = nod.GetAt(DictName);
                else
                {
                    var dict = new DBDictionary();
                    id = nod.SetAt(DictName, dict);
                    tr.AddNewlyCreatedDBObject(dict, true);
                }
                tr.Commit();
                id.Target._open = 0; // the host leaves the dictionary closed
                return id;
            }
        }
    }
}
