/*
 * Changes the active document's view to show given objects, groups, extents or the whole drawing.
 * Most calls reduce to Extends(Extents3d), which maps the extents into view coordinates and writes
 * width, height and center straight into the current view record. Scale and Center instead queue
 * ZOOM command strings on the command line, with numbers formatted to the LUPREC precision.
 * ByWindow builds its own view-to-world matrix and keeps the view's aspect ratio.
 */
using ZwSoft.ZwCAD.Runtime;
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;
using System.Globalization;
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    public class Zoom
    {
        /// <summary>
        /// A null collection is ignored; otherwise the combined extents from GeometricExtents
        /// decide the view.
        /// </summary>
        public static void Objects(ObjectIdCollection ids)
        {
            if (ids == null)
                return;
            Extends(ids.GeometricExtents());
        }

        public static void Objects(ObjectIdCollection ids, Transaction tr)
        {
            if (ids == null)
                return;
            Extends(ids.GeometricExtents(tr));
        }

        public static void Extends(ObjectIdCollection ids, Transaction tr)
        {
            Objects(ids, tr);
        }

        /// <summary>
        /// A null id is ignored; otherwise the entity's geometric extents are read through tr.
        /// </summary>
        public static void Extends(ObjectId id, Transaction tr)
        {
            if (id.IsNull)
                return;
            Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
            Extends(ent.GeomExtents);
        }

        public static void Extends(Extents2d ext)
        {
            Extends(new Extents3d(ext.MinPoint.As3D(), ext.MaxPoint.As3D()));
        }

        /// <summary>
        /// Any NaN corner coordinate leaves the view unchanged.
        /// </summary>
        public static void Extends(Extents3d ext)
        {
            if (Double.IsNaN(ext.MinPoint.X))
                return;
            if (Double.IsNaN(ext.MinPoint.Y))
                return;
            if (Double.IsNaN(ext.MaxPoint.X))
                return;
            if (Double.IsNaN(ext.MaxPoint.Y))
                return;

            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            using (ViewTableRecord view = ed.GetCurrentView())
            {
                // Extents are moved into eye coordinates first, so width and height are measured
                // along the screen axes. For example, eye-space corners (0,0) and (100,50) give
                // width 100, height 50 and center (50,25).
                ext.TransformBy(view.WorldToEye());
                view.Width = ext.MaxPoint.X - ext.MinPoint.X;
                view.Height = ext.MaxPoint.Y - ext.MinPoint.Y;
                view.CenterPoint = new Point2d(
                    (ext.MaxPoint.X + ext.MinPoint.X) / 2.0,
                    (ext.MaxPoint.Y + ext.MinPoint.Y) / 2.0);
                ed.SetCurrentView(view);
            }
        }

        /// <summary>
        /// Zooms to the working database's extents, with UpdateExt(true) recomputing Extmin and
        /// Extmax first. The view math matches Extends(Extents3d) but without the NaN checks.
        /// </summary>
        public static void Extends()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Extents3d ext = new Extents3d();
            Database db = HostApplicationServices.WorkingDatabase;
            db.UpdateExt(true);
            ext.AddPoint(db.Extmin);
            ext.AddPoint(db.Extmax);

            Editor ed = doc.Editor;
            using (ViewTableRecord view = ed.GetCurrentView())
            {
                ext.TransformBy(view.WorldToEye());
                view.Width = ext.MaxPoint.X - ext.MinPoint.X;
                view.Height = ext.MaxPoint.Y - ext.MinPoint.Y;
                view.CenterPoint = new Point2d(
                    (ext.MaxPoint.X + ext.MinPoint.X) / 2.0,
                    (ext.MaxPoint.Y + ext.MinPoint.Y) / 2.0);
                ed.SetCurrentView(view);
            }
        }

        /// <summary>
        /// Builds a relative zoom string, such as "_ZOOM _S 1.5000x " for factor 1.5 with LUPREC 4.
        /// It uses a dot decimal separator, no grouping and LUPREC decimals, and the x suffix
        /// scales relative to the current view.
        /// </summary>
        public static void Scale(double factor)
        {
            CmdEcho ent = new CmdEcho();
            NumberFormatInfo formatInfo = new NumberFormatInfo();
            formatInfo.NumberDecimalSeparator = ".";
            formatInfo.NumberDecimalDigits = new ZWVariable("LUPREC").GetAsInt();
            formatInfo.NumberGroupSeparator = "";

            string cmd = "_ZOOM _S " + factor.ToString("N", formatInfo) + "x ";
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // SendStringToExecute queues the string, so the zoom runs after the calling code
            // returns.
            doc.SendStringToExecute(cmd, true, false, true);
        }

        /// <summary>
        /// Command echo is turned off around queuing a string of the form "_ZOOM _c X,Y". The two
        /// trailing spaces answer the center and magnification prompts as Enter would, keeping the
        /// default size.
        /// </summary>
        public static void Center(Point3d center)
        {
            CmdEcho ent = new CmdEcho();
            ent.Off();

            NumberFormatInfo formatInfo = new NumberFormatInfo();
            formatInfo.NumberDecimalSeparator = ".";
            formatInfo.NumberDecimalDigits = new ZWVariable("LUPREC").GetAsInt();
            formatInfo.NumberGroupSeparator = "";

            string cmd = "_ZOOM _c " +
                         center.X.ToString("N", formatInfo) + "," +
                         center.Y.ToString("N", formatInfo) + "  ";

            Document doc = Application.DocumentManager.MdiActiveDocument;
            doc.SendStringToExecute(cmd, true, false, true);
            ent.Restore();
        }

        /// <summary>
        /// When both pMin and pMax are the origin, the window falls back to drawing extents. It
        /// uses model extents in model space, paper extents when the paper space viewport (CVPORT
        /// 1) is active, and model extents inside a floating viewport.
        /// </summary>
        private static void ByWindow(Point3d pMin, Point3d pMax, Point3d pCenter, double dFactor)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database database = doc.Database;
            int viewport = Convert.ToInt32(Application.GetSystemVariable("CVPORT"));
            if (database.TileMode)
            {
                if (pMin.Equals(new Point3d()) && pMax.Equals(new Point3d()))
                {
                    pMin = database.Extmin;
                    pMax = database.Extmax;
                }
            }
            else if (viewport == 1)
            {
                if (pMin.Equals(new Point3d()) && pMax.Equals(new Point3d()))
                {
                    pMin = database.Pextmin;
                    pMax = database.Pextmax;
                }
            }
            else if (pMin.Equals(new Point3d()) && pMax.Equals(new Point3d()))
            {
                pMin = database.Extmin;
                pMax = database.Extmax;
            }
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                using (ViewTableRecord activeView = doc.Editor.GetCurrentView())
                {
                    // The matrix maps view coordinates to world coordinates from the view
                    // direction, target and twist; its inverse below maps the window into the
                    // view's plane.
                    Matrix3d matrix3d = Matrix3d.PlaneToWorld(activeView.ViewDirection);
                    matrix3d = Matrix3d.Displacement(activeView.Target - Point3d.Origin) * matrix3d;
                    matrix3d = Matrix3d.Rotation(-activeView.ViewTwist, activeView.ViewDirection, activeView.Target) * matrix3d;
                    // A non-origin pCenter replaces the window with one of the current view's size
                    // centered on that point.
                    if (pCenter.DistanceTo(Point3d.Origin) != 0.0)
                    {
                        pMin = new Point3d(pCenter.X - activeView.Width / 2.0, pCenter.Y - activeView.Height / 2.0, 0.0);
                        pMax = new Point3d(activeView.Width / 2.0 + pCenter.X, activeView.Height / 2.0 + pCenter.Y, 0.0);
                    }
                    Extents3d extents3d;
                    // Passing the corners through a Line's bounds orders them into a proper
                    // minimum and maximum.
                    using (Line line = new Line(pMin, pMax))
                    {
                        extents3d = new Extents3d(line.Bounds.Value.MinPoint, line.Bounds.Value.MaxPoint);
                    }
                    double aspect = activeView.Width / activeView.Height;
                    matrix3d = matrix3d.Inverse();
                    extents3d.TransformBy(matrix3d);
                    double width;
                    double height;
                    Point2d point2d;
                    if (pCenter.DistanceTo(Point3d.Origin) != 0.0)
                    {
                        width = activeView.Width;
                        height = activeView.Height;
                        if (dFactor == 0.0)
                        {
                            pCenter = pCenter.TransformBy(matrix3d);
                        }
                        point2d = new Point2d(pCenter.X, pCenter.Y);
                    }
                    else
                    {
                        Point3d maxPoint = extents3d.MaxPoint;
                        Point3d minPoint = extents3d.MinPoint;
                        width = maxPoint.X - minPoint.X;
                        height = maxPoint.Y - minPoint.Y;
                        point2d = new Point2d((maxPoint.X + minPoint.X) * 0.5, (maxPoint.Y + minPoint.Y) * 0.5);
                    }
                    // Height is raised to match the view's aspect, so the whole window stays
                    // visible; with aspect 2, width 100 and height 30, 100 > 60 gives height 50.
                    if (width > height * aspect)
                    {
                        height = width / aspect;
                    }
                    // With dFactor 0 the view size is left as is and only the center changes;
                    // otherwise both sides are scaled by it.
                    if (dFactor != 0.0)
                    {
                        activeView.Height = height * dFactor;
                        activeView.Width = width * dFactor;
                    }
                    activeView.CenterPoint = point2d;
                    doc.Editor.SetCurrentView(activeView);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Gathers every entity id of each group through GroupFactory and zooms to their combined
        /// extents.
        /// </summary>
        public static void Groups(ObjectIdCollection groups)
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            foreach (ObjectId id in groups)
            {
                ObjectId[] row = GroupFactory.Get(id).GetAllEntityIds();
                ids.Add(row);
            }
            Objects(ids);
        }
    }
}
