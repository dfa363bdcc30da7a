/*
 * Extension methods that measure and convert bounding boxes. The ObjectIdCollection and
 * List<Entity> overloads union entity extents, and the rest derive sizes, corners, centres and
 * conversions between Extents2d, Extents3d and the BBox type. The union overloads pass exceptions
 * to ZWPrinter.Print and return a default Extents3d instead of throwing. The overload without a
 * transaction opens one on the active document and delegates to the overload that takes one.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using Library;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary
{
    public static class ExtentsExtender
    {
        public static Extents3d GeometricExtents(this ObjectIdCollection ids)
        {
            Editor ed = Core.Application.DocumentManager.MdiActiveDocument.Editor;
            try
            {
                using (Transaction tr = ed.Document.TransactionManager.StartTransaction())
                {
                   // The inner overload catches its own exceptions, so this commit runs even when
                   // reading the extents failed, and the caller then receives a default Extents3d.
                   Extents3d res = ids.GeometricExtents(tr);
                    tr.Commit();
                    return res;
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            return new Extents3d();
        }
        public static Extents3d GeometricExtents(this ObjectIdCollection ids, Transaction tr)
        {
            try
            {
                Extents3d ext = new Extents3d();
                foreach (ObjectId id in ids)
                {
                    var dbObject = (Entity)tr.GetObject(id, OpenMode.ForRead);
                    if (dbObject == null) continue;
                    var curExt = dbObject.GeometricExtents;
                    // A default Extents3d marks that nothing has been added yet; the first entity
                    // replaces it and later ones widen it, so extents (0,0)-(2,1) and (1,-1)-(3,0)
                    // give (0,-1)-(3,1).
                    if (ext.IsEqualTo(new Extents3d())) //inizializza il bordo x la prima entity
                        ext = curExt;
                    else
                        ext.AddExtents(curExt);
                }
                return ext;
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            return new Extents3d();
        }
        /// <summary>
        /// Unions the extents of entities that are already open, in list order, with the same
        /// first-entity rule; an exception from any entity abandons the whole result and a default
        /// Extents3d is returned.
        /// </summary>
        public static Extents3d GeometricExtents(this List<Entity> entities, Transaction tr)
        {
            try
            {
                Extents3d extx = new Extents3d();
                entities.ForEach((e) =>
                {
                    Extents3d tmpex = e.GeometricExtents;
                    if(extx.IsEqualTo(new Extents3d())) extx = tmpex;
                    else extx.AddExtents(tmpex);
                });
                return extx;
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            return new Extents3d();
        }
        /// <summary>
        /// Declared on ref Extents3d so the caller's struct grows in place; the 2D point is lifted
        /// to Z 0 before AddPoint.
        /// </summary>
        public static void AddPoint (this ref Extents3d ext, Point2d px)
        {
            ext.AddPoint(new Point3d(px.X, px.Y, 0));
        }
        /// <summary>
        /// Derived from the corners: for example, MinPoint (1,2) and MaxPoint (4,7) give width 3
        /// and height 5. The Extents2d overloads below work the same way.
        /// </summary>
        public static double Width(this Extents3d ext)
        {
            return ext.MaxPoint.X - ext.MinPoint.X;
        }
        public static double Height(this Extents3d ext)
        {
            return ext.MaxPoint.Y - ext.MinPoint.Y;
        }
        public static double Width(this Extents2d ext)
        {
            return ext.MaxPoint.X - ext.MinPoint.X;
        }
        public static double Height(this Extents2d ext)
        {
            return ext.MaxPoint.Y - ext.MinPoint.Y;
        }
        public static Extents2d To2d(this Extents3d ext)
        {
            return new Extents2d(ext.MinPoint.X, ext.MinPoint.Y, ext.MaxPoint.X, ext.MaxPoint.Y);
        }
        public static Vector2d Size (this Extents2d ext)
        {
            return ext.MaxPoint - ext.MinPoint;
        }
        public static Vector3d Size(this Extents3d ext)
        {
            return ext.MaxPoint - ext.MinPoint;
        }
        /// <summary>
        /// Both corners are flattened to Z 0; the box starts at the Min corner and is grown to the
        /// Max corner.
        /// </summary>
        public static Extents3d ToExtents (this BBox area)
        {
            Extents3d ext = new Extents3d(new Point3d(area.Min.X, area.Min.Y, 0), new Point3d(area.Min.X, area.Min.Y, 0));
            ext.AddPoint(new Point3d(area.Min.X, area.Min.Y, 0));
            ext.AddPoint(new Point3d(area.Max.X, area.Max.Y, 0));
            return ext;
        }
        /// <summary>
        /// Corners for a Y-up layout: LeftTop pairs the smallest X with the largest Y, RightBottom
        /// the largest X with the smallest Y, and both take the minimum Z.
        /// </summary>
        public static Point3d LeftTop(this Extents3d area)
        {
            return new Point3d(area.MinPoint.X, area.MaxPoint.Y, area.MinPoint.Z);
        }
        public static Point3d RightBottom(this Extents3d area)
        {
            return new Point3d(area.MaxPoint.X, area.MinPoint.Y, area.MinPoint.Z);
        }
        public static BBox ToBBox(this Extents2d area)
        {
            BBox bb = new BBox();
            bb.Add(new Point(area.MinPoint.X, area.MinPoint.Y, 0));
            bb.Add(new Point(area.MaxPoint.X, area.MaxPoint.Y, 0));
            return bb;
        }
        /// <summary>
        /// As in the 2D overload, Z is set to 0 for both corners handed to BBox.Add.
        /// </summary>
        public static BBox ToBBox(this Extents3d area)
        {
            BBox bb = new BBox();
            bb.Add(new Point(area.MinPoint.X, area.MinPoint.Y, 0));
            bb.Add(new Point(area.MaxPoint.X, area.MaxPoint.Y, 0));
            return bb;
        }
        /// <summary>
        /// Tests X and Y only, with inclusive bounds, so a point lying on an edge counts as inside
        /// and any Z is accepted.
        /// </summary>
        public static bool Contains (this Extents3d area, Point3d px)
        {
            if (px.X < area.MinPoint.X) return false;
            if (px.X > area.MaxPoint.X) return false;
            if (px.Y < area.MinPoint.Y) return false;
            if (px.Y > area.MaxPoint.Y) return false;
            return true;
        }
        /// <summary>
        /// Midpoint of the two corners: for example, MinPoint (0,0,0) and MaxPoint (4,2,6) give
        /// (2,1,3).
        /// </summary>
        public static Point3d Center(this Extents3d area)
        {
            return area.MinPoint + (area.MaxPoint - area.MinPoint) * 0.5;
        }
    }
}
