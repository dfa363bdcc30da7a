/*
 * Test case that adds a closed 100 by 100 square polyline. Evaluate appends "1", "2" and "3" to it
 * under one key, reads them back, and expects exactly those three values in that order. Finalize
 * erases the polyline and commits.
 */
using System.Collections.Generic;
using System.Reflection;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZWTests;

namespace ZWLibrary.Test
{
    public class T_XRecord : T_TestCase
    {
        Polyline rect;
        public override ErrorStatus Initialize()
        {
            startTransaction();
            rect = new Polyline();
            rect.SetDatabaseDefaults();
            rect.AddVertexAt(0, new Point2d(100, 100), 0, 0, 0);
            rect.AddVertexAt(1, new Point2d(200, 100), 0, 0, 0);
            rect.AddVertexAt(2, new Point2d(200, 200), 0, 0, 0);
            rect.AddVertexAt(3, new Point2d(100, 200), 0, 0, 0);
            rect.Closed = true;
            Add(rect);
            return ErrorStatus.OK;
        }

        public override void Evaluate()
        {
            // GetCurrentMethod().Name is "Evaluate" on every line here, so all three appends and
            // the read share the same key.
            XRecord.Append(rect, MethodBase.GetCurrentMethod().Name, "1", tr);
            XRecord.Append(rect, MethodBase.GetCurrentMethod().Name, "2", tr);
            XRecord.Append(rect, MethodBase.GetCurrentMethod().Name, "3", tr);
            XRecord.Read(rect, MethodBase.GetCurrentMethod().Name, tr, out List<string> list);
            // Three entries after three calls shows that Append adds to the earlier values instead
            // of replacing them.
            ZWAssert.Equals(list.Count, 3);
            ZWAssert.Equals(list[0], "1");
            ZWAssert.Equals(list[1], "2");
            ZWAssert.Equals(list[2], "3");
        }

        public override ErrorStatus Finalize()
        {
            rect.Erase();
            tr.Commit();
            return ErrorStatus.OK;
        }
    }
}
