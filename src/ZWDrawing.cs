/*
 * Focus calls Utils.SetFocusToDwgView to put focus on the drawing view.
 */
using Library;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Internal;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
    public class ZWDrawing
    {
        public static void Focus()
        {
            Utils.SetFocusToDwgView();
        }
    }
}
