/*
 * Reads layer names from the working database's layer table. AllNames walks the table with its
 * enumerator, opens each record in one transaction and collects the names in table order. Has only
 * checks whether a name is present, using an open transaction the caller supplies.
 */
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWLibrary
{
    /// <summary>
    /// A class which contains the information about works with layers in a Document
    /// </summary>
    public class Layers
    {
        public static List<string> AllNames
        {
            get
            {
                var layersList = new List<string>();
                // Names are copied into plain strings before commit, so the returned list stays
                // usable after the transaction ends.
                using (Transaction tr = Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
                {
                    Database db = HostApplicationServices.WorkingDatabase;
                    var layerTbl = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    SymbolTableEnumerator layers = layerTbl.GetEnumerator();
                    while (layers.MoveNext())
                    {
                        LayerTableRecord layerTblRcd = tr.GetObject(layers.Current, OpenMode.ForRead) as LayerTableRecord;
                        layersList.Add(layerTblRcd.Name);
                    }

                    tr.Commit();
                    return layersList;
                }
            }
        }

        /// <summary>
        /// Check if exists layer in database
        /// </summary>
        /// <param name="layerName">layer name</param>
        /// <param name="tr">transaction</param>
        /// <returns></returns>
        public static bool Has(string layerName, Transaction tr)
        {
            // Uses the caller's transaction and neither commits nor disposes it; LayerTable.Has
            // answers without opening any record.
            Database db = HostApplicationServices.WorkingDatabase;
            var layerTbl = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
            return layerTbl.Has(layerName);
        }
    }
}
