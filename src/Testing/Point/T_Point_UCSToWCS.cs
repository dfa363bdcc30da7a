/*
 * Test case that sets the editor's current UCS to a displacement of (100, 50, 0) and reads it
 * back. It then checks that (10, 5, 0) transforms to (110, 55, 0). The editor is taken from the
 * active document when the test object is created.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZWTests;
using ZwSoft.ZwCAD.Runtime;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary.Testing.Point
{
    class T_Point_UCSToWCS : T_TestCase
    {
        Editor ed = Core.Application.DocumentManager.MdiActiveDocument.Editor;

        public override void Evaluate()
        {
            var point = new Point3d(10, 5, 0);
            ed.CurrentUserCoordinateSystem = Matrix3d.Displacement(new Vector3d(100, 50, 0));
            var transform = ed.CurrentUserCoordinateSystem;
            ZWAssert.Equals(point.TransformBy(transform), new Point3d(110, 55, 0), 0.1);
        }
    }
}
