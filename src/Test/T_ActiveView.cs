/*
 * Test case that passes only if both corners of ActiveView.Extents lie strictly between -10000 and
 * 10000 on X and on Y.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Internal;
using ZwSoft.ZwCAD.Runtime;
using ZWTests;

namespace ZWLibrary.Test
{
    public class T_ActiveView : T_TestCase
    {
        public override void Evaluate()
        {
            var view = ActiveView.Extents;
            ZWAssert.True(view.MinPoint.X > -10000);
            ZWAssert.True(view.MinPoint.Y > -10000);
            ZWAssert.True(view.MaxPoint.X < 10000);
            ZWAssert.True(view.MaxPoint.Y < 10000);
        }
    }
}
