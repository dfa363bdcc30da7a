/*
 * Lists, finds or creates text style records and reads the current text style. Names opens and
 * commits its own transaction on the active document and reads the working database's style table.
 * GetOrCreate works inside the caller's transaction and adds a record named styleName only when
 * the table lacks it. Active reads the TEXTSTYLE system variable.
 */
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public class TextStyles
    {
        public static List<string> Names
        {
            get
            {
                using (var tr = Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
                {
                    Database db = HostApplicationServices.WorkingDatabase;

                    TextStyleTable tSt = (TextStyleTable)tr.GetObject(db.TextStyleTableId, OpenMode.ForRead);

                    List<string> names = new List<string>();

                    foreach (ObjectId id in tSt)
                    {
                        var obj = tr.GetObject(id, OpenMode.ForRead);
                        names.Add((obj as TextStyleTableRecord).Name);
                    }

                    tr.Commit();
                    return names;
                }
            }
        }

        public static ObjectId GetOrCreate(string styleName, Transaction tr)
        {
            Database db = HostApplicationServices.WorkingDatabase;

            TextStyleTable ltTbl = tr.GetObject(db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;

            // An existing style is returned as is, so a repeated call with the same name never
            // adds a second record.
            if (ltTbl.Has(styleName))
            {
                return ltTbl[styleName];
            }
            else
            {
                TextStyleTableRecord ltRcd = new TextStyleTableRecord();
                ltRcd.Name = styleName;

                // The table was opened for read, so it is upgraded before the new record is added.
                ltTbl.UpgradeOpen();
                ObjectId ltRcdId = ltTbl.Add(ltRcd);
                tr.AddNewlyCreatedDBObject(ltRcd, true);

                return ltRcdId;
            }
        }

        public static string Active
        {
            get
            {
                return Application.GetSystemVariable("TEXTSTYLE") as string;
            }
        }
    }
}
