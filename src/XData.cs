/*
 * Writes, clears and reads extended data on database objects under a registered application name.
 * Each operation is layered: an ObjectId overload without a transaction opens and commits one, an
 * ObjectId overload with a transaction opens the object, and the DBObject overload does the work.
 * Remove replaces the application's data with a bare name entry.
 */
using ZWLibrary;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
    public class XData
    {
        /// <summary>
        /// Opens and commits its own transaction on the active document; the status returned by the
        /// transaction overload is dropped.
        /// </summary>
        public static void Save(ObjectId id, ResultBuffer rb, string AppName)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            using (var tr = doc.TransactionManager.StartTransaction())
            {
                Save(id, rb, AppName, tr);
                tr.Commit();
            }
        }

        public static ErrorStatus Save(DBObject obj, ResultBuffer rb, string AppName, Transaction tr)
        {
            if (obj == null)
            {
                // A null object yields a status code instead of an exception.
                return ErrorStatus.UnknownObjectId;
            }

            // The application name has to be in the RegApp table before xdata naming it is
            // assigned.
            AddRegAppTableRecord(AppName, tr);
            obj.XData = rb;
            // The caller's buffer is disposed here, so it must not be used after Save.
            rb.Dispose();

            return ErrorStatus.OK;
        }

        public static ErrorStatus Save(ObjectId id, ResultBuffer rb, string AppName, Transaction tr)
        {
            /// https://knowledge.autodesk.com/search-result/caas/CloudHelp/cloudhelp/ENU/AutoCAD-Core/files/GUID-EE3E8264-EFFD-469F-B681-D08EAF461C65-htm.html
            var obj = tr.GetObject(id, OpenMode.ForWrite);

            // The object is opened for write because assigning XData modifies it.
            return Save(obj, rb, AppName, tr);
        }

        public static ErrorStatus Remove(ObjectId id, string AppName, Transaction tr)
        {
            /// https://knowledge.autodesk.com/search-result/caas/CloudHelp/cloudhelp/ENU/AutoCAD-Core/files/GUID-EE3E8264-EFFD-469F-B681-D08EAF461C65-htm.html

            var obj = tr.GetObject(id, OpenMode.ForWrite);

            if (obj == null)
            {
                return ErrorStatus.UnknownObjectId;
            }

            // A buffer holding only the application name group clears that application's xdata
            // when assigned and leaves other applications' data in place.
            ResultBuffer rb = new ResultBuffer
            {
                new TypedValue(System.Convert.ToInt32(DxfCode.ExtendedDataRegAppName), AppName)
            };

            obj.XData = rb;
            rb.Dispose();

            return ErrorStatus.OK;
        }

        /// <summary>
        /// Registers the name in the active document's RegApp table unless it is already there; any
        /// exception is printed and swallowed, so Save goes on to assign the data.
        /// </summary>
        static void AddRegAppTableRecord(string regAppName, Transaction tr)
        {
            try
            {
                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                RegAppTable rat =
                    tr.GetObject(db.RegAppTableId,
                                 OpenMode.ForRead, false)
                    as RegAppTable;

                if (rat.Has(regAppName))
                {
                    return;
                }

                if (!rat.IsWriteEnabled) rat.UpgradeOpen();
                RegAppTableRecord ratr = new RegAppTableRecord();
                ratr.Name = regAppName;
                rat.Add(ratr);

                tr.AddNewlyCreatedDBObject(ratr, true);
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }

        static void AddRegAppTableRecord(string regAppName)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var db = doc.Database;
            using (var tr = doc.TransactionManager.StartTransaction())
            {
                AddRegAppTableRecord(regAppName, tr);
                tr.Commit();
            }
        }

        /// <summary>
        /// Reads in its own committed transaction; the returned buffer outlives that transaction
        /// and belongs to the caller.
        /// </summary>
        public static ResultBuffer Get(ObjectId id, string Label)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;

            using (var tr = doc.TransactionManager.StartTransaction())
            {
                var result = Get(id, Label, tr);
                tr.Commit();
                return result;
            }
        }

        public static ResultBuffer Get(ObjectId id, string Label, Transaction tr)
        {
            var obj = tr.GetObject(id, OpenMode.ForRead);

            return Get(obj, Label);
        }

        public static ResultBuffer Get(DBObject obj, string Label)
        {
            // Null when the object has no xdata for this application name.
            ResultBuffer rb = obj.GetXDataForApplication(Label);

            // Do not forget to dispose resources

            if (rb == null)
            {
                return null;
            }

            return rb;
        }
    }
}
