using ZwSoft.ZwCAD.DatabaseServices;
using System;

namespace ZWLibrary
{
    /// <summary>
    /// Class to work with CAD layers
    /// </summary>
    public class Layer
    {
        /// <summary>
        /// Create or Return if exists layer in database
        /// </summary>
        /// <param name="layerName">layer name</param>
        /// <returns>return layer or null if said layer name is null</returns>
        public static LayerTableRecord GetOrCreate(string layerName)
        {
            // Null or empty names yield null without touching the database.
            if (string.IsNullOrEmpty(layerName))
                return null;
            try
            {
                // Uses the working database, which can differ from the active document's database.
                Database db = HostApplicationServices.WorkingDatabase;

                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    LayerTable layerTable = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (layerTable.Has(layerName))
                    {
                        // Returning here disposes the transaction without Commit; reading only, so
                        // nothing is lost.
                        return tr.GetObject(layerTable[layerName], OpenMode.ForRead) as LayerTableRecord;
                    }

                    // The table is opened for read first and upgraded only when a record must be
                    // added.
                    layerTable.UpgradeOpen();
                    LayerTableRecord layerTableRecord = new LayerTableRecord();
                {
                    layerTableRecord.Name = layerName;
                }
                    layerTable.Add(layerTableRecord);
                    tr.AddNewlyCreatedDBObject(layerTableRecord, true);

                    tr.Commit();
                    // The record is returned after commit, so callers must reopen it before
                    // changing it.
                    return layerTableRecord;
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }

            return null;
        }
    }
}
