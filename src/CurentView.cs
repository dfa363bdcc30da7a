/*
 * Gives the current view's geometry from system variables: VIEWSIZE is the height, and the width
 * follows from the screen's aspect ratio. Min and Max lie half a width and half a height either
 * side of VIEWCTR. Each property rereads the variables on every call.
 */
using ZwSoft.ZwCAD.ApplicationServices.Core;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.GraphicsSystem;
using ZwSoft.ZwCAD.DatabaseServices;


namespace ZWLibrary
{
	public class CurentView
	{
		public View ActveView
    {
      get
      {
        var index = (short)Application.GetSystemVariable("CVPORT");
        return Application.DocumentManager.MdiActiveDocument.GraphicsManager.GetCurrentZcGsView(index);
      }
    }
		public static Extents3d Size
		{
			get { return new Extents3d(Min, Max); }
		}
		public static Point3d Center
		{
			get
			{
				ZWVariable v = new ZWVariable("VIEWCTR");
				Point3d val;
				v.Get(out val);
				return val;
			}
		}
		public static double Height
		{
			get
			{
				ZWVariable var = new ZWVariable("VIEWSIZE");
				return var.GetAsDouble(); ;
			}
		}
		public static double Width
		{
			get
			{
				var size = (Point2d)Application.GetSystemVariable("SCREENSIZE");

				// Example: a height of 100 on a 1600 by 900 screen gives a width of about 177.8.
				return Height * (size.X / size.Y);
			}
		}
		public static Point3d Min
		{
			get
			{
				return Center - new Vector3d(Width * .5, Height * .5, 0);
			}
		}
		public static Point3d Max
		{
			get
			{
				return Center + new Vector3d(Width * .5, Height * .5, 0);
			}
		}
	}

}
