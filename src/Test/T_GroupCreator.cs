/*
 * Test case that draws two overlapping closed square polylines in the current space and joins
 * their ids with GroupCreator.Join. It then checks that GroupReader.GetGroups reports exactly one
 * group for those ids. Finalize erases the drawn entities and commits.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZWTests;

namespace ZWLibrary.Test
{
    class T_GroupCreator : T_TestCase
    {
        public override ErrorStatus Initialize()
        {
            startTransaction();
            var rect = new Polyline();
            rect.SetDatabaseDefaults();
            // First square spans 100 to 200 on both axes; the second spans 150 to 250, so they
            // overlap in the 150 to 200 corner.
            rect.AddVertexAt(0, new Point2d(100, 100), 0, 0, 0);
            rect.AddVertexAt(1, new Point2d(200, 100), 0, 0, 0);
            rect.AddVertexAt(2, new Point2d(200, 200), 0, 0, 0);
            rect.AddVertexAt(3, new Point2d(100, 200), 0, 0, 0);
            rect.Closed = true;

            var rect2 = new Polyline();
            rect2.SetDatabaseDefaults();
            rect2.AddVertexAt(0, new Point2d(150, 150), 0, 0, 0);
            rect2.AddVertexAt(1, new Point2d(250, 150), 0, 0, 0);
            rect2.AddVertexAt(2, new Point2d(250, 250), 0, 0, 0);
            rect2.AddVertexAt(3, new Point2d(150, 250), 0, 0, 0);
            rect2.Closed = true;

            var db = HostApplicationServices.WorkingDatabase;
            // Opened for write in the test transaction because both polylines are appended to
            // whichever space is current.
            var btr = tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
            
            btr.AppendEntity(rect);
            tr.AddNewlyCreatedDBObject(rect, true);

            btr.AppendEntity(rect2);
            tr.AddNewlyCreatedDBObject(rect2, true);

            // The ids are read only after AppendEntity and AddNewlyCreatedDBObject, because a
            // polyline gets its database ObjectId when it is appended.
            ids.Add(rect.ObjectId);
            ids.Add(rect2.ObjectId);

            GroupCreator.Join(ids, tr);

            return ErrorStatus.OK;
        }

        public override void Evaluate()
        {
            ZWAssert.Equals(GroupReader.GetGroups(ids, tr).Count, 1);

        }



        public override ErrorStatus Finalize()
        {
            EraseDrawn();
            tr.Commit();
            return ErrorStatus.OK;
        }
    }
}
