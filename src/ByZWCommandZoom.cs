/*
 * Implements IZoomer by converting a box to extents and zooming to them, skipping any box that
 * BBox.IsValid rejects.
 */
using Library;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;
using System.Runtime.CompilerServices;

namespace ZWLibrary
{    
    public class ByZWCommandZoom: IZoomer
    {
        public void Zoom(BBox bbox)
        {
            if (!BBox.IsValid(bbox))
            {
                return;
            }
            ZWLibrary.Zoom.Extends(ExtentsExtender.ToExtents(bbox));
        }
    }
}
