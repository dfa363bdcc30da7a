/*
 * Looks up block definitions and space ids. Members that take a Transaction work inside the
 * caller's transaction, while the overloads without one open a transaction of their own. The
 * static lookups use the working database, except Has with a database argument, which reads the
 * block table of whichever database is passed in; the instance ModelSpace uses the active
 * document's database.
 */
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;

namespace ZWLibrary
{
    public class Blocks
    {

        /// <summary>
        /// Throws KeyNotFoundException when no definition has this name, so a returned record
        /// always matches an existing table entry.
        /// </summary>
        public static BlockTableRecord ByName(string NewName, Transaction tr)
        {
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            BlockTable acBlkTbl = tr.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;

            if (acBlkTbl.Has(NewName) == false)
                throw new KeyNotFoundException();
            
            ObjectId acObjId = acBlkTbl[NewName];
            return tr.GetObject(acObjId, OpenMode.ForRead) as BlockTableRecord;

        }

        public static bool Has(string BlockName)
        {
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            Transaction Tr = acCurDb.TransactionManager.StartTransaction();
            bool value = false;
            using (Tr)
            {
                // Opens and commits a short transaction only to read the block table.
                value = Has(BlockName, acCurDb, Tr);
                Tr.Commit();
            }
            return value;
        }

        public static bool Has(string BlockName,Database db, Transaction tr)
        {
            // Works on any database passed in, not only the working one.
            BlockTable acBlkTbl = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            if (acBlkTbl == null)
                return false;
            return acBlkTbl.Has(BlockName);
        }

        public static BlockTableRecord ByName(string NewName)
        {
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            Transaction Tr = acCurDb.TransactionManager.StartTransaction();
            using (Tr)
            {
                // Delegates the lookup, so a missing name still throws KeyNotFoundException; the
                // transaction is ended before the record is returned.
                BlockTableRecord blkRecBlock =  Blocks.ByName(NewName, Tr);
                Tr.Dispose();
                return blkRecBlock;
            }
        }

        public static ObjectId ModelSpace(Transaction tr)
        {
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            BlockTable acBlkTbl = tr.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
            // Indexing by the model space name gives that record's id in the working database.
            return acBlkTbl[BlockTableRecord.ModelSpace];
        }

        public static ObjectId ActiveSpace()
        {
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            // Read straight from the database without a transaction; this is whichever space,
            // model or a paper layout, is current.
            return acCurDb.CurrentSpaceId;
        }

        public ObjectId ModelSpace()
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            string docName = doc.Name;

            Database acCurDb = doc.Database;

            Transaction Tr = acCurDb.TransactionManager.StartTransaction();
            using (Tr)
            {
                // Reads the model space id from the active document's database, which can differ
                // from the working database used by the static overload.
                ObjectId blkRecId = (Tr.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable)[BlockTableRecord.ModelSpace];
                Tr.Dispose();
                return blkRecId;
            }
        }
    }
}
