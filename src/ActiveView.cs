/*
 * Computes the current view's rectangle as 2D extents. It reads the center point, width and height
 * from the active document editor's current view record and disposes that record when done.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWLibrary
{
    public class ActiveView
    {
        public static Extents2d Extents
        {
            get {
                using (ViewTableRecord viewTable = Application.DocumentManager.MdiActiveDocument.Editor.GetCurrentView())
                {
                    {
                        // Adding the two opposite corners lets Extents3d sort out min and max; for
                        // example center (10,5), width 4 and height 2 give (8,4) to (12,6).
                        Extents3d ext = new Extents3d();
                        Point3d center = new Point3d(
                            viewTable.CenterPoint.X,
                            viewTable.CenterPoint.Y,
                            0d);
                        double width = viewTable.Width;
                        double height = viewTable.Height;
                        Vector3d half = new Vector3d(
                            width * 0.5,
                            height * 0.5,
                            0d);

                        ext.AddPoint(center + half);
                        ext.AddPoint(center - half);
                        return new Extents2d(ext.MinPoint.X, ext.MinPoint.Y, ext.MaxPoint.X, ext.MaxPoint.Y);
                    }
                }
            }
        }
    }
}
