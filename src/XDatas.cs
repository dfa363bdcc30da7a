/*
 * Lists and erases registered application names in the active document's RegApp table, each call
 * in its own transaction. Names returns every record name in table order. EraseDefinition erases
 * the record with the given name and does nothing when no such record exists.
 */
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public class XDatas
    {
        public static List<string> Names
        {
            get
            {
                List<string> result = new List<string>();

                var doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;

                Transaction tr = doc.TransactionManager.StartTransaction();
                using (tr)
                {
                    RegAppTable rat =
                        (RegAppTable)tr.GetObject(db.RegAppTableId,
                                                  OpenMode.ForRead);

                    foreach (ObjectId objId in rat)
                    {
                        RegAppTableRecord ratr =
                            (RegAppTableRecord)tr.GetObject(objId,
                                                            OpenMode.ForRead);

                        result.Add(ratr.Name);
                    }

                    tr.Commit();
                }

                return result;
            }
        }

        public static void EraseDefinition(string name)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            var tr = doc.TransactionManager.StartTransaction();
            using (tr)
            {
                // The table is opened for write even when the name turns out to be missing.
                RegAppTable rat = tr.GetObject(db.RegAppTableId, OpenMode.ForWrite, false) as RegAppTable;
                if (!rat.Has(name))
                {
                    // Returning before Commit lets the using block dispose the transaction
                    // uncommitted; nothing was changed.
                    return;
                }

                var id = rat[name];
                // The record itself is opened for write, which Erase requires.
                RegAppTableRecord tbl = tr.GetObject(id, OpenMode.ForWrite, false) as RegAppTableRecord;
                tbl.Erase();
                tr.Commit();
            }
        }
    }
}
